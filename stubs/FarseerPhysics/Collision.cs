// Stand-in for the Farseer Physics engine, which no package registry serves here: the narrow
// phase. It tells whether two fixtures touch and where: circle with circle, polygon with circle
// and polygon with polygon (separating axes, then the incident edge clipped to the reference
// face), at any rotation.
using System;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision {
	/// <summary>Small vector helpers for a 2D rigid body: y grows downward, angles in radians.</summary>
	internal static class Geometry {
		public static Vector2 Rotate(Vector2 v, float angle) {
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			return new Vector2(c * v.X - s * v.Y, s * v.X + c * v.Y);
		}

		public static Vector2 Transform(Vector2 v, Vector2 position, float angle) {
			return Rotate(v, angle) + position;
		}

		public static float Cross(Vector2 a, Vector2 b) {
			return a.X * b.Y - a.Y * b.X;
		}

		/// <summary>The velocity that a spin w gives a point at r from the centre.</summary>
		public static Vector2 Cross(float w, Vector2 r) {
			return new Vector2(-w * r.Y, w * r.X);
		}
	}

	/// <summary>
	/// Up to two contact points, the normal from fixture A to fixture B, and each point's
	/// separation (negative while the shapes overlap).
	/// </summary>
	internal struct Manifold {
		public Vector2 Normal;
		public int Count;
		public Vector2 Point0, Point1;
		public float Separation0, Separation1;

		public void Add(Vector2 point, float separation) {
			if (Count == 0) {
				Point0 = point;
				Separation0 = separation;
			} else {
				Point1 = point;
				Separation1 = separation;
			}
			Count++;
		}

		public Vector2 Point(int i) { return i == 0 ? Point0 : Point1; }

		public float Separation(int i) { return i == 0 ? Separation0 : Separation1; }
	}

	internal static class Narrowphase {
		/// <summary>Shapes closer than this count as touching, so resting contacts persist.</summary>
		public const float Margin = 0.01f;

		public static Manifold Collide(Fixture a, Fixture b) {
			Manifold m = new Manifold();
			CircleShape ca = a.Shape as CircleShape, cb = b.Shape as CircleShape;
			if (ca != null && cb != null) {
				Circles(a.Body.Position, ca.Radius, b.Body.Position, cb.Radius, ref m);
			} else if (ca == null && cb != null) {
				PolygonCircle(a, (PolygonShape)a.Shape, b.Body.Position, cb.Radius, ref m);
			} else if (ca != null) {
				PolygonCircle(b, (PolygonShape)b.Shape, a.Body.Position, ca.Radius, ref m);
				m.Normal = -m.Normal;
			} else {
				Polygons(a, (PolygonShape)a.Shape, b, (PolygonShape)b.Shape, ref m);
			}
			return m;
		}

		private static void Circles(Vector2 pa, float ra, Vector2 pb, float rb, ref Manifold m) {
			Vector2 d = pb - pa;
			float dist = d.Length();
			float separation = dist - ra - rb;
			if (separation > Margin) {
				return;
			}
			m.Normal = dist > 1e-6f ? d / dist : Vector2.UnitY;
			m.Add(pa + m.Normal * (ra + separation / 2), separation);
		}

		private static Vector2[] WorldVertices(Fixture f, PolygonShape shape) {
			Vector2[] v = new Vector2[shape.vertices.Length];
			for (int i = 0; i < v.Length; i++) {
				v[i] = Geometry.Transform(shape.vertices[i], f.Body.Position, f.Body.Rotation);
			}
			return v;
		}

		private static Vector2[] WorldNormals(Fixture f, PolygonShape shape) {
			Vector2[] n = new Vector2[shape.normals.Length];
			for (int i = 0; i < n.Length; i++) {
				n[i] = Geometry.Rotate(shape.normals[i], f.Body.Rotation);
			}
			return n;
		}

		/// <summary>Polygon A against a circle at c; the normal points from the polygon out.</summary>
		private static void PolygonCircle(Fixture a, PolygonShape shape, Vector2 c, float r, ref Manifold m) {
			Vector2[] v = WorldVertices(a, shape);
			Vector2[] n = WorldNormals(a, shape);
			int best = 0;
			float maxSeparation = float.MinValue;
			for (int i = 0; i < v.Length; i++) {
				float s = Vector2.Dot(n[i], c - v[i]);
				if (s > maxSeparation) {
					maxSeparation = s;
					best = i;
				}
			}
			if (maxSeparation > r + Margin) {
				return;
			}
			Vector2 v1 = v[best], v2 = v[(best + 1) % v.Length];
			Vector2 normal = n[best];
			float separation = maxSeparation - r;
			// Outside the face, the nearest feature may be one of its two corners.
			if (maxSeparation > 0) {
				Vector2 corner = v1;
				bool atCorner = Vector2.Dot(c - v1, v2 - v1) <= 0;
				if (!atCorner && Vector2.Dot(c - v2, v1 - v2) <= 0) {
					corner = v2;
					atCorner = true;
				}
				if (atCorner) {
					Vector2 d = c - corner;
					float dist = d.Length();
					separation = dist - r;
					if (separation > Margin) {
						return;
					}
					normal = dist > 1e-6f ? d / dist : normal;
				}
			}
			m.Normal = normal;
			m.Add(c - normal * (r + separation / 2), separation);
		}

		/// <summary>The edge of p whose outward normal leaves q the farthest behind it.</summary>
		private static float MaxSeparation(Vector2[] p, Vector2[] pn, Vector2[] q, out int edge) {
			edge = 0;
			float best = float.MinValue;
			for (int i = 0; i < p.Length; i++) {
				float s = float.MaxValue;
				foreach (Vector2 w in q) {
					s = Math.Min(s, Vector2.Dot(pn[i], w - p[i]));
				}
				if (s > best) {
					best = s;
					edge = i;
				}
			}
			return best;
		}

		private static void Polygons(Fixture a, PolygonShape sa, Fixture b, PolygonShape sb, ref Manifold m) {
			Vector2[] va = WorldVertices(a, sa), na = WorldNormals(a, sa);
			Vector2[] vb = WorldVertices(b, sb), nb = WorldNormals(b, sb);
			int edgeA, edgeB;
			float separationA = MaxSeparation(va, na, vb, out edgeA);
			if (separationA > Margin) {
				return;
			}
			float separationB = MaxSeparation(vb, nb, va, out edgeB);
			if (separationB > Margin) {
				return;
			}
			// The reference face belongs to the polygon that is separated more, with a slight
			// preference for A so the choice does not flicker between steps.
			bool flip = separationB > separationA + 0.0005f;
			Vector2[] rv = flip ? vb : va, rn = flip ? nb : na, iv = flip ? va : vb, inn = flip ? na : nb;
			int edge = flip ? edgeB : edgeA;
			Vector2 normal = rn[edge];
			Vector2 v1 = rv[edge], v2 = rv[(edge + 1) % rv.Length];

			// The incident edge is the one most opposed to the reference normal.
			int incident = 0;
			float minDot = float.MaxValue;
			for (int i = 0; i < iv.Length; i++) {
				float d = Vector2.Dot(normal, inn[i]);
				if (d < minDot) {
					minDot = d;
					incident = i;
				}
			}
			Vector2 w1 = iv[incident], w2 = iv[(incident + 1) % iv.Length];

			// Clip the incident edge to the sides of the reference face.
			Vector2 tangent = Vector2.Normalize(v2 - v1);
			if (!Clip(ref w1, ref w2, -tangent, -Vector2.Dot(tangent, v1)) ||
				!Clip(ref w1, ref w2, tangent, Vector2.Dot(tangent, v2))) {
				return;
			}
			m.Normal = flip ? -normal : normal;
			foreach (Vector2 w in new[] { w1, w2 }) {
				float separation = Vector2.Dot(normal, w - v1);
				if (separation <= Margin) {
					m.Add(w - normal * (separation / 2), separation);
				}
			}
		}

		/// <summary>Keeps the part of segment p-q where dot(n, x) is at most offset.</summary>
		private static bool Clip(ref Vector2 p, ref Vector2 q, Vector2 n, float offset) {
			float dp = Vector2.Dot(n, p) - offset, dq = Vector2.Dot(n, q) - offset;
			if (dp > 0 && dq > 0) {
				return false;
			}
			if (dp > 0) {
				p = p + (q - p) * (dp / (dp - dq));
			} else if (dq > 0) {
				q = q + (p - q) * (dq / (dq - dp));
			}
			return true;
		}
	}
}
