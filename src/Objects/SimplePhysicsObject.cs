using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Physics.Objects {
	/**
	 * A physics object made of one body, whose UserData is the object, and one texture.
	 */
	public abstract class SimplePhysicsObject : PhysicsObject {

		protected Texture2D texture;

		public Texture2D Texture {
			get { return texture; }
			set { texture = value; }
		}

		protected SimplePhysicsObject(Texture2D texture, Vector2 pos) {
			this.texture = texture;
			position = pos;
		}

		// NOTE: Builds the fixture on the body and clears isDirty.
		protected abstract void CreateShape();

		public override bool ActivatePhysics(World world) {
			body = new Body(world, this);
			body.BodyType = bodyType;
			body.Position = position;
			body.Rotation = rotation;
			body.LinearVelocity = linearVelocity;
			CreateShape();
			return body != null;
		}

		public override void DeactivatePhysics(World world) {
			world.RemoveBody(body);
		}

		public override void Update(float dt) {
			if (isDirty) {
				CreateShape();
			}
			base.Update(dt);
		}
	}
}
