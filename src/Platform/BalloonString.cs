/*
 * Builds a hanging chain of box bodies below a position, joins each neighbouring pair with several
 * joints once a physics world is supplied, and draws the chain as stretched sprites. The
 * constructor creates the boxes and adds them to the inherited bodies list. CreateJoints then
 * links neighbouring entries of that list. Draw reads Balloon and the world's Avatar, so Balloon
 * must be assigned before the first Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Physics.Objects;
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Joints;

namespace Physics.Platform
{
    public class BalloonString : ComplexPhysicsObject
    {
        protected Body start;
        protected Body finish;
        protected Vector2 dimension;
        protected float spacing;
        protected Texture2D texture;
        protected List<PhysicsObject> ign;
        protected BoxObject plank;
        protected List<BoxObject> planks;
        protected float linksize = 1.0f;
        private int nLinks;
        private int numRopes;
        private BalloonObject ball;

        private PlatformWorldController world;

        public bool isTaut {
            // Compares the straight-line distance between the first and last plank centres with
            // linksize times the number of gaps. With 4 planks and linksize 1, it is true once the
            // ends are more than 3 apart.
            get { return  Math.Sqrt(Math.Pow(Math.Abs((planks[0].Position.X - planks[planks.Count - 1].Position.X)),2) + Math.Pow(Math.Abs((planks[0].Position.Y - planks[planks.Count - 1].Position.Y)),2)) > (linksize * (planks.Count - 1)); }
        }

        public List<BoxObject> Planks
        {
            get { return planks; }
        }

        public BalloonObject Balloon
        {
            get { return ball; }
            set { ball = value; }
        }

        /// <summary>
        /// Create a balloon string.  Check the dimensions of the texture!
        /// </summary>
        /// <param name="texture">The texture to use</param>
        /// <param name="pos">The position of the center</param>
        /// <param name="linksize">The size of each link segment</param>
        /// <param name="numropes">The number of links to add</param>
        /// <param name="world">The world controller</param>
        public BalloonString(Texture2D texture, Vector2 pos, float linksize, int numropes, PlatformWorldController world)
            : this(texture, pos, linksize, new Vector2(linksize*texture.Width,texture.Height), numropes, null, world)
        {
            
        }

        /// <summary>
        /// ign may be null, in which case CreateJoints skips collision filtering. size.X sets
        /// nLinks and spacing, but numropes alone sets how many planks are built.
        /// </summary>
        public BalloonString(Texture2D texture, Vector2 pos, float linksize, Vector2 size, int numropes, List<PhysicsObject> ign, PlatformWorldController world)
            : base(pos)
        {
            this.ign = ign;
            this.texture = texture;
            this.world = world;
            
            dimension = size;
            numRopes = numropes;
            
            this.linksize = linksize;
           
            // Calculate the number of links needed
            nLinks = (int)(dimension.X / linksize);
            // If size.X is less than twice linksize, the string becomes one link spanning the full
            // width with no gaps. This also keeps the spacing division below from dividing by
            // zero.
            if (nLinks <= 1)
            {
                nLinks = 1;
                this.linksize = dimension.X;
                spacing = 0.0f;
            }
            else
            {
                // Leftover width is spread over the gaps. For example, width 3.5 and linksize 1
                // give nLinks 3 and spacing 0.5 / 2 = 0.25.
                spacing = dimension.X - nLinks * linksize;
                spacing /= (nLinks - 1); // Put a spacing between links
            }

            // Create the links going down
            planks = new List<BoxObject>();
            
            Vector2 linkpos = pos;
            // Starts six steps above pos, so after the first increment the top plank sits spacing
            // + 5 * linksize above pos. Each later plank is one step lower, since Y grows downward
            // here.
            linkpos.Y -= spacing + this.linksize*6;
           // boxsize uses the linksize parameter, while the step in the loop uses the field, which
           // differs from it when the single-link branch reset it.
           Vector2 boxsize = new Vector2(linksize, dimension.Y);

            // The loop bound is inclusive, so numropes + 1 planks are created.
            for (int ii = 0; ii <= numropes; ii++)
            {
                 linkpos.Y += spacing + this.linksize ; 
                plank = new BoxObject(texture, linkpos, boxsize);
                planks.Add(plank);
                plank.Density = 1.0f;
                this.bodies.Add(plank);
            }
        }

        /// <summary>
        /// Returns the rope at the far end
        /// </summary>
        public Body getLast()
        {
            // Returns the body of the most recently added entry in bodies.
            return bodies[bodies.Count-1].Body;
        }

        /// <summary>
        /// Returns the number of sticks on the rope
        /// </summary>
        public int getNumLinks()
        {
            return nLinks;
        }

        public int getNumRopes()
        {
            return numRopes;
        }

        
        /// <summary>
        /// Returns the dimensions of the rope
        /// </summary>
        public Vector2 getDimension()
        {
            return dimension;
        }

        /// <summary>
        /// Returns the objects to ignore collisions with
        /// </summary>
        public List<PhysicsObject> getIgn()
        {
            return ign;
        }

        /// <summary>
        /// Create the joints between the links of the string.
        /// </summary>
        /// <param name="world">The physics World</param>
        /// <returns>True if the objects were created properly</returns>
        protected override bool CreateJoints(World world)
        {
            // Create left and right end points
            start = BodyFactory.CreateCircle(world, 0.1f, 1, this);
            finish = BodyFactory.CreateCircle(world, 0.1f, 1, this);

            // The revolute joint anchors are half a link right of the first body's centre and half
            // a link left of the second body's centre, so neighbouring links pivot at their shared
            // edge.
            Vector2 leftEnd = new Vector2(linksize / 2, 0);
            Vector2 rightEnd = new Vector2(-linksize / 2, 0);

            // Create the links going down
            for (int x = 0; x < bodies.Count - 1; x++)
            {
                // ignore gravity
                bodies[x].Body.IgnoreGravity = true;

                // ignore collisions with the given objects
                if (ign != null)
                {
                    // The loop runs only to the second-to-last body, so the last plank keeps
                    // gravity and collides with the ignored objects.
                    for (int y=0; y<ign.Count; y++)
                    {
                        bodies[x].Body.IgnoreCollisionWith(ign[y].Body);
                    }
                }

                // Distance joint so the other end sticks around
                DistanceJoint d1 = new DistanceJoint(bodies[x].Body, bodies[x + 1].Body, Vector2.Zero, Vector2.Zero, false);
                d1.DampingRatio = 0.5f;
                // A frequency of zero makes this distance joint rigid rather than springy, so the
                // damping ratio has no softening effect.
                d1.Frequency = 0;
                // This joint is added straight to the world and not to joints, unlike the three
                // below.
                world.AddJoint(d1);

                // revolute joint
                var j1 = JointFactory.CreateRevoluteJoint(world, bodies[x].Body, bodies[x + 1].Body, leftEnd, rightEnd, false);
                joints.Add(j1);

                var j2 = JointFactory.CreateRopeJoint(world, bodies[x].Body, bodies[x + 1].Body, Vector2.Zero, Vector2.Zero, false);
                joints.Add(j2);

                var j3 = JointFactory.CreateDistanceJoint(world, bodies[x].Body, bodies[x + 1].Body);
                joints.Add(j3);
            }

            return true;
        }

        public override void Draw(GameCanvas canvas)
        {
            // The first sprite spans from the top plank to the balloon: it is centred on their
            // midpoint, and its width scales with their distance.
            Vector2 pos1 = ball.Position;
            Vector2 pos2 = planks[0].Position;
            Vector2 diff = Vector2.Subtract(pos1, pos2);

            diff *= .5f;
            Vector2 sumvect = new Vector2(pos2.X + diff.X, pos2.Y + diff.Y);
            float dist = Vector2.Distance(pos2, pos1);

            Vector2 size;

            if (!ball.Detached)
            {
              size = new Vector2((texture.Width / canvas.SX) * (dist / 1.25f), (texture.Height / canvas.SY));
            }
            else
            {
                // Once the balloon is detached, only a short stub is drawn 0.15 below the balloon
                // instead of a link to the plank.
                sumvect = new Vector2(pos1.X, pos1.Y+.15f);
                size = new Vector2((texture.Width / canvas.SX) * .1f, (texture.Height / canvas.SY));
            }

            // pi/2 - atan2(dx, dy) gives the direction of diff from the X axis. A balloon directly
            // right of the plank gives atan2(d, 0) = pi/2, so the angle is 0 and the sprite is
            // horizontal.
            float angle = (float)((Math.PI / 2.0f) - Math.Atan2(diff.X*2.0f, diff.Y*2.0f));

            canvas.DrawSprite(texture, Color.White, sumvect, size, angle, 0);

            foreach (BoxObject plank in planks)
            {
                // IndexOf searches the list on each iteration to recover the plank's position in
                // the chain.
                int planknum = planks.IndexOf(plank);
                pos1 = plank.Position;
                pos2 = pos1;

                // The last plank's segment reaches to the avatar unless the balloon is
                // collectable. In that case pos2 equals pos1, so the distance and sprite width are
                // zero.
                if (planks.IndexOf(plank) == planks.Count - 1 && !ball.Collectable)
                {
                    pos2.X = world.Avatar.Position.X;
                    pos2.Y = world.Avatar.Position.Y;
                } else if (planks.IndexOf(plank)==planks.Count-1 && ball.Collectable)
                {
                    pos2 = pos1;
                }
                else
                {
                    pos2 = planks[planknum + 1].Position;
                }
                diff = Vector2.Subtract(pos1, pos2);

                diff *= .5f;
                sumvect = new Vector2(pos2.X + diff.X, pos2.Y + diff.Y);
                dist = Vector2.Distance(pos2, pos1);
                // Each segment's width is proportional to its length divided by 1.63, and its
                // height is the texture height divided by canvas.SY.
                size = new Vector2((texture.Width / canvas.SX) * (dist / 1.63f), (texture.Height / canvas.SY));

                if (ball.Detached && planks.IndexOf(plank)==planks.Count-1)
                {
                    // A detached balloon also hides the last plank's segment by giving it zero
                    // size.
                    size = new Vector2(0, 0);
                }

                angle = (float)((Math.PI / 2.0f) - Math.Atan2(diff.X*2.0f, diff.Y*2.0f));

                canvas.DrawSprite(texture, Color.White, sumvect, size, angle, 0);
            }
        }
    }
}
