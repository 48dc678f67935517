// Stand-in for the Farseer Physics engine, which no package registry serves here: the world and
// its step. Each step runs the controllers, finds the touching fixture pairs and asks the game's
// contact callbacks about them, applies gravity, forces and impulses, resolves contacts and
// joints, moves the bodies and clears the forces. Bodies, fixtures and joints made or removed
// during a step (in a callback or a controller) take part from the next step.
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Collision;
using FarseerPhysics.Controllers;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics {
	/// <summary>Raised when a pair starts touching, and again each step while it answers false.</summary>
	public delegate bool BeginContactDelegate(Contact contact);

	/// <summary>Raised when a reported pair stops touching or loses a fixture.</summary>
	public delegate void EndContactDelegate(Contact contact);

	public class ContactManager {
		public BeginContactDelegate BeginContact;
		public EndContactDelegate EndContact;
	}

	public class World {
		private const int VelocityIterations = 8;
		private const int PositionIterations = 3;
		private const float MaxTranslation = 2.0f;

		private readonly List<Body> bodies = new List<Body>();
		private readonly List<Joint> joints = new List<Joint>();
		private readonly List<Controller> controllers = new List<Controller>();
		private readonly Dictionary<(Fixture, Fixture), Contact> contacts = new Dictionary<(Fixture, Fixture), Contact>();

		private readonly Vector2 gravity;
		public ContactManager ContactManager { get; private set; }

		public World(Vector2 gravity) {
			this.gravity = gravity;
			ContactManager = new ContactManager();
		}

		internal void AddBody(Body body) {
			bodies.Add(body);
		}

		/// <summary>Takes the body out with its contacts and joints.</summary>
		public void RemoveBody(Body body) {
			if (body == null || !bodies.Remove(body)) {
				return;
			}
			foreach (Joint j in joints.Where(j => j.BodyA == body || j.BodyB == body).ToList()) {
				RemoveJoint(j);
			}
			EndContacts(c => c.FixtureA.Body == body || c.FixtureB.Body == body);
			body.world = null;
		}

		public void AddController(Controller controller) {
			controllers.Add(controller);
		}

		public void AddJoint(Joint joint) {
			if (!joints.Contains(joint)) {
				joints.Add(joint);
			}
		}

		public void RemoveJoint(Joint joint) {
			joints.Remove(joint);
		}

		/// <summary>Ends and forgets the contacts that match, raising EndContact for reported ones.</summary>
		internal void EndContacts(Func<Contact, bool> match) {
			foreach (var entry in contacts.Where(e => match(e.Value)).ToList()) {
				contacts.Remove(entry.Key);
				if (entry.Value.Reported && ContactManager.EndContact != null) {
					ContactManager.EndContact(entry.Value);
				}
			}
		}

		public void Step(float dt) {
			if (dt <= 0) {
				return;
			}
			// What exists now takes part in this step; what callbacks add waits for the next.
			Body[] stepBodies = bodies.Where(b => b.Enabled).ToArray();
			Joint[] stepJoints = joints.ToArray();

			foreach (Controller controller in controllers.ToArray()) {
				controller.Update(dt);
			}

			FindContacts(stepBodies, stepJoints);

			Body[] moving = stepBodies.Where(b => b.BodyType == BodyType.Dynamic && b.world != null && b.Enabled).ToArray();
			foreach (Body b in moving) {
				Vector2 acceleration = b.invMass * b.force;
				if (!b.IgnoreGravity) {
					acceleration += gravity;
				}
				b.LinearVelocity += dt * acceleration;
				b.angularVelocity += dt * b.invI * b.torque;
			}

			Contact[] solid = contacts.Values.Where(c => c.IsSolid).ToArray();
			Joint[] active = stepJoints.Where(j => j.IsActive && joints.Contains(j)).ToArray();
			foreach (Joint j in active) {
				j.InitVelocityConstraints(dt);
			}
			foreach (Contact c in solid) {
				c.InitVelocityConstraints();
			}
			for (int i = 0; i < VelocityIterations; i++) {
				foreach (Joint j in active) {
					j.SolveVelocityConstraints();
				}
				foreach (Contact c in solid) {
					c.SolveVelocityConstraints();
				}
			}

			foreach (Body b in moving) {
				Vector2 translation = dt * b.LinearVelocity;
				if (translation.Length() > MaxTranslation) {
					b.LinearVelocity *= MaxTranslation / translation.Length();
				}
				b.Position += dt * b.LinearVelocity;
				b.Rotation += dt * b.angularVelocity;
			}

			for (int i = 0; i < PositionIterations; i++) {
				foreach (Joint j in active) {
					j.SolvePositionConstraints();
				}
				foreach (Contact c in solid) {
					c.SolvePositionConstraints();
				}
			}

			foreach (Body b in bodies) {
				b.force = Vector2.Zero;
				b.torque = 0;
			}
			// A joint pulled harder than its breakpoint this step breaks and leaves the world.
			foreach (Joint j in active) {
				if (j.ReactionForce(1 / dt) > j.Breakpoint) {
					RemoveJoint(j);
				}
			}
		}

		/// <summary>
		/// Finds the touching pairs among the step's bodies: never two fixtures of one body, two
		/// static bodies, bodies joined by a joint or told to ignore each other.
		/// </summary>
		private void FindContacts(Body[] stepBodies, Joint[] stepJoints) {
			HashSet<(Body, Body)> joined = new HashSet<(Body, Body)>();
			foreach (Joint j in stepJoints) {
				joined.Add((j.BodyA, j.BodyB));
				joined.Add((j.BodyB, j.BodyA));
			}
			Vector2[] lower = new Vector2[stepBodies.Length], upper = new Vector2[stepBodies.Length];
			for (int i = 0; i < stepBodies.Length; i++) {
				Bounds(stepBodies[i], out lower[i], out upper[i]);
			}

			HashSet<(Fixture, Fixture)> touching = new HashSet<(Fixture, Fixture)>();
			for (int i = 0; i < stepBodies.Length; i++) {
				for (int k = i + 1; k < stepBodies.Length; k++) {
					Body a = stepBodies[i], b = stepBodies[k];
					if ((a.BodyType == BodyType.Static && b.BodyType == BodyType.Static) ||
						lower[i].X > upper[k].X || lower[k].X > upper[i].X ||
						lower[i].Y > upper[k].Y || lower[k].Y > upper[i].Y ||
						joined.Contains((a, b)) || a.ignored.Contains(b)) {
						continue;
					}
					foreach (Fixture fa in a.fixtures.ToArray()) {
						foreach (Fixture fb in b.fixtures.ToArray()) {
							Touch(fa, fb, touching);
						}
					}
				}
			}
			EndContacts(c => !touching.Contains((c.FixtureA, c.FixtureB)));
		}

		private static void Bounds(Body body, out Vector2 lower, out Vector2 upper) {
			lower = new Vector2(float.MaxValue);
			upper = new Vector2(float.MinValue);
			foreach (Fixture f in body.fixtures) {
				Vector2 l, u;
				f.Shape.ComputeBounds(body.Position, body.Rotation, out l, out u);
				lower = Vector2.Min(lower, l - new Vector2(Narrowphase.Margin));
				upper = Vector2.Max(upper, u + new Vector2(Narrowphase.Margin));
			}
		}

		/// <summary>
		/// Records a touching pair. A new pair raises BeginContact; so does one that the callback
		/// turned down before, each step while it still touches.
		/// </summary>
		private void Touch(Fixture fa, Fixture fb, HashSet<(Fixture, Fixture)> touching) {
			if (fa.Body.world == null || fb.Body.world == null || !fa.Body.fixtures.Contains(fa) || !fb.Body.fixtures.Contains(fb)) {
				return;
			}
			Manifold m = Narrowphase.Collide(fa, fb);
			if (m.Count == 0) {
				return;
			}
			touching.Add((fa, fb));
			Contact contact;
			if (!contacts.TryGetValue((fa, fb), out contact)) {
				contact = new Contact(fa, fb);
				contacts[(fa, fb)] = contact;
			}
			contact.Update(m);
			if (!contact.Reported || !contact.Enabled) {
				contact.Reported = true;
				contact.Enabled = ContactManager.BeginContact == null || ContactManager.BeginContact(contact);
			}
		}
	}
}
