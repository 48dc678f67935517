// Stand-in for the Farseer Physics engine, which no package registry serves here: circle and
// convex polygon shapes, each able to give its area and its rotational inertia about the body's
// origin for a density of one.
using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision.Shapes {
	public abstract class Shape {
		public float Density;

		protected Shape(float density) {
			Density = density;
		}

		/// <summary>Area, and inertia about the body origin at density one.</summary>
		internal abstract void ComputeMass(out float area, out float inertia);

		/// <summary>Bounding box in world coordinates for a body at the given place.</summary>
		internal abstract void ComputeBounds(Vector2 position, float rotation, out Vector2 lower, out Vector2 upper);
	}

	/// <summary>A circle centred on its body's origin.</summary>
	public class CircleShape : Shape {
		public float Radius;

		public CircleShape(float radius, float density) : base(density) {
			Radius = radius;
		}

		internal override void ComputeMass(out float area, out float inertia) {
			area = MathHelper.Pi * Radius * Radius;
			inertia = 0.5f * area * Radius * Radius;
		}

		internal override void ComputeBounds(Vector2 position, float rotation, out Vector2 lower, out Vector2 upper) {
			lower = position - new Vector2(Radius);
			upper = position + new Vector2(Radius);
		}
	}

	/// <summary>
	/// A convex polygon in its body's frame. Its vertices are kept in the order that gives a
	/// positive signed area, so every edge normal points out of the polygon.
	/// </summary>
	public class PolygonShape : Shape {
		internal readonly Vector2[] vertices;
		internal readonly Vector2[] normals;

		public PolygonShape(Vertices vertices, float density) : base(density) {
			int n = vertices.Count;
			this.vertices = vertices.ToArray();
			if (SignedArea(this.vertices) < 0) {
				Array.Reverse(this.vertices);
			}
			normals = new Vector2[n];
			for (int i = 0; i < n; i++) {
				Vector2 edge = this.vertices[(i + 1) % n] - this.vertices[i];
				Vector2 normal = new Vector2(edge.Y, -edge.X);
				normals[i] = normal == Vector2.Zero ? Vector2.UnitY : Vector2.Normalize(normal);
			}
		}

		private static float SignedArea(Vector2[] v) {
			float area = 0;
			for (int i = 0; i < v.Length; i++) {
				Vector2 a = v[i], b = v[(i + 1) % v.Length];
				area += a.X * b.Y - b.X * a.Y;
			}
			return area / 2;
		}

		internal override void ComputeMass(out float area, out float inertia) {
			area = 0;
			inertia = 0;
			for (int i = 0; i < vertices.Length; i++) {
				Vector2 a = vertices[i], b = vertices[(i + 1) % vertices.Length];
				float cross = a.X * b.Y - b.X * a.Y;
				area += cross / 2;
				inertia += cross * (Vector2.Dot(a, a) + Vector2.Dot(a, b) + Vector2.Dot(b, b)) / 12;
			}
		}

		internal override void ComputeBounds(Vector2 position, float rotation, out Vector2 lower, out Vector2 upper) {
			lower = new Vector2(float.MaxValue);
			upper = new Vector2(float.MinValue);
			foreach (Vector2 v in vertices) {
				Vector2 w = Geometry.Transform(v, position, rotation);
				lower = Vector2.Min(lower, w);
				upper = Vector2.Max(upper, w);
			}
		}
	}
}
