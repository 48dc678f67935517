/*
 * Builds a spike from two static bodies: a triangle for the solid shape and a tiny SpikeHitbox
 * circle at its tip, both added to the bodies list so the base class handles them together without
 * joints. The orientation picks the triangle's vertices, where the tip sits, and the angle used to
 * rotate the single texture when drawing. After base activation the rotation of Body is fixed.
 */
using System;
using FarseerPhysics.Common.PolygonManipulation;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Joints;
using Physics;
using Physics.Objects;

namespace Physics.Platform
{
	public class SpikeObject : ComplexPhysicsObject
	{
        /// <summary>
        /// Radius of the tip hitbox, so it covers little more than the tip point itself.
        /// </summary>
        protected const float HITBOX_RADIUS = 0.0001f;
        /// <summary>
        /// Drawn height is the physics height times this factor; e.g. height 1 draws 1.4 tall while
        /// the triangle stays 1 tall.
        /// </summary>
        protected const float TEXTURE_FIX = 1.4f;

        protected Vector2 dimension;
        protected Vector2 scale;
        protected PhysicsObject spike;
        protected SpikeHitbox spikecol;
        protected SpikeState orientation;
        protected Texture2D texture;
        protected float angle;

        #region Properties
        /// <summary>
        /// Returns or sets the dimensions of the platform.
        /// </summary>
        public Vector2 Dimension
        {
            get { return dimension; }
            // These setters only recompute drawing scale and mark the object dirty; the triangle
            // and hitbox built in the constructor are not reshaped here.
            set
            {
                isDirty = true;
                dimension = value;
                scale.X = dimension.X / texture.Width;
                scale.Y = dimension.Y / texture.Height;
            }
        }

        /// <summary>
        /// Returns or sets the width of the platform.
        /// </summary>
        public float Width
        {
            get { return dimension.X; }
            set
            {
                isDirty = true;
                dimension.X = value;
                scale.X = dimension.X / texture.Width;
            }
        }

        /// <summary>
        /// Returns or sets the height of the platform.
        /// </summary>
        public float Height
        {
            get { return dimension.Y; }
            set
            {
                isDirty = true;
                dimension.Y = value;
                scale.Y = dimension.Y / texture.Height;
            }
        }

        /// <summary>
        /// returns or sets the texture.
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }
        /// <summary>
        /// returns or sets the texture angle.
        /// </summary>
        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }
        /// <summary>
        /// Returns the spike body.
        /// </summary>
        public PhysicsObject SpikeObj
        {
            get { return spike; }
        }
        public SpikeHitbox SpikeCol
        {
            get { return spikecol; }
        }
        public SpikeState Orientation
        {
            get { return orientation; }
        }

        #endregion

        #region Initializers

        public SpikeObject(Texture2D texture, Vector2 center, float width, float height, SpikeState spikedir)
            : base(center)
        {
            this.position = center;
            this.orientation = spikedir;
            this.texture = texture;
            // Down: the base edge lies at center.Y - height/2 and the tip at center.Y + height/2,
            // drawn at angle 0.
            if (spikedir == SpikeState.Down)
            {
                this.spike = new PolygonObject(texture, new Vector2[]
		        {
			        new Vector2(center.X - width/2f, center.Y-height/2f),
			        new Vector2(center.X, center.Y+height/2f),
			        new Vector2(center.X + width/2f, center.Y-height/2f)
		        }, this.scale);
                this.spikecol = new SpikeHitbox(texture, new Vector2(center.X, center.Y + height / 2f), HITBOX_RADIUS);
                base.rotation = 0f;
                this.angle = 0f;
            }
            else if (spikedir == SpikeState.Up)
            {
                this.spike = new PolygonObject(texture, new Vector2[]
                {
                    new Vector2(center.X - width/2f, center.Y + height/2f),
			        new Vector2(center.X + width/2f, center.Y + height/2f),
			        new Vector2(center.X, center.Y-height/2f)
		        }, this.scale);
                this.spikecol = new SpikeHitbox(texture, new Vector2(center.X, center.Y - height / 2f), HITBOX_RADIUS);
                base.rotation = (float)(Math.PI);
                this.angle = (float)(Math.PI);
            }
            else if (spikedir == SpikeState.Left)
            {
                // Left and Right swap the axes: height runs along X and width along Y, so the tip
                // sits height/2 from the center on the X axis.
                this.spike = new PolygonObject(texture, new Vector2[]
		        {
			        new Vector2(center.X + height/2f, center.Y - width/2f),
			        new Vector2(center.X - height/2f, center.Y),
			        new Vector2(center.X + height/2f, center.Y+width/2f)
		        }, this.scale);
                this.spikecol = new SpikeHitbox(texture, new Vector2(center.X - height / 2f, center.Y), HITBOX_RADIUS);
                base.rotation = (float)(Math.PI / 2);
                this.angle = (float)(Math.PI / 2);
            }
            else    //right
            {
                this.spike = new PolygonObject(texture, new Vector2[]
                {
			        new Vector2(center.X - height/2f, center.Y - width/2f),
			        new Vector2(center.X - height/2f, center.Y + width/2f),
			        new Vector2(center.X + height/2f, center.Y)
		        }, this.scale);
                this.spikecol = new SpikeHitbox(texture, new Vector2(center.X + height / 2f, center.Y), HITBOX_RADIUS);
                // The four angles are quarter turns (Down 0, Left π/2, Up π, Right 3π/2), applied
                // both to the base rotation and to the sprite angle.
                base.rotation = (float)(Math.PI * 3 / 2);
                this.angle = (float)(Math.PI * 3 / 2);
            }

            // Scale comes from width and the stretched height; e.g. width 0.5, height 1 and a
            // 64×64 texture give scale (0.0078125, 0.021875).
            this.dimension = new Vector2(width, height * TEXTURE_FIX);

            this.scale.X = dimension.X / texture.Width;
            this.scale.Y = dimension.Y / texture.Height;

            // Both bodies are static with the same density, friction and restitution, so
            // collisions do not push the spike.
            this.spike.BodyType = BodyType.Static;
            this.spike.Density = 0.1f;
            this.spike.Friction = 0.1f;
            this.spike.Restitution = 0.1f;

            this.spikecol.BodyType = BodyType.Static;
            this.spikecol.Density = 0.1f;
            this.spikecol.Friction = 0.1f;
            this.spikecol.Restitution = 0.1f;

            // Registering both lets the base class activate and manage them along with the object.
            bodies.Add(this.spike);
            bodies.Add(this.spikecol);
        }
        #endregion

        /// <summary>
        /// Create the joints in the the object.
        /// </summary>
        /// <param name="world">Farseer world</param>
        /// <returns>If the joints were successfully created</returns>
        protected override bool CreateJoints(World world)
        {
            // The two bodies stay separate, so success is reported without creating any joint.
            return true;
        }
        public override bool ActivatePhysics(World world)
        {
            // Rotation is locked on Body only after the base call has activated physics.
            bool result = base.ActivatePhysics(world);
            this.Body.FixedRotation = true;
            return result;
        }

        /// <summary>
		/// Draws the physics object.
		/// </summary>
		/// <param name="canvas">Drawing context</param>
		public override void Draw(GameCanvas canvas)
        {
            // Only the texture is drawn, at Position and the orientation angle; the hitbox draws
            // nothing.
            canvas.DrawSprite(this.texture, Color.White, Position, this.scale, this.angle, 0);
        }
	}
}
