/*
 * Keeps a 2D camera's position, zoom and rotation, and builds a view matrix for drawing the world
 * through it. Move, LookAt and Limits all set Position through its setter, so whichever path moves
 * the camera, the position is clamped. Clamping applies only while Rotation is zero.
 */
using System;
using System.Linq;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Physics {
	public class Camera {
	private readonly Viewport _viewport;
	private Vector2 _position;
	private Rectangle? _limits;

	public Camera(Viewport viewport) {
			_viewport = viewport;
			Origin = new Vector2(_viewport.Width/2f, _viewport.Height/2f);
			Zoom = 1f;
		}

		public Vector2 Position {
			get { return _position; }
			set {
				_position = value;
    
				if (Limits.HasValue && Rotation == 0)
				{
				    // X is kept between the left limit edge plus half the zoomed viewport and a
				    // bound taken from the canvas width. For example, with an 800-wide viewport at
				    // Zoom 2, the left bound is Limits.X - Width/2 + 200.
				    _position.X = MathHelper.Clamp(_position.X,
				        Limits.Value.X - Limits.Value.Width / 2 + _viewport.Width / (2f * Zoom),
				        GameEngine.CanvasWidth + _viewport.Width * 0.28f * (Zoom - 1f));
				    
				    _position.Y = MathHelper.Clamp(_position.Y,
				        Limits.Value.Y - Limits.Value.Height / 2 + _viewport.Height / (2f * Zoom),
				        Limits.Value.Y + Limits.Value.Height / 2 - _viewport.Height / (2f * Zoom));
				}
			}
		}

		public Vector2 Origin { get; set; }

		public float Zoom { get; set; }

		public float Rotation { get; set; }

		public Rectangle? Limits {
			get { return _limits; }
			set {
				if (value.HasValue) {
					_limits = new Rectangle {
						X = value.Value.X,
						Y = value.Value.Y,
						Width = Math.Max(_viewport.Width, value.Value.Width),
						Height = Math.Max(_viewport.Height, value.Value.Height)
					};

					// Reassigning Position reruns its setter, so the current position is clamped
					// to the new limits at once.
					Position = Position;
				} else
					_limits = null;
			}
		}

		public Matrix GetViewMatrix(Vector2 parallax) {
			return Matrix.CreateTranslation(new Vector3(-Position * parallax, 0)) *
				Matrix.CreateTranslation(new Vector3(-Origin, 0)) *
				Matrix.CreateRotationZ(Rotation) *
				Matrix.CreateScale(Zoom, Zoom, 1) *
				Matrix.CreateTranslation(new Vector3(Origin, 0));
		}

		public void LookAt(Vector2 position, Rectangle camera_bounds) {
			Position = position;
		}

		public void Move(Vector2 displacement, bool respectRotation = false) {
			if (respectRotation)
				displacement = Vector2.Transform(displacement, Matrix.CreateRotationZ(-Rotation));

			Position += displacement;
		}
	}
}
