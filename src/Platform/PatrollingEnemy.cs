using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Controllers;

namespace Physics.Platform {
	/// <summary>
	/// Walks between leftPt and rightPt. A positive jump cooldown makes it a hopper.
	/// </summary>
	public class PatrollingEnemy : EnemyObject {
		public const int numRowFrames = 1;
		public const int regPatrollerFrames = 5;
		public const int regPatroller2Frames = 4;
		public const int hopperPatrollerFrames = 3;
		public const int hopperPatroller2Frames = 6;
		

		private float PATROLLER_MAXSPEED = 3.0f;		// Max左右移動のスピード
		private float PATROLLER_DAMPING = 15.0f;
		private const int JUMP_PAUSE = 3;
		private int NEXT_FRAME = 6;

		// NOTE: 기본 캐릭터의 밀도.
		// RP: Density of a normal character.
		private const float DEFAULT_DENSITY = 1.2f;

		// NOTE: 가속 및 감속 계수.
		// RP: Acceleration and deceleration factors.
		private const float accelFactor = 1.3f;
		private const float defFactor = 0.7f;
		private const float MAXSPEED = 3.0f;


		protected float movement;
		protected bool facingRight;
		// Timing variables
		protected int frame;
		public int numFrames;
		int framepause = 0;

		// Patrol bounding variables
		private float leftPt, rightPt;

		// Hopper constants
		private int JUMP_COOLDOWN;
		private int jump_countdown;
		private int jump_wait = 0;
		private bool inAir;
		private float LAST_VY;
		int zeroCount;
		private bool isAccel;
		public float Movement {
			get { return movement; }
			set { movement = value; 
				if (movement < 0) {
					facingRight = false;
				} else if (movement > 0) {
					facingRight = true;
				}
			}
		}

		public bool FacingRight {
			get { return facingRight; }
		}

		public float Damping {
			get {
				return PATROLLER_DAMPING;
			}
		}
		
		public float MaxSpeed {
			get {
				return PATROLLER_MAXSPEED;
			}
		}

		public float LeftBoundary {
			get { return leftPt; }
		}

		public float RightBoundary {
			get { return rightPt; }
		}
		
		public bool IsJumping {
			// Only hoppers jump, and only from the ground after the countdown expires.
			get { return jump_countdown <= 0 && JUMP_COOLDOWN > 0 && IsGrounded; }
		}
		
		public bool IsGrounded {
			get { return !inAir; }
		}

		/// <summary>
		/// Returns the jump cooldown; a value above 0 marks a hopper.
		/// </summary>
		public int Type {
			get { return JUMP_COOLDOWN; }
		}

		public PatrollingEnemy(Texture2D texture, Vector2 pos, Vector2 dimension, int enemyHP, float leftPoint, float rightPoint, int jumpCooldown, float maxspeed, float damping) : base(texture, pos, dimension) {
			frame = 0;
			// Starts walking left at full speed.
			movement = -1;

			facingRight = false;
			LinearVelocity = new Vector2(PATROLLER_MAXSPEED * movement, 0);

			MaxHealth = enemyHP;
			health = enemyHP;

			IsDead = false;
			if (jumpCooldown > 0) {
				NEXT_FRAME = NEXT_FRAME * 2;

				// Hopper starts on its ground frame
				frame = 2;
				Density = 500.0f;

			} else{
				Density = 1000.0f;
			}

			// The texture must be one of these six. Otherwise numFrames stays 0 and the draw width
			// scale f.X is 0.
			if (PlatformWorldController.hopperTexture == Texture) {
				numFrames = hopperPatrollerFrames;
			} else if (PlatformWorldController.hopper2Texture == Texture || PlatformWorldController.hopper3Texture == Texture) {
				numFrames = hopperPatroller2Frames;
			} else if (PlatformWorldController.patrollerTexture == Texture) {
				numFrames = regPatrollerFrames;
			} else if (PlatformWorldController.patroller2Texture == Texture || PlatformWorldController.patroller3Texture == Texture) {
				numFrames = regPatroller2Frames;
			}
			
			JUMP_COOLDOWN = jumpCooldown;
			jump_countdown = jumpCooldown;
			LAST_VY = -1;
			inAir = false;
			
			leftPt = leftPoint;
			rightPt = rightPoint;
			PATROLLER_MAXSPEED = 2.1f;
			PATROLLER_DAMPING = damping;
			// (int)(12 / 2.1) = 5 ticks per animation frame. This replaces the value set above.
			NEXT_FRAME = (int)(12f/PATROLLER_MAXSPEED);
			isAccel = false;

			f = new Vector2(dimension.X * numFrames / texture.Width, (dimension.Y + 0.1f) / texture.Height);
		}

		/// <summary>
		/// Only turns while grounded. Resetting the velocity also zeroes its Y part.
		/// </summary>
		public void ChangeDirection() {
			// NOTE: 땅에 있을 때 방향을 반대로 바꿉니다.
			// RP: Reverse direction while grounded.
			if (IsGrounded) {
				if (!facingRight) {
					movement = 1f;
					facingRight = true;
				} else {
					movement = -1f;
					facingRight = false;
				}
				LinearVelocity = new Vector2(PATROLLER_MAXSPEED * movement, 0);
			}
		}

		// 두 패트롤 팀의 가속 사이의 상호 작용을 만든다.
		// 오른쪽에는 정면으로 왼쪽을 바라 보면 정면을 변경해야합니다.
		// create a interaction between two patroller and their acceleations.
		// right have to change look when its walking face which is facing left.
		public void SpeedUp(Vector2 avatarPos, int avatarInvinciblility) {
			// Speeds up only for a non-hopper when the avatar is not invincible, is inside the
			// patrol X range and within 0.5 units vertically. The speed becomes 3.0 * 1.3 = 3.9
			// and the enemy turns toward the avatar. Otherwise the speed returns to 2.1.
			if (avatarInvinciblility == 0 && avatarPos.X >= leftPt && avatarPos.X <= rightPt 
					&& Math.Abs(avatarPos.Y - position.Y) <= 0.5f 
					&& JUMP_COOLDOWN <= 0) {
				isAccel = true;
				PATROLLER_MAXSPEED = MAXSPEED * accelFactor;
            	if (avatarPos.X < this.Position.X && facingRight) {
					ChangeDirection();
				} else if (avatarPos.X > this.Position.X && !facingRight) {
					ChangeDirection();
				}
            } else {
				isAccel = false;
            	PATROLLER_MAXSPEED = 2.1f;
            }
		}

		/// <summary>패트롤 적을 문자열로 변환합니다</summary>
		/// <returns>커스텀 레벨 편집기에서 생성할 수 있는 문자열</returns>
		public override string ToString() {
			String output = "PatrollingEnemy_";

			// The texture name records only hopper or patroller, not the variant.
			if (JUMP_COOLDOWN > 0) { output += "hopperTexture_"; } else {	output += "patrollerTexture_";	}		
			output += Body.Position.X + "," + Body.Position.Y + "_";									// output Enemy position x,y.
			output += Dimension.X + "," + Dimension.Y + "_";											// output Enemy  dimension x,y.

			output += Health + "_";																		// output Enemy  health.
			output += LeftBoundary + "_";																// output x left point of Enemy's ground position
			output += RightBoundary + "_";																// output x right point of Enemy's ground position
			output += JUMP_COOLDOWN + "_";																// output jump cool down
			// Writes the current speed, which is 3.9 if it was accelerating when saved.
			output += MaxSpeed + "_";																	// output Enemy's moving speed.
			output += Damping + "";																		// output Enemy X axis damping.
			return output;
		}
		
		/**
		 * 캐릭터의 상태를 업데이트합니다.
		 * @param dt 
		 */
		public override void Update(float dt) {

			// Count the time spent on the ground.
			if (IsGrounded) { jump_wait++;	}

			// 점프가 시작되면 캐릭터의 네 번째 점프 전에 일시 중지됩니다.
			// When Jumping Begins, need to pause before jump factor on Fourth step.
			if (IsJumping && jump_wait >= JUMP_PAUSE) {
				jump_countdown = JUMP_COOLDOWN;
				inAir = true;
				jump_wait = 0;
			} else {
				jump_countdown = Math.Max(0,jump_countdown-1);
			}

			// Check from the Y velocity whether the jump has ended.

			if (inAir) {																						// while jumping
				// LAST_VY starts at -1, so this can fire only after a positive Y velocity has been
				// stored. The jump ends when Y velocity turns from 0 or more to 0 or less.
				if (Body.LinearVelocity.Y <= 0f && LAST_VY >= 0f) {													// last velocity 0 or more, current 0 or less
					inAir = false;																					// jump is over
					LAST_VY = -1;																					// reset the stored Y velocity
					zeroCount = 0;																					// restart the count
				} else if (LAST_VY <= 0f && Body.LinearVelocity.Y > 0f) {											// last velocity 0 or less, current above 0
					LAST_VY = Body.LinearVelocity.Y;																// store the current Y velocity
				} else if (LAST_VY <= 0f && Body.LinearVelocity.Y < 0f) {											// last velocity 0 or less, current below 0
					LAST_VY = Body.LinearVelocity.Y;																// store the current Y velocity
				}
			} else {																							// not jumping
				LAST_VY = -1;																					// reset the stored Y velocity
			}

			// Fallback for a jump whose Y velocity stays exactly 0: it ends after more than 2 such
			// ticks.
			if (inAir && zeroCount > 2) {																		// jumping but stopped for a while
				inAir = false;																					// jump is over
				LAST_VY = -1;																					// reset the stored Y velocity
				zeroCount = 0;																					// restart the count
			} else if (inAir && Body.LinearVelocity.Y == 0) {													// jumping with zero Y velocity
				zeroCount++;																					// count the stopped state
			}

			// NOTE: 기본으로 프레임을 업데이트 합니다. NEXT_FRAME 지연은 다음 프레임으로 넘어가기 전에 상태를 유지하도록 역할을 합니다.
			// RP: Update the frame by default. The NEXT_FRAME delay plays the role to hold the state before updating
			//   to the next frame.
			framepause = framepause + 1;
			if (framepause >= NEXT_FRAME && !IsDead) {   // Default Frame rate


				if (texture == PlatformWorldController.patrollerTexture) 
				{
					frame = frame + 1;
					frame = frame % regPatrollerFrames;
				}
				else if (texture == PlatformWorldController.patroller2Texture || PlatformWorldController.patroller3Texture == Texture) 
				{
					frame = frame + 1;
					frame = frame % regPatroller2Frames;
				}
				else if (texture == PlatformWorldController.hopperTexture) 
				{
					// Hopper sheet: frame 2 is the ground pose, then 1, then 0, which holds while
					// airborne.
					if (IsGrounded)
					{
						frame = 2;
					}
					else if (frame == 2 && !IsGrounded) 
					{
						frame = 1;
					}
					else if (frame == 1 && !IsGrounded) 
					{
						frame = 0;
					}

				} 
				framepause = 0;

			}	
			else if (framepause >= NEXT_FRAME / 3  && !IsDead) 
			{
				if (texture == PlatformWorldController.hopper2Texture || PlatformWorldController.hopper3Texture == Texture) 
				{
					if (IsGrounded && (JUMP_PAUSE > 0))
					{
						frame = 0; 
					}
					else if (Body.LinearVelocity.Y < 0 && (!IsGrounded || JUMP_PAUSE == 0)) 
					{
						frame = (int) MathHelper.Clamp((float)frame + 1, 1f, 3f);
					} 
					else if (Body.LinearVelocity.Y > 0 && !IsGrounded) 
					{
						frame = (int) MathHelper.Clamp((float)frame + 1, 3f, 5f);
					} 
					framepause = 0; 
				}
			}

			// Applied after animation, so a grounded hopper always shows its ground frame.
			if (JUMP_COOLDOWN > 0 && IsGrounded) 
			{  
				if (texture == PlatformWorldController.hopperTexture)
				{
					frame = 2;	// Ground frame
				}
				else if (texture == PlatformWorldController.hopper2Texture) 
				{
					frame = 0;	// Ground frame
				}
			}
			if (IsDead) {
				// A dead enemy stops horizontally and gains 1 of Y velocity each tick.
				LinearVelocity = new Vector2(0f, LinearVelocity.Y + 1f);
			} else {
				// X velocity is overwritten every tick, e.g. 2.1 * -1 = -2.1. Y is kept so jumps
				// and falls continue.
				LinearVelocity = new Vector2(PATROLLER_MAXSPEED * movement, LinearVelocity.Y);
			}

			base.Update(dt);
		}

		public override void Draw(GameCanvas canvas) {
			
			// Get the direction being faced
			SpriteEffects effect = facingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
			// Get color of sprite.
			Color color = Color.White;
			if (IsHit) { color = Color.Red; }
			
			// Draw
			canvas.DrawSprite(texture,color,Position,f,Rotation,effect,frame,numFrames,0);
		}
	}

}
