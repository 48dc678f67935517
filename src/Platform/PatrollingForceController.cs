using System;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Controllers;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;

namespace Physics.Platform {
	/// <summary>
	/// Each step applies walking force, damping, a speed cap and a jump impulse to one patroller.
	/// </summary>
	public class PatrollingForceController : Controller {

		// Force 값은 -145.0f에서 -170.0f 사이로 설정해야합니다.
		// The impulse value should always be set between -145.0f to -170.0f.
		public const float MAX_IMP = -145.0f;
		private PatrollingEnemy patroller;
		
		public PatrollingEnemy Patroller {
			get {
				return patroller;
			}
			set {
				patroller = value;
			}
		}

		public float impy = PatrollingForceController.MAX_IMP;
		public float mimpy = PatrollingForceController.MAX_IMP;

		/**
		 * 제공된 패트롤러 캐릭터 개체를 일부 범위 내에서 이동하도록 제어합니다.
		 * @param pat 원하는 범위로 이동시킬 패트롤러 캐릭터 개체. NULL이 아니어야 합니다.
		 */
		public PatrollingForceController(PatrollingEnemy pat) : base(ControllerType.AbstractForceController) {
			patroller = pat;
		}
		
		/**
		 * 캐릭터의 왼쪽, 오른쪽 또는 공중에 기간에 따라 0 또는 더 많은 포스를 적용합니다.
		 * @param dt 타임 스텝
		 */
		public override void Update(float dt) {
			// Body is null until physics is activated.
			if (patroller.Body != null)
			{
				// Do not apply force if the body has been destroyed. Won't be able to move patroller anyways.
				if (!patroller.Body.Enabled) { return; }

				// Movement 벡터를 만들고 가속을 추가합니다.
				Vector2 movement = new Vector2(patroller.Movement, 0.0f);
				Vector2 velocity = patroller.LinearVelocity;

				// Slow down through damping when there is no movement.
				if (movement.X == 0.0f) {
					// Damping opposes the current X velocity. For example, damping 15 at vx = 2
					// gives a force of -30.
					Vector2 force = new Vector2(-patroller.Damping * velocity.X, 0);
					patroller.Body.ApplyForce(force, patroller.Position);
				}

				// Don't increase speed if already at max speed, unless the input points the other
				// way: then it is pushed back as usual, so it can turn around.
				if (Math.Abs(velocity.X) >= patroller.MaxSpeed && velocity.X * movement.X >= 0) {
					// At or above the cap, the velocity is set to exactly plus or minus MaxSpeed
					// instead of being pushed further.
					velocity.X = Math.Sign(velocity.X) * patroller.MaxSpeed;
					patroller.LinearVelocity = velocity;
				}
				else {
					patroller.Body.ApplyForce(movement, patroller.Position);
				}

				// 점프 중이면 Y 방향 임펄스를 적용합니다.
				if (patroller.IsJumping) {
					// This is an impulse, so it changes velocity at once. It repeats on every step
					// while IsJumping stays true.
					Vector2 jump = new Vector2(0, impy);
					patroller.Body.ApplyLinearImpulse(jump, patroller.Position);
				}

			}

		}



	}


}
