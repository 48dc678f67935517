using System;
using System.Linq;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using Physics.Objects;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Physics.Platform {
	/// <summary>
	/// Balloon whose air capacity drives its radius, lift, drawn size and popping.
	/// </summary>
	public class BalloonObject : CircleObject {

		/** the ddefault density of a BalloonObject */
		public const float DEFAULT_DENSITY = 0.005f;

		/** the default friction of a BalloonObject */
		private const float DEFAULT_FRICTION = 0.1f;
		
		/** the default restitution of a BalloonObject */
		private const float DEFAULT_RESTITUTION = 0.4f;

		/** the maximum upward thrust */
		private const float DEFAULT_THRUST = 10.0f;

		/** how many frames this animation has */
		private const int NUM_FRAMES = 4;

		/** how many frames this animation has */
		private const int NUM_POP_FRAMES = 7;

		/** number of frames to wait before switching texture */
		private const int FRAME_PAUSE = 2;

		/** number of balloons given in a single collect */
		private const int BALLOON_FREEBIE = 20;

		/** upward thrust */
		private float upwards;
		
		/** the maximum upward thrust */
		private float maxUpwards;

		/** upward force being exerted */
		private Vector2 force;

		/** whether player has jumped */
		private bool playerJump;

		/** reserved capacity of air in this balloon */
		private float capacity;
		
		/** the maximum capacity of the balloon */
		private float max_capacity;
		
		/** the minimum capacity of the balloon */
		private float min_capacity;
		
		/** the maximum radius of the balloon */
		private float max_radius;

		/** the default scale of the balloon */
		private Vector2 defaultScale;

		/** current frame */
		private int frame;

		/** frame counter */
		private int frameTimer;

		/** buffer */
		private int buffer;

		/** whether this balloon is popped */
		private bool isPopped;
		
		/** whether this balloon detached from user */
		private bool detached;

		/** avatar object attached to balloon */
		private AvatarObject avatar;

		/** the balloon string */
		private BalloonString balloonString;

		/** whether balloon is collectable */
		private bool collectable;

		/** minature balloon object for animation */
		private MiniBalloonObject minime;

		/** ball to bar joint */
		private Joint holder;

		/** ball to string joint */
		private Joint ball2Str;

		/** the number of balloons */
		private int order;

		public bool playedSound = false;

		public float BALLOON_CAP = 100.0f;

		/** balloon string description */
		public BalloonString BalloonString {
			get { return balloonString; }
			set { balloonString = value; }
		}
		
		/** Avatar description */
		public AvatarObject Avatar {
			get { return avatar; }
			set { avatar = value; }
		}

		/** ball2Str description */
		public Joint B2S {
			get { return ball2Str; }
			set { ball2Str = value; }
		}

		/** force description */
		public Vector2 Force {
			get { return force; }
			set { force = value; }
		}

		/** forceX description */
		public float FX {
			get { return force.X; }
			set { force.X = value; }
		}

		/** forceY description */
		public float FY {
			get { return force.Y; }
			set { force.Y = value; }
		}

		/** capacity description */
		public float Cap {
			get { return capacity; }
			set { capacity = value; }
		}

		/** upwards description */
		public float Upwards {
			// maxUpwards only ever grows here and is the ceiling Update scales lift from.
			get { return upwards;}
			set { upwards = value;
				if (upwards > maxUpwards) {
					maxUpwards = upwards;
				}
			}
		}

		/** isPopped description */
		public bool IsPopped {
			get { return isPopped; }
			set { isPopped = value; }
		}

		/** detached description */
		public bool Detached {
			get { return detached; }
			set { detached = value; }
		}

		/** playerJump description */
		public bool PlayerJump {
			get { return playerJump; }
			set { playerJump = value; }
		}

		/** collectable description */
		public bool Collectable {
			get { return collectable; }
			set { collectable = value; }
		}

		/** minime description, minature Balloon object for animation */
		public MiniBalloonObject MiniMe {
			get { return minime; }
			set { minime = value; }
		}

		/** holder description */
		public Joint Holder {
			get { return holder; }
			set { holder = value; }
		}

		/** order description */
		public int Order {
			get { return order; }
			set { order = value; }
		}

		/** getter for Thrust */
		public float Thrust {
			// Lift scales with the air fraction, e.g. capacity 52.5 of 105 gives 5.
			get { return (capacity / max_capacity) * DEFAULT_THRUST; }
		}

		/** getter for maximum capacity */
		public float MaxCap {
			get { return max_capacity; }
		}

		/** getter for minimum capacity */
		public float MinCap {
			get { return min_capacity; }
		}

		/** constructor */
		public BalloonObject(Texture2D texture) :
			this(texture, Vector2.Zero, texture.Width) { }

		/** constructor with specified position */
		public BalloonObject(Texture2D texture, Vector2 pos) :
			this(texture, pos, texture.Width) { }

		/** constructor with specified radius */
		public BalloonObject(Texture2D texture, Vector2 pos, float radius) : base(texture, pos, radius) {
			isPopped = false;

			BodyType = BodyType.Dynamic;
			Friction = 0f;
			Restitution = 0f;

			// Capacity and max both start at 105 (100 plus the minimum of 5), so a new balloon is
			// full.
			min_capacity = 5;
			capacity = BALLOON_CAP + min_capacity;
			max_capacity = BALLOON_CAP + min_capacity;
			// Construction radius is the full-air size that Update scales down from.
			max_radius = radius;

			// Both axes use the diameter over texture height so the sprite stays round and spans
			// two radii, e.g. radius 32 on a 128-high texture gives 0.5.
			scale = new Vector2((radius * 2)/texture.Height, (radius * 2)/texture.Height);
			
			defaultScale = scale;
			collectable = true;
			Density = 0.01f;

			order = 0;
		}

		/** allow rotation of the body */
		public override bool ActivatePhysics(World world) {
			bool result = base.ActivatePhysics(world);
			Body.FixedRotation = false;
			return result;
		}

		/** shrink the balloon */
		public void Shrink() {
			// Each call loses one unit; from a full 105 the 99th call reaches 6 and pops it.
			Cap = Cap - 1;
			if (Cap <= MinCap + 1) {
				Remove = true;
				isPopped = true;
			}
		}

		/** pop the balloon */
		public void Pop(Texture2D popTex) {
			Texture = popTex;
		}

		/** represent string data */
		public override string ToString() {
			return "BalloonObject_balloonTexture_" + Body.Position.X + "," + Body.Position.Y + "_" + Radius;
		}

		/** updates this object */
		public override void Update(float dt) {

			/** update Force vector */
			Force = new Vector2(-(float)Math.Sin(Rotation), -(float)Math.Cos(Math.Abs(Rotation))) * Upwards;

			/** constrain rotation */
			Rotation = (float)Math.Min(Math.PI / 6, Rotation);
			// Tilt is held within plus or minus 30 degrees.
			Rotation = (float)Math.Max(-Math.PI / 6, Rotation);

			/** update capacity */
			capacity = MathHelper.Clamp(capacity, 0, max_capacity);
			// Floor of 0.15 keeps the circle from reaching zero size; setting Radius marks the
			// shape dirty every frame.
			Radius = MathHelper.Max(max_radius * (capacity/max_capacity), 0.15f);

			/** update upwards */
			upwards = maxUpwards * (capacity/max_capacity);
			// The field is written directly so maxUpwards is not raised; lift never drops below
			// 10%, e.g. max 20 at capacity 5 gives 2 instead of 0.95.
			upwards = MathHelper.Clamp(upwards, maxUpwards * 0.1f, maxUpwards);

			/** animation */
			if (isPopped && frameTimer == FRAME_PAUSE) {
				frameTimer = 0;
				if (frame < (NUM_POP_FRAMES - 1) && buffer > 1) {
					frame++;
				} else if (frame < (NUM_POP_FRAMES - 1) && buffer <= 1) {
					buffer++;
				} else {
					Remove = true;
					capacity = 0;
				}
			} else if (isPopped) {
				frameTimer++;
				// Keeps the popping balloon in place between animation steps.
				LinearVelocity = new Vector2(0, 0);
			}

			base.Update(dt);
		}


		/** draws this object */
		public override void Draw(GameCanvas canvas) {
			/** update scale */
			scale = defaultScale * (MathHelper.Clamp(Cap + 20, 40, BALLOON_CAP)/BALLOON_CAP);
			// Draw scale above is Cap plus 20 clamped to 40..100, over 100: full at 80 or more
			// air, never below 40% of the default.
			if (!isPopped) {
				canvas.DrawSprite(texture, Color.White, Position, scale * 1.01f, Rotation, 0);
			} else {
				canvas.DrawSprite(texture, Color.White, Position, scale, Rotation, frame, NUM_POP_FRAMES);
			}
		}
	}
}
