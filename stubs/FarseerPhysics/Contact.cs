// Stand-in for the Farseer Physics engine, which no package registry serves here: a touching
// pair of fixtures and its collision response (sequential impulses with friction and
// restitution, then a position pass that removes what overlap is left).
using System;
using FarseerPhysics.Collision;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Contacts {
	public class Contact {
		private const float Slop = 0.005f;
		private const float MaxCorrection = 0.2f;
		private const float RestitutionThreshold = 1.0f;

		public Fixture FixtureA { get; private set; }
		public Fixture FixtureB { get; private set; }

		/// <summary>Whether BeginContact has been raised for this pair.</summary>
		internal bool Reported;
		/// <summary>What BeginContact answered: false leaves the pair without response.</summary>
		internal bool Enabled = true;
		internal Manifold manifold;

		private readonly float[] normalImpulse = new float[2];
		private readonly float[] tangentImpulse = new float[2];
		private readonly float[] normalMass = new float[2];
		private readonly float[] tangentMass = new float[2];
		private readonly float[] velocityBias = new float[2];
		private readonly Vector2[] rA = new Vector2[2];
		private readonly Vector2[] rB = new Vector2[2];
		private float friction;

		internal Contact(Fixture a, Fixture b) {
			FixtureA = a;
			FixtureB = b;
		}

		/// <summary>Takes the new manifold; impulses carry over while the point count stays.</summary>
		internal void Update(Manifold m) {
			if (m.Count != manifold.Count) {
				Array.Clear(normalImpulse, 0, 2);
				Array.Clear(tangentImpulse, 0, 2);
			}
			manifold = m;
		}

		/// <summary>Whether the pair pushes: enabled, no sensor, both bodies still present.</summary>
		internal bool IsSolid {
			get {
				Body a = FixtureA.Body, b = FixtureB.Body;
				return Enabled && !FixtureA.IsSensor && !FixtureB.IsSensor && a.Enabled && b.Enabled &&
					a.world != null && b.world != null && a.fixtures.Contains(FixtureA) && b.fixtures.Contains(FixtureB) &&
					(a.invMass > 0 || b.invMass > 0);
			}
		}

		internal void InitVelocityConstraints() {
			Body a = FixtureA.Body, b = FixtureB.Body;
			friction = (float)Math.Sqrt(FixtureA.Friction * FixtureB.Friction);
			float restitution = Math.Max(FixtureA.Restitution, FixtureB.Restitution);
			Vector2 n = manifold.Normal, t = new Vector2(n.Y, -n.X);
			for (int i = 0; i < manifold.Count; i++) {
				rA[i] = manifold.Point(i) - a.Position;
				rB[i] = manifold.Point(i) - b.Position;
				normalMass[i] = InverseMass(a, b, rA[i], rB[i], n);
				tangentMass[i] = InverseMass(a, b, rA[i], rB[i], t);
				float vn = Vector2.Dot(RelativeVelocity(a, b, i), n);
				velocityBias[i] = vn < -RestitutionThreshold ? -restitution * vn : 0;
				Apply(a, b, i, normalImpulse[i] * n + tangentImpulse[i] * t);
			}
		}

		private static float InverseMass(Body a, Body b, Vector2 ra, Vector2 rb, Vector2 dir) {
			float rna = Geometry.Cross(ra, dir), rnb = Geometry.Cross(rb, dir);
			float k = a.invMass + b.invMass + a.invI * rna * rna + b.invI * rnb * rnb;
			return k > 0 ? 1 / k : 0;
		}

		private Vector2 RelativeVelocity(Body a, Body b, int i) {
			return b.LinearVelocity + Geometry.Cross(b.angularVelocity, rB[i]) -
				a.LinearVelocity - Geometry.Cross(a.angularVelocity, rA[i]);
		}

		private void Apply(Body a, Body b, int i, Vector2 p) {
			a.LinearVelocity -= a.invMass * p;
			a.angularVelocity -= a.invI * Geometry.Cross(rA[i], p);
			b.LinearVelocity += b.invMass * p;
			b.angularVelocity += b.invI * Geometry.Cross(rB[i], p);
		}

		internal void SolveVelocityConstraints() {
			Body a = FixtureA.Body, b = FixtureB.Body;
			Vector2 n = manifold.Normal, t = new Vector2(n.Y, -n.X);
			for (int i = 0; i < manifold.Count; i++) {
				// Friction, bounded by the normal impulse found so far.
				float lambda = -tangentMass[i] * Vector2.Dot(RelativeVelocity(a, b, i), t);
				float maxFriction = friction * normalImpulse[i];
				float total = MathHelper.Clamp(tangentImpulse[i] + lambda, -maxFriction, maxFriction);
				Apply(a, b, i, (total - tangentImpulse[i]) * t);
				tangentImpulse[i] = total;

				// The normal impulse only pushes apart.
				lambda = -normalMass[i] * (Vector2.Dot(RelativeVelocity(a, b, i), n) - velocityBias[i]);
				total = Math.Max(normalImpulse[i] + lambda, 0);
				Apply(a, b, i, (total - normalImpulse[i]) * n);
				normalImpulse[i] = total;
			}
		}

		/// <summary>Moves the bodies apart by what still overlaps, measured anew.</summary>
		internal void SolvePositionConstraints() {
			Body a = FixtureA.Body, b = FixtureB.Body;
			Manifold m = Narrowphase.Collide(FixtureA, FixtureB);
			for (int i = 0; i < m.Count; i++) {
				float c = MathHelper.Clamp(0.2f * (m.Separation(i) + Slop), -MaxCorrection, 0);
				Vector2 ra = m.Point(i) - a.Position, rb = m.Point(i) - b.Position;
				Vector2 p = -c * InverseMass(a, b, ra, rb, m.Normal) * m.Normal;
				a.Position -= a.invMass * p;
				a.Rotation -= a.invI * Geometry.Cross(ra, p);
				b.Position += b.invMass * p;
				b.Rotation += b.invI * Geometry.Cross(rb, p);
			}
		}
	}
}
