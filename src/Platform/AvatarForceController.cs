/*
 * Drives an avatar on each physics step. Horizontal force from its Movement value ramps up over a
 * few steps, damping slows it when there is no input, and speed is capped at MaxSpeed. A
 * negative-Y impulse is applied while it jumps.
 */
using System;
using FarseerPhysics.Controllers;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;

namespace Physics.Platform {
    public class AvatarForceController : Controller {
        public const float MAX_IMP = -1.2f;
        public const float MIN_IMP = -0.8f;

        private AvatarObject avatar;
        private float accel;
        /// <summary>
        /// Update forces this into [-1.2, -0.8] before use, so values outside that range never
        /// reach the body.
        /// </summary>
        public float impy = MAX_IMP;
        private float prevDir;
        private bool canMove;

        public AvatarForceController(AvatarObject dude)
            : base(ControllerType.AbstractForceController) {
            this.avatar = dude;
            this.canMove = true;
        }

        public AvatarObject Dude {
            get { return avatar; }
            set { avatar = value; }
        }

        public bool LoadingMovement {
            get { return canMove; }
            set { canMove = value; }
        }

        public override void Update(float dt) {
            if (avatar.Body == null || !avatar.Body.Enabled) {
                return;
            }

            if (impy > MIN_IMP) impy = MIN_IMP;
            impy = MathHelper.Clamp(impy, MAX_IMP, 0f);
            
            Vector2 force = new Vector2();
            // With movement disabled the force stays zero, so only the damping below acts.
            if (!canMove) force *= Vector2.Zero;
            else force = new Vector2(avatar.Movement, 0.0f);

            Vector2 linearVel = avatar.LinearVelocity;
            if (force.X == 0.0f) {
                // Damping opposes horizontal velocity, e.g. damping 2 at velocity 3 gives a force
                // of -6.
                Vector2 impulse = new Vector2(-avatar.Damping * linearVel.X, 0.0f);
                avatar.Body.ApplyForce(impulse, avatar.Position);
            }
            // At or above MaxSpeed the velocity is clipped with its sign kept, and no driving
            // force is applied that step.
            if (Math.Abs(linearVel.X) >= avatar.MaxSpeed) {
                linearVel.X = Math.Sign(linearVel.X) * avatar.MaxSpeed;
                avatar.LinearVelocity = linearVel;
            } else {
                avatar.Body.ApplyForce(accel * force, avatar.Position);
                // The ramp factor steps 0, 0.5, 1, so full force arrives on the third step after a
                // direction change.
                accel += 0.5f;
                accel = MathHelper.Clamp(accel, 0.0f, 1.0f);
            }
            // A change in input force, not in the scaled push, restarts the acceleration ramp.
            if (force.X != prevDir) {
                prevDir = force.X;
                accel = 0.0f;
            }

            if (avatar.IsJumping) {
                Vector2 imp = new Vector2(0.0f, impy);
                avatar.Body.ApplyLinearImpulse(imp, avatar.Position);
            }
        }
    }
}
