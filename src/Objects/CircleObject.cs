using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Physics;

namespace Physics.Objects {
	/**
	 * CircleObject: class representing a simple physics circle.
	 */
	public class CircleObject : SimplePhysicsObject {

		/** the fixture associated with this circle */
		protected Fixture fixture;

		/** circle description */
		protected float radius = 1;

		/** vector containing the scale */
		protected Vector2 scale;

		/** age of the circle */
		protected int age;

		/** getter for radius */
		public float Radius {
			// Assigning a radius marks the shape dirty so CreateShape rebuilds the fixture, and
			// rescales each axis by radius over texture.Width and texture.Height.
			get { return radius; }
			set {
				isDirty = true;
				radius = value;
				scale.X = radius/texture.Width;
				scale.Y = radius/texture.Height;
			}
		}

		/** getter for friction */
		public override float Friction {

			get {
				return friction;
			}

			// The value is kept even with no fixture yet, so CreateShape applies it later; an
			// existing fixture is updated at once.
			set {
				friction = value;
				if (fixture != null) {
					fixture.Friction = value;
				}
			}
		}

		/** getter for restitution */
		public override float Restitution {

			get {
				return restitution;
			}

			set {
				restitution = value;
				if (fixture != null) {
					fixture.Restitution = value;
				}
			}
		}

		/** getter for age */
		public int Age {
			get { return age; }
			set { age = value; }
		}

		/** constructor */
		public CircleObject(Texture2D texture) :
			this(texture, Vector2.Zero, texture.Width) { }

		/** constructor with specified position */
		public CircleObject(Texture2D texture, Vector2 pos) :
			this(texture, pos, texture.Width) { }

		/** constructor with specified radius */
		public CircleObject(Texture2D texture, Vector2 pos, float radius) : base(texture, pos) {
			this.radius = radius;
			scale = new Vector2((radius)/texture.Width, (radius)/texture.Height);
		}

		/** constructor with age parameter */
		public CircleObject(Texture2D texture, Vector2 pos, float radius, int age) : base(texture, pos) {
			this.age = age;
			this.radius = radius;
			scale = new Vector2((radius)/texture.Width, (radius)/texture.Height);
		}

		/** creates this object's shape */
		protected override void CreateShape() {
			// The old fixture is destroyed first so the body never carries two circles after a
			// rebuild.
			if (fixture != null)
				body.DestroyFixture(fixture);

			CircleShape shape = new CircleShape(radius, density);
			fixture = body.CreateFixture(shape, this);
			fixture.Friction = friction;
			fixture.Restitution = restitution;

			// Cleared only after the new fixture exists, so a pending radius change is not lost.
			isDirty = false;
		}

		/** draws this object */
		public override void Draw(GameCanvas canvas) {
			canvas.DrawSprite(texture, Color.White, Position, scale, Rotation, age);
		}
	}
}
