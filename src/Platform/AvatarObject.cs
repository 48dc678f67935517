using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Physics.Objects;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;

namespace Physics.Platform {
	/// <summary>
	/// A subclass of CircleObject with the additional capabilities
	/// the player walking/running around in the game.
	/// </summary>
	public class AvatarObject : CircleObject {

		#region Drawing Constants
		/// <summary>How many frames in our walk animation</summary>
		public const int numWalkFrames = 5;
		/// <summary>How many rows in our walk animation</summary>
		public const int numWalkRows = 1;
		
		private const float DEFAULT_DENSITY = 1.2f;
		private const float DUDE_FORCE = 20.0f;
		private const float DUDE_DAMPING = 10.0f;
		private const float DUDE_MAXSPEED = 3.0f;
		private const int JUMP_COOLDOWN = 15;
		private const int FALL_COUNT = 12;
		private const int SHOOT_COOLDOWN = 4;
		private const int nextStep = 2;
		private const int idleStep = 11;
		private const int MAX_HEALTH = 3;
		private const int INVINCIBLE = 120;

		#endregion
		#region Physics Constants
		private float movement;
		private bool facingRight;
		private int jumpCooldown;
		private bool isJumping;
		private float LAST_VY;

		private int shootCooldown;
		private bool isShooting;
		private bool isMoving;
		
		private bool inAir;
		private int fallcount;
		private int zeroCount;
		private int walkFrame = 1;

		private int frame, numFrames = 10, numRows = 2;
		private int framePause;
		/// <summary>
		/// The dude's dimension
		/// </summary>
		protected Vector2 Dim;
		/// <summary>
		/// The heart texture
		/// </summary>
		protected Texture2D heart;
		/// <summary>
		/// The ign list to account for other avatar objects 
		/// </summary>
		private List<PhysicsObject> ign;
		/// <summary>
		/// The health of the avatar
		/// </summary>
		protected int HEALTH = MAX_HEALTH;
		/// <summary>
		/// The invincibility frames that the avatar possesses
		/// </summary>
		private int invincibility;
		/// <summary>
		/// The tint of the avatar (usually dictating whether or not the avatar is in an invincibility mode or not) 
		/// </summary>
		Color tint = Color.White;

		#endregion
		/// <summary>
		/// The movement of the Avatar
		/// </summary>
		public float Movement {
			get { return .5f * movement; }
			set {
				movement = value;
				if (movement < 0.0f) {
					facingRight = false;
				} else if (movement > 0.0f) {
					facingRight = true;
				}
			}
		}
		/// <summary>
		/// if the avatar is shooting
		/// </summary>
		public bool IsShooting {
			get { return isShooting && (shootCooldown <= 0); }
			set { isShooting = value; }
		}
		/// <summary>
		/// if the avatar is jumping
		/// </summary>
		public bool IsJumping {
			get { return isJumping && (jumpCooldown <= 0) && IsGrounded; }
			set { isJumping = value; }
		}
		/// <summary>
		/// if the avatar is grounded
		/// </summary>
		public bool IsGrounded { get { return !inAir; } }
		/// <summary>
		/// if the avatar is moving
		/// </summary>
		public bool IsMoving {
			get { return isMoving; }
			set { isMoving = value; }
		}
		/// <summary>
		/// the health of the avatar
		/// </summary>
		public int Health {
			get { return HEALTH; }
			set { HEALTH = value; }
		}
		/// <summary>
		/// the invincibility that the avatar currently possesses. Corresponds with tint
		/// </summary>
		public int Invincibility {
			get { return invincibility; }
			set { invincibility = value; }
		}
		/// <summary>
		/// the force at which the avatar moves
		/// </summary>
		public float Force { get { return DUDE_FORCE; } }
		/// <summary>
		/// the damping of the avatar (how quickly it moves)
		/// </summary>
		public float Damping { get { return DUDE_DAMPING; } }
		/// <summary>
		/// the max speed of the avatar
		/// </summary>
		public float MaxSpeed { get { return DUDE_MAXSPEED; } }
		/// <summary>
		/// if the avatar is facing right
		/// </summary>
		public bool FacingRight {
			get { return facingRight; }
		}
		/// <summary>
		/// the maximum invincibilty that the avatar can have
		/// </summary>
		public int MaxInvincibility { get { return INVINCIBLE; } }
		/// <summary>
		/// the shooting cooldown of the avatar (how long until the avatar can shoot again)
		/// </summary>
		public int CoolDown { get { return shootCooldown; } }
		/// <summary>
		/// the max health
		/// </summary>
		public int MaxHealth { get { return MAX_HEALTH; } }
		
		/// <summary>
		/// Creates a new avatar at the origin.
		/// </summary>
		/// <param name="texture">Texture of object</param>
		/// <param name="hd">heart texture</param>
		public AvatarObject(Texture2D texture, Texture2D hd)
			: this(texture, Vector2.Zero, new Vector2(texture.Width, texture.Height), hd, null) {}

		/// <summary>
		/// Creates a new avatar at the given position.
		/// </summary>
		/// <param name="texture">Texture information for this object</param>
		/// <param name="pos">Object's initial center position</param>
        /// <param name="hd">heart texture</param>
		public AvatarObject(Texture2D texture, Vector2 pos, Texture2D hd)
			: this(texture, pos, new Vector2(texture.Width, texture.Height), hd, null) { }

        /// <summary>
		/// Creates a new avatar at the given position.
		/// </summary>
		/// <param name="texture">Texture information for this object</param>
		/// <param name="pos">Object's initial center position</param>
        /// <param name="dimension">Object dimensions</param>
        /// <param name="hd">heart texture</param>
        /// <param name="ign">objects whose collisions are ignored</param>
		public AvatarObject(Texture2D texture, Vector2 pos, Vector2 dimension, Texture2D hd, List<PhysicsObject> ign)
			: base(texture, pos, dimension.X/2.0f) {
			bodyType = BodyType.Dynamic;
			density = DEFAULT_DENSITY;

            // Sprite sheet holds numFrames columns and numRows rows, so one cell is scaled to
            // dimension; the extra .15f pads the height slightly before dividing by texture
            // height.
            scale = new Vector2((((dimension.X) * numFrames)/ texture.Width), (dimension.Y*numRows+.15f) / texture.Height);
			isShooting = false;
			isJumping = false;
			// LAST_VY of -1 marks "no upward motion recorded yet", so landing detection in Update
			// cannot fire until a rise is seen.
			LAST_VY = -1f;
			inAir = false;
			fallcount = 0;
            Dim = dimension;
            shootCooldown = 0;
            jumpCooldown = 0;
            heart = hd;
            this.ign = ign;
		}
		/// <summary>
		/// the override of the physics object that returns the state of starting the world.
		/// </summary>
		/// <param name="world">The world that the avatar is in</param>
		/// <returns>true or false depending on world being null</returns>
		public override bool ActivatePhysics(World world) {
			bool retVal = base.ActivatePhysics(world);
			// Fixed rotation keeps the circle body upright so the sprite never rolls while
			// walking.
			body.FixedRotation = true;
            if (ign != null)
            {
                for (int i = 0; i < ign.Count; i++)
                {
                    body.IgnoreCollisionWith(ign[i].Body);
                }
            }
			return retVal;
		}
		/// <summary>
		/// Creates a fire bullet object
		/// </summary>
		/// <param name="bulletTexture">the bullet texture</param>
		/// <param name="SX">the scale of the bullet in the x direction</param>
		/// <param name="HEAVY_DENSITY">the density of the bullet</param>
		/// <returns>the created bullet locations of the avatar</returns>
		public List<BulletObject> CreateFire(Texture2D bulletTexture, float SX, float HEAVY_DENSITY) {
			int neg = 1;
			// Radius is in physics units: texture pixels divided by the scale factor SX.
			float radius = bulletTexture.Width / SX;
			List<BulletObject> bullets = new List<BulletObject>();
			// fire 3 bullets
			for (int i = 0; i < 3; i++) {
				BulletObject bullet = new BulletObject(bulletTexture, Vector2.Zero, radius, 10, 0);
				bullet.Density = HEAVY_DENSITY;
				// calculate the position of the bullet
				float xLocation = (bulletTexture.Width + 18.0f) / SX;
				float speed = bullet.Speed;
				if (!FacingRight) {
					xLocation *= -1;
					speed *= -1;
				}
				bullet.Position = (Position + new Vector2(xLocation, 0));
				// The first bullet flies straight; the other two take the alternating sign from
				// neg, giving one up and one down at PI/25 (7.2 degrees).
				if (i == 0) {
					bullet.LinearVelocity = new Vector2(speed, 0);
				} else {
					// place at an angle of -/+ 7.2 degrees
					bullet.LinearVelocity = new Vector2(speed * (float)Math.Cos(Math.PI / 25), (speed * neg) * (float)Math.Sin(Math.PI / 25));
					// Flipping neg makes the third bullet mirror the second's vertical direction.
					neg *= -1;
				}
				bullets.Add(bullet);
			}
			return bullets;
		}
		/// <summary>
		/// Recoil the avatar when hit
		/// </summary>
		public void Recoil() {
			// Reverses horizontal travel and cancels vertical velocity, pushing the avatar back
			// the way it came.
			LinearVelocity = new Vector2(-LinearVelocity.X, 0);
		}
        /// <summary>
        /// AvatarObject_avatarTexture_body.X,body.Y_dim.X,dim.Y_livesTexture_pH.X,pH.Y form
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            return "AvatarObject_avatarTexture_" + Body.Position.X + "," + Body.Position.Y + "_" +
            Dim.X + "," + Dim.Y + "_" + "livesTexture_null";
        }
		
		#region Update
        /// <summary>
        /// Update the avatar
        /// </summary>
        /// <param name="dt">the delta time</param>
		public override void Update(float dt) {
			if (inAir) {
				// Landing is detected once vertical velocity drops to zero or below after a
				// recorded non-negative value, that is after the body has risen and then stopped.
				if (Body.LinearVelocity.Y <= 0.0f && LAST_VY >= 0.0f) {
					inAir = false;
					LAST_VY = -1f;
					zeroCount = 0;
				} else if ((LAST_VY <= 0.0f && Body.LinearVelocity.Y > 0.0f)
				    || (LAST_VY <= 0.0f && Body.LinearVelocity.Y < 0.0f)) {
					// Records vertical velocity only while LAST_VY is still non-positive, so the
					// first nonzero value after takeoff is kept.
					LAST_VY = Body.LinearVelocity.Y;
				}
			} else
				LAST_VY = -1f;
			// Fallback landing: if vertical velocity reads exactly zero on more than two updates
			// while in the air, the avatar is treated as grounded even if the velocity pattern
			// above never matched.
			if (inAir && zeroCount > 2) {
				inAir = false;
				LAST_VY = -1f;
				zeroCount = 0;
			} else if (inAir && Body.LinearVelocity.Y == 0) {
				zeroCount++;
			}
			// IsJumping already requires a grounded avatar and an expired cooldown, so holding
			// jump retriggers only every JUMP_COOLDOWN (15) updates.
			if (IsJumping) {
				jumpCooldown = JUMP_COOLDOWN;
				inAir = true;
			} else {
				jumpCooldown = Math.Max(0, jumpCooldown - 1);
			}

			// IsShooting is false while shootCooldown is above zero, so a held fire button shoots
			// at most once every SHOOT_COOLDOWN + 1 updates.
			if (IsShooting) {
				shootCooldown = SHOOT_COOLDOWN;
			} else {
				shootCooldown = Math.Max(0, shootCooldown - 1);
			}
			// Reset if we just landed
			if (IsGrounded && !IsMoving && frame > 1)
				frame = 0;
			// Frame layout: 0-1 idle, 2-4 walk, 6-8 jump, 9 standing shot, and 10 added to the
			// walk frame when shooting while walking.
			if ((IsShooting || shootCooldown != 0) && !IsMoving) {
				frame = 9;
			} else if (IsMoving && IsGrounded) {
				// The walk frame advances once every four updates; framePause counts 0 through 3.
				if (framePause >= 3) {
					walkFrame++;
					framePause = 0;
				} else {
					framePause++;
				}
				// Keeps the walk cycle on frames 2 to 4: it skips walkFrame 1, which belongs to the
				// idle pair, and wraps from 5 back to 2.
				if (walkFrame == 1 || walkFrame > 4)
					walkFrame = 2;
				frame = walkFrame % numWalkFrames;
				if (IsShooting || shootCooldown != 0) {
					frame += 10;
				}
			} else if (IsGrounded && framePause >= idleStep) {
				// Idle toggles between frames 0 and 1 every idleStep (11) paused updates.
				frame = (frame + 1) % 2;
				framePause = 0;
			} else if (!IsGrounded && framePause >= nextStep && !IsShooting && shootCooldown == 0) {
				// Airborne: starts the jump sequence at 6, climbs to 8, and returns from the
				// shooting frame 9 to 8 once shooting ends.
				if (frame == 0) {
					frame = 6;
				} else if (frame < 8) {
					frame++;
				} else if (frame == 9) {
					frame = 8;
				}
				framePause = 0;
			} else if (!IsGrounded && framePause >= nextStep) {
				if (IsShooting || shootCooldown != 0) {
					frame = 9;
				}
			} else {
				// framePause only counts up in this branch or while walking, so the idle and jump
				// branches above wait for it to reach their thresholds.
				framePause++;
			}
			base.Update(dt);
		}
		#endregion
		#region Draw
        /// <summary>
        /// Draws the avatar
        /// </summary>
        /// <param name="canvas">the gamecanvas to draw on</param>
		public override void Draw(GameCanvas canvas) {

			SpriteEffects horReverse = facingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            if (invincibility > 0)
            {
                // While invincible the tint goes red on updates where invincibility is a multiple
                // of 5 and back to white on the next draw, producing the blink; it is forced to
                // white once invincibility reaches zero.
                if (tint == Color.White && invincibility % 5 == 0)
                {
                    tint = Color.Red;
                }
                else
                {
                    tint = Color.White;
                }
            }
            else
            {
                tint = Color.White;
            }
			canvas.DrawSprite(texture, tint, Position, scale, Rotation, horReverse, frame, numFrames, numRows);
		}
		#endregion
	}
}
