/*
 * Force controller that pushes every enabled balloon in its list on each Update. For each balloon
 * it rotates the balloon's Force by its Rotation and applies the result, adds an impulse along Y
 * while PlayerJump is set, and then clamps LinearVelocity.
 */
using System;
using System.Collections.Generic;
using FarseerPhysics.Controllers;
using FarseerPhysics.Dynamics;
using FarseerPhysics;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace Physics.Platform
{
    public class BalloonForceController : Controller
    {

        private List<BalloonObject> balloonQueue;
        public List<BalloonObject> BalloonQueue
        {
            get { return balloonQueue; }
            set { balloonQueue = value; }
        }

        public BalloonForceController(List<BalloonObject> balloonQueue)
            : base(ControllerType.AbstractForceController)
        {
            // The caller's list object itself is kept, so balloons added to or removed from it
            // later are seen by the next Update.
            this.balloonQueue = balloonQueue;
        }

        public override void Update(float dt)
        {
            for (int i = 0; i < balloonQueue.Count; i++)
            {
                // Entries with no body, or with a disabled body, are skipped and left untouched.
                if (balloonQueue[i].Body != null)
                {
                    if (!balloonQueue[i].Body.Enabled) { continue; }

                    Vector2 tempForce = balloonQueue[i].Force;

                    tempForce = Vector2.Transform(tempForce, Matrix.CreateRotationZ(balloonQueue[i].Rotation));

                    balloonQueue[i].Body.ApplyForce(tempForce);

                    if (balloonQueue[i].PlayerJump)
                    {
                        // The impulse is (0, -0.25 * Upwards), so Upwards 2 gives (0, -0.5); it is
                        // reapplied on every Update while PlayerJump stays true.
                        balloonQueue[i].Body.ApplyLinearImpulse(new Vector2(0, balloonQueue[i].Upwards * -0.25f));
                    }
                    // Y is capped from above only, at 0.04. X is limited to a magnitude of 0.1
                    // with its sign kept, so -0.3 becomes -0.1.
                    if (balloonQueue[i].LinearVelocity.Y > 0.04f)
                    {
                        balloonQueue[i].LinearVelocity = new Vector2(balloonQueue[i].LinearVelocity.X, 0.04f);
                    }
                    if (Math.Abs(balloonQueue[i].LinearVelocity.X) > 0.1f)
                    {
                        balloonQueue[i].LinearVelocity = new Vector2(Math.Sign(balloonQueue[i].LinearVelocity.X) * 0.1f, balloonQueue[i].LinearVelocity.Y);
                    }
                }
            }
        }
    }
}
