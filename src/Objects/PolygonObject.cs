using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Physics.Objects {
	/**
	 * A convex polygon given in world coordinates, such as a level's terrain piece. Its position
	 * is the polygon's centroid, and its shape holds the vertices relative to it.
	 */
	public class PolygonObject : SimplePhysicsObject {

		protected Fixture fixture;

		/// <summary>The vertices relative to the centroid.</summary>
		protected Vector2[] vertices;

		/// <summary>Triangle list drawn in the polygon pass.</summary>
		protected VertexPositionTexture[] triangles;

		public override float Friction {
			get { return friction; }
			set {
				friction = value;
				if (fixture != null) {
					fixture.Friction = value;
				}
			}
		}

		public override float Restitution {
			get { return restitution; }
			set {
				restitution = value;
				if (fixture != null) {
					fixture.Restitution = value;
				}
			}
		}

		public override DrawState DrawState {
			get { return DrawState.PolygonPass; }
		}

		/// <param name="scale">Texture pixels per world unit, by which the texture tiles</param>
		public PolygonObject(Texture2D texture, Vector2[] points, Vector2 scale) : base(texture, Centroid(points)) {
			vertices = new Vector2[points.Length];
			for (int i = 0; i < points.Length; i++) {
				vertices[i] = points[i] - position;
			}

			// A fan from the first vertex. Each triangle is turned to run clockwise on screen, the
			// face that is not culled.
			triangles = new VertexPositionTexture[3 * (points.Length - 2)];
			for (int i = 1; i < points.Length - 1; i++) {
				int b = i, c = i + 1;
				Vector2 e1 = points[b] - points[0], e2 = points[c] - points[0];
				if (e1.X * e2.Y - e1.Y * e2.X < 0) {
					b = i + 1;
					c = i;
				}
				int k = 3 * (i - 1);
				foreach (int v in new int[] { 0, b, c }) {
					triangles[k++] = new VertexPositionTexture(new Vector3(vertices[v], 0),
						new Vector2(points[v].X * scale.X / texture.Width, points[v].Y * scale.Y / texture.Height));
				}
			}
		}

		/// <summary>The area centroid of a polygon, or the mean of its points where it has no area.</summary>
		private static Vector2 Centroid(Vector2[] points) {
			float area = 0;
			Vector2 sum = Vector2.Zero, mean = Vector2.Zero;
			for (int i = 0; i < points.Length; i++) {
				Vector2 a = points[i], b = points[(i + 1) % points.Length];
				float cross = a.X * b.Y - b.X * a.Y;
				area += cross;
				sum += (a + b) * cross;
				mean += a / points.Length;
			}
			return System.Math.Abs(area) > 1e-6f ? sum / (3 * area) : mean;
		}

		protected override void CreateShape() {
			if (fixture != null) {
				body.DestroyFixture(fixture);
			}
			PolygonShape shape = new PolygonShape(new Vertices(vertices), density);
			fixture = body.CreateFixture(shape, this);
			fixture.Friction = friction;
			fixture.Restitution = restitution;
			isDirty = false;
		}

		public override void Draw(GameCanvas canvas) {
			canvas.DrawPolygons(triangles, texture, Position, Rotation, 1);
		}
	}
}
