// Stand-in for the Farseer Physics engine, which no package registry serves here: rigid bodies
// and the fixtures that give them shape, mass and surface. A body's origin is its centre of mass;
// the fixtures' density and area give its mass and rotational inertia.
using System.Collections.Generic;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics {
	public enum BodyType {
		Static,
		Dynamic
	}

	public class Fixture {
		public Body Body { get; private set; }
		public object UserData { get; set; }
		public float Friction { get; set; }
		public float Restitution { get; set; }
		/// <summary>A sensor is reported in contacts but never pushes or is pushed.</summary>
		public bool IsSensor { get; set; }
		internal Shape Shape { get; private set; }

		internal Fixture(Body body, Shape shape, object userData) {
			Body = body;
			Shape = shape;
			UserData = userData;
		}
	}

	public class Body {
		internal World world;
		internal readonly List<Fixture> fixtures = new List<Fixture>();
		internal readonly HashSet<Body> ignored = new HashSet<Body>();
		internal Vector2 force;
		internal float torque;
		internal float angularVelocity;
		internal float invMass;
		internal float inertia;
		internal float invI;
		private float mass;
		private BodyType bodyType;
		private bool fixedRotation;
		private bool isSensor;

		/// <summary>The owner given when the body was made.</summary>
		public object UserData { get; set; }
		public Vector2 Position { get; set; }
		public float Rotation { get; set; }
		public Vector2 LinearVelocity { get; set; }
		/// <summary>A disabled body does not move, touch anything or hold its joints.</summary>
		public bool Enabled { get; set; }
		public bool IgnoreGravity { get; set; }
		/// <summary>Kept as a flag: steps here are short enough for plain discrete collision.</summary>
		public bool IsBullet { get; set; }

		public BodyType BodyType {
			get { return bodyType; }
			set {
				bodyType = value;
				if (value == BodyType.Static) {
					LinearVelocity = Vector2.Zero;
					angularVelocity = 0;
				}
				ResetMassData();
			}
		}

		public bool FixedRotation {
			get { return fixedRotation; }
			set {
				fixedRotation = value;
				if (value) {
					angularVelocity = 0;
				}
				ResetMassData();
			}
		}

		/// <summary>Setting it makes every fixture of the body, now and later, a sensor.</summary>
		public bool IsSensor {
			get { return isSensor; }
			set {
				isSensor = value;
				foreach (Fixture f in fixtures) {
					f.IsSensor = value;
				}
			}
		}

		/// <summary>Setting it overrides the mass the fixtures give, until they change.</summary>
		public float Mass {
			get { return mass; }
			set {
				if (bodyType == BodyType.Static || value <= 0) {
					return;
				}
				inertia *= value / mass;
				mass = value;
				invMass = 1 / mass;
				invI = fixedRotation || inertia <= 0 ? 0 : 1 / inertia;
			}
		}

		public Body(World world, object userData) {
			this.world = world;
			UserData = userData;
			Enabled = true;
			world.AddBody(this);
		}

		public void IgnoreCollisionWith(Body other) {
			ignored.Add(other);
			other.ignored.Add(this);
		}

		public void ApplyForce(Vector2 force) {
			ApplyForce(force, Position);
		}

		public void ApplyForce(Vector2 force, Vector2 point) {
			if (bodyType == BodyType.Dynamic) {
				this.force += force;
				torque += Geometry.Cross(point - Position, force);
			}
		}

		public void ApplyLinearImpulse(Vector2 impulse) {
			ApplyLinearImpulse(impulse, Position);
		}

		public void ApplyLinearImpulse(Vector2 impulse, Vector2 point) {
			if (bodyType == BodyType.Dynamic) {
				LinearVelocity += invMass * impulse;
				angularVelocity += invI * Geometry.Cross(point - Position, impulse);
			}
		}

		public Fixture CreateFixture(Shape shape, object userData) {
			Fixture fixture = new Fixture(this, shape, userData);
			fixture.IsSensor = isSensor;
			fixtures.Add(fixture);
			ResetMassData();
			return fixture;
		}

		/// <summary>Removes the fixture; its reported contacts end at once.</summary>
		public void DestroyFixture(Fixture fixture) {
			if (fixtures.Remove(fixture)) {
				world.EndContacts(c => c.FixtureA == fixture || c.FixtureB == fixture);
				ResetMassData();
			}
		}

		internal Vector2 GetWorldPoint(Vector2 localPoint) {
			return Geometry.Transform(localPoint, Position, Rotation);
		}

		internal Vector2 GetLocalPoint(Vector2 worldPoint) {
			return Geometry.Rotate(worldPoint - Position, -Rotation);
		}

		/// <summary>
		/// Mass and inertia from the fixtures. A dynamic body whose fixtures give no mass gets a
		/// mass of one, spread over its area.
		/// </summary>
		private void ResetMassData() {
			mass = 0;
			inertia = 0;
			invMass = 0;
			invI = 0;
			if (bodyType == BodyType.Static) {
				return;
			}
			float totalArea = 0, unitInertia = 0;
			foreach (Fixture f in fixtures) {
				float area, fixtureInertia;
				f.Shape.ComputeMass(out area, out fixtureInertia);
				mass += f.Shape.Density * area;
				inertia += f.Shape.Density * fixtureInertia;
				totalArea += area;
				unitInertia += fixtureInertia;
			}
			if (mass <= 0) {
				mass = 1;
				inertia = totalArea > 0 ? unitInertia / totalArea : 0;
			}
			invMass = 1 / mass;
			invI = fixedRotation || inertia <= 0 ? 0 : 1 / inertia;
		}
	}
}
