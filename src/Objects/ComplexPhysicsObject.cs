using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace Physics.Objects {
	/**
	 * A physics object made of several bodies held together by joints. Its Position stays the
	 * position it was given; its Body is the first body's.
	 */
	public abstract class ComplexPhysicsObject : PhysicsObject {

		protected List<PhysicsObject> bodies = new List<PhysicsObject>();
		protected List<Joint> joints = new List<Joint>();

		public List<PhysicsObject> Bodies {
			get { return bodies; }
		}

		public override Body Body {
			get { return bodies[0].Body; }
		}

		protected ComplexPhysicsObject(Vector2 pos) {
			position = pos;
		}

		// NOTE: Joins the bodies once they are all active.
		protected abstract bool CreateJoints(World world);

		public override bool ActivatePhysics(World world) {
			foreach (PhysicsObject obj in bodies) {
				obj.ActivatePhysics(world);
			}
			return CreateJoints(world);
		}

		public override void DeactivatePhysics(World world) {
			foreach (Joint joint in joints) {
				world.RemoveJoint(joint);
			}
			foreach (PhysicsObject obj in bodies) {
				obj.DeactivatePhysics(world);
			}
		}

		public override void Update(float dt) {
			foreach (PhysicsObject obj in bodies) {
				obj.Update(dt);
			}
			base.Update(dt);
		}
	}
}
