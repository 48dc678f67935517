using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace Physics.Objects {
	/**
	 * Base class of every object in a world. Before physics is activated the values set here are
	 * kept and given to the body when it is made; after that they go to the body, and the
	 * protected fields follow it on each update.
	 */
	public abstract class PhysicsObject {

		protected Body body;
		protected BodyType bodyType;
		protected Vector2 position;
		protected float rotation;
		protected Vector2 linearVelocity;
		protected float density;
		protected float friction;
		protected float restitution;
		/// <summary>Set when the shape must be rebuilt before the next update ends.</summary>
		protected bool isDirty;

		protected PhysicsObject() {
			// New objects are dynamic unless set otherwise.
			bodyType = BodyType.Dynamic;
		}

		public virtual Body Body {
			get { return body; }
		}

		public BodyType BodyType {
			get { return bodyType; }
			set {
				bodyType = value;
				if (body != null) {
					body.BodyType = value;
				}
			}
		}

		public Vector2 Position {
			get { return body != null ? body.Position : position; }
			set {
				position = value;
				if (body != null) {
					body.Position = value;
				}
			}
		}

		public float X {
			get { return Position.X; }
		}

		public float Y {
			get { return Position.Y; }
		}

		public float Rotation {
			get { return body != null ? body.Rotation : rotation; }
			set {
				rotation = value;
				if (body != null) {
					body.Rotation = value;
				}
			}
		}

		public Vector2 LinearVelocity {
			get { return body != null ? body.LinearVelocity : linearVelocity; }
			set {
				linearVelocity = value;
				if (body != null) {
					body.LinearVelocity = value;
				}
			}
		}

		/// <summary>A change after activation rebuilds the shape, so it reaches the body's mass.</summary>
		public float Density {
			get { return density; }
			set {
				density = value;
				isDirty = true;
			}
		}

		public virtual float Friction {
			get { return friction; }
			set { friction = value; }
		}

		public virtual float Restitution {
			get { return restitution; }
			set { restitution = value; }
		}

		/// <summary>Flagged objects are taken out of the world on its next update.</summary>
		public bool Remove { get; set; }

		/// <summary>The drawing pass this object is drawn in.</summary>
		public virtual DrawState DrawState {
			get { return DrawState.SpritePass; }
		}

		public abstract bool ActivatePhysics(World world);

		public abstract void DeactivatePhysics(World world);

		public virtual void Update(float dt) {
			if (body != null) {
				position = body.Position;
				rotation = body.Rotation;
			}
		}

		public abstract void Draw(GameCanvas canvas);
	}
}
