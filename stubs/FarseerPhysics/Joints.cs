// Stand-in for the Farseer Physics engine, which no package registry serves here: joints that
// hold two bodies together, solved with the contacts by sequential impulses and then corrected
// in position. A joint pulled harder than its Breakpoint in a step breaks.
using System;
using FarseerPhysics.Collision;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints {
	public abstract class Joint {
		protected const float MaxCorrection = 0.2f;

		protected Vector2 localAnchorA;
		protected Vector2 localAnchorB;
		protected Vector2 rA;
		protected Vector2 rB;

		public Body BodyA { get; private set; }
		public Body BodyB { get; private set; }
		/// <summary>Reaction force above which the joint breaks; never, unless set.</summary>
		public float Breakpoint { get; set; }

		/// <summary>Body A's anchor in world coordinates; setting it moves the anchor on body A.</summary>
		public Vector2 WorldAnchorA {
			get { return BodyA.GetWorldPoint(localAnchorA); }
			set { localAnchorA = BodyA.GetLocalPoint(value); }
		}

		protected Joint(Body bodyA, Body bodyB, Vector2 anchorA, Vector2 anchorB, bool useWorldCoordinates) {
			BodyA = bodyA;
			BodyB = bodyB;
			Breakpoint = float.MaxValue;
			localAnchorA = useWorldCoordinates ? bodyA.GetLocalPoint(anchorA) : anchorA;
			localAnchorB = useWorldCoordinates ? bodyB.GetLocalPoint(anchorB) : anchorB;
		}

		/// <summary>A joint does nothing while either body is disabled or gone.</summary>
		internal bool IsActive {
			get { return BodyA.Enabled && BodyB.Enabled && BodyA.world != null && BodyB.world != null; }
		}

		/// <summary>Anchor offsets from each body's centre, in world orientation.</summary>
		protected void UpdateAnchors() {
			rA = Geometry.Rotate(localAnchorA, BodyA.Rotation);
			rB = Geometry.Rotate(localAnchorB, BodyB.Rotation);
		}

		/// <summary>The distance between the two anchors, and the unit direction from A to B.</summary>
		protected float AnchorDistance(out Vector2 direction) {
			UpdateAnchors();
			Vector2 d = BodyB.Position + rB - BodyA.Position - rA;
			float distance = d.Length();
			direction = distance > 1e-6f ? d / distance : Vector2.Zero;
			return distance;
		}

		protected Vector2 AnchorVelocityDifference() {
			return BodyB.LinearVelocity + Geometry.Cross(BodyB.angularVelocity, rB) -
				BodyA.LinearVelocity - Geometry.Cross(BodyA.angularVelocity, rA);
		}

		protected void ApplyImpulse(Vector2 p) {
			BodyA.LinearVelocity -= BodyA.invMass * p;
			BodyA.angularVelocity -= BodyA.invI * Geometry.Cross(rA, p);
			BodyB.LinearVelocity += BodyB.invMass * p;
			BodyB.angularVelocity += BodyB.invI * Geometry.Cross(rB, p);
		}

		protected void ApplyCorrection(Vector2 p) {
			BodyA.Position -= BodyA.invMass * p;
			BodyA.Rotation -= BodyA.invI * Geometry.Cross(rA, p);
			BodyB.Position += BodyB.invMass * p;
			BodyB.Rotation += BodyB.invI * Geometry.Cross(rB, p);
		}

		/// <summary>Inverse of the effective mass along a direction between the anchors.</summary>
		protected float InverseMass(Vector2 u) {
			float crA = Geometry.Cross(rA, u), crB = Geometry.Cross(rB, u);
			return BodyA.invMass + BodyB.invMass + BodyA.invI * crA * crA + BodyB.invI * crB * crB;
		}

		internal abstract void InitVelocityConstraints(float dt);
		internal abstract void SolveVelocityConstraints();
		internal abstract void SolvePositionConstraints();
		internal abstract float ReactionForce(float invDt);
	}

	/// <summary>Holds the two anchors at one point; the bodies stay free to turn.</summary>
	public class RevoluteJoint : Joint {
		private Vector2 impulse;

		public RevoluteJoint(Body bodyA, Body bodyB, Vector2 anchorA, Vector2 anchorB, bool useWorldCoordinates)
			: base(bodyA, bodyB, anchorA, anchorB, useWorldCoordinates) { }

		private Matrix Mass() {
			Body a = BodyA, b = BodyB;
			float m = a.invMass + b.invMass;
			float k11 = m + a.invI * rA.Y * rA.Y + b.invI * rB.Y * rB.Y;
			float k12 = -a.invI * rA.X * rA.Y - b.invI * rB.X * rB.Y;
			float k22 = m + a.invI * rA.X * rA.X + b.invI * rB.X * rB.X;
			return new Matrix(k11, k12, 0, 0, k12, k22, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
		}

		/// <summary>The impulse p with K p = -v, or zero where K cannot be inverted.</summary>
		private static Vector2 Solve(Matrix k, Vector2 v) {
			float det = k.M11 * k.M22 - k.M12 * k.M21;
			if (Math.Abs(det) < 1e-12f) {
				return Vector2.Zero;
			}
			return -new Vector2(k.M22 * v.X - k.M12 * v.Y, k.M11 * v.Y - k.M21 * v.X) / det;
		}

		internal override void InitVelocityConstraints(float dt) {
			UpdateAnchors();
			ApplyImpulse(impulse);
		}

		internal override void SolveVelocityConstraints() {
			Vector2 p = Solve(Mass(), AnchorVelocityDifference());
			impulse += p;
			ApplyImpulse(p);
		}

		internal override void SolvePositionConstraints() {
			UpdateAnchors();
			Vector2 c = BodyB.Position + rB - BodyA.Position - rA;
			ApplyCorrection(Solve(Mass(), c));
		}

		internal override float ReactionForce(float invDt) {
			return impulse.Length() * invDt;
		}
	}

	/// <summary>
	/// Keeps the anchors at their distance at creation. Frequency 0 holds them rigidly; above 0
	/// the joint is a spring of that frequency (Hz) damped by DampingRatio.
	/// </summary>
	public class DistanceJoint : Joint {
		private readonly float length;
		private float impulse;
		private float mass;
		private float gamma;
		private float bias;
		private Vector2 u;

		public float Frequency { get; set; }
		public float DampingRatio { get; set; }

		public DistanceJoint(Body bodyA, Body bodyB, Vector2 anchorA, Vector2 anchorB, bool useWorldCoordinates)
			: base(bodyA, bodyB, anchorA, anchorB, useWorldCoordinates) {
			length = AnchorDistance(out u);
		}

		internal override void InitVelocityConstraints(float dt) {
			float distance = AnchorDistance(out u);
			float inverseMass = InverseMass(u);
			gamma = 0;
			bias = 0;
			if (Frequency > 0 && inverseMass > 0) {
				float omega = MathHelper.TwoPi * Frequency;
				float k = omega * omega / inverseMass;
				gamma = 1 / (dt * (2 * DampingRatio * omega / inverseMass + dt * k));
				bias = (distance - length) * dt * k * gamma;
				inverseMass += gamma;
			}
			mass = inverseMass > 0 ? 1 / inverseMass : 0;
			ApplyImpulse(impulse * u);
		}

		internal override void SolveVelocityConstraints() {
			float p = -mass * (Vector2.Dot(u, AnchorVelocityDifference()) + bias + gamma * impulse);
			impulse += p;
			ApplyImpulse(p * u);
		}

		internal override void SolvePositionConstraints() {
			if (Frequency > 0) {
				return;
			}
			Vector2 direction;
			float c = MathHelper.Clamp(AnchorDistance(out direction) - length, -MaxCorrection, MaxCorrection);
			float inverseMass = InverseMass(direction);
			if (inverseMass > 0) {
				ApplyCorrection(-c / inverseMass * direction);
			}
		}

		internal override float ReactionForce(float invDt) {
			return Math.Abs(impulse) * invDt;
		}
	}

	/// <summary>Keeps the anchors at most their distance at creation apart; it only pulls.</summary>
	public class RopeJoint : Joint {
		private readonly float maxLength;
		private float impulse;
		private float mass;
		private float slack;
		private float invDt;
		private Vector2 u;

		public RopeJoint(Body bodyA, Body bodyB, Vector2 anchorA, Vector2 anchorB, bool useWorldCoordinates)
			: base(bodyA, bodyB, anchorA, anchorB, useWorldCoordinates) {
			maxLength = AnchorDistance(out u);
		}

		internal override void InitVelocityConstraints(float dt) {
			invDt = 1 / dt;
			slack = AnchorDistance(out u) - maxLength;
			float inverseMass = InverseMass(u);
			mass = inverseMass > 0 ? 1 / inverseMass : 0;
			if (slack <= 0) {
				impulse = 0;
			}
			ApplyImpulse(impulse * u);
		}

		internal override void SolveVelocityConstraints() {
			float cdot = Vector2.Dot(u, AnchorVelocityDifference());
			// While slack, the anchors may still close in on the limit within this step.
			if (slack < 0) {
				cdot += invDt * slack;
			}
			float old = impulse;
			impulse = Math.Min(0, impulse - mass * cdot);
			ApplyImpulse((impulse - old) * u);
		}

		internal override void SolvePositionConstraints() {
			Vector2 direction;
			float c = MathHelper.Clamp(AnchorDistance(out direction) - maxLength, 0, MaxCorrection);
			float inverseMass = InverseMass(direction);
			if (c > 0 && inverseMass > 0) {
				ApplyCorrection(-c / inverseMass * direction);
			}
		}

		internal override float ReactionForce(float invDt) {
			return Math.Abs(impulse) * invDt;
		}
	}
}
