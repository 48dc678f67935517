using System;
using System.Linq;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Physics.Objects;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;

namespace Physics.Platform
{
    /// <summary>
    /// Base class for a general sprite object
    /// 
    /// In addition to managing its own physics through a physics body, a
    /// sprite also manages how it is rendered to a canvas.
    /// </summary>
    public class ThornObject : BoxObject
    {
        /// <summary>
        /// Dimensions of the sprite. Note: The physics body may be a different size
        /// </summary>
        protected Vector2 dimension;
        /// <summary>
        /// Setting any size recomputes scale from the texture, so a texture must already be
        /// assigned. Scale is the size divided by texture pixels; for example, a width of 2 on a
        /// 64-pixel texture gives 0.03125.
        /// </summary>
        public Vector2 Dimension
        {
            get { return dimension; }
            set
            {
                isDirty = true;
                dimension = value;
                scale.X = dimension.X / texture.Width;
                scale.Y = dimension.Y / texture.Height;
            }
        }

        /// <summary>
        /// Changes only the X side and its scale. The height and angle set at construction stay as
        /// they were.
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

        // scale
        protected Vector2 scale;

        /// <summary>
        /// Texture representation of the thorn.
        /// </summary>
        protected Texture2D texture;
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }


        // Health of the thorn
        protected int health;
        public int Health
        {
            get { return health; }
            set { health = value; }
        }

        /// <summary>
        /// Rotation in radians passed to DrawSprite. It is PI/2 for thorns built wider than tall,
        /// and 0 otherwise.
        /// </summary>
        protected float angle;
        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        protected bool burning;

        public bool IsBurning
        {
            get { return burning; }
            set { burning = value; }
        }

        /// <summary>
        /// Creates a new ThornObject
        /// 
        /// The scene graph is completely decoupled from the physics system. 
        /// The node does not have to be the same size as the physics object.
        /// The offset is the difference between the physics object and the
        /// scene graph node.
        /// </summary>
        /// <param name="texture"> The texture for the thorn</param>
        /// <param name="position">Thorn position</param> 
        /// <param name="width">Width of thorn</param>
        /// <param name="height">Height of thorn</param>
        public ThornObject(Texture2D texture, Vector2 position, float width, float height)
            : this(texture, position, width, height, 1)
        {
        }

        /// <summary>
        /// Creates a new ThornObject
        /// 
        /// The scene graph is completely decoupled from the physics system. 
        /// The node does not have to be the same size as the physics object.
        /// The offset is the difference between the physics object and the
        /// scene graph node.
        /// </summary>
        /// <param name="texture"> The texture for the thorn</param>
        /// <param name="position">Thorn position</param> 
        /// <param name="width">Width of thorn</param>
        /// <param name="height">Height of thorn</param>
        /// <param name="health">Thorn's initial health</param>
        public ThornObject(Texture2D texture, Vector2 position, float width, float height, int health)
            : base(texture, position, new Vector2(width, height))
        {
            // Assigned again here because the horizontal case below shifts it after base
            // construction.
            this.position = position;
            this.texture = texture;
            this.dimension = new Vector2(width, height);
            this.health = health;

            // Change thorn orientation if it is visually a horizontal thorn
            if (width > height)
            {
                // A wide thorn is drawn with the upright texture turned a quarter turn, so its
                // width and height are swapped. For example, 3 by 1 becomes a dimension of (1,
                // 2.5), since 0.5 is taken off the swapped length, and the position moves 0.25
                // along X. The physics box keeps the unswapped size passed to base.
                angle = (float)Math.PI / 2;
                float temp = dimension.X;
                dimension.X = dimension.Y;
                dimension.Y = temp - .5f;
                this.position += new Vector2(0.25f, 0f);
            }
            else
            {
                this.angle = 0f;
            }

            // Computed after any swap so the scale matches the drawn, possibly rotated, dimension.
            scale.X = dimension.X / texture.Width;
            scale.Y = dimension.Y / texture.Height;

            // Static bodies do not move under forces, so the density here has no effect on motion.
            BodyType = BodyType.Static;
            Density = 0.1f;
            Friction = 0.1f;
            Restitution = 0.1f;
            burning = false;
        }

        /// <summary>
        /// Create new body
        /// 
        /// The body is of the same dimension as the physics object.
        /// </summary>
        /// <param name="world"> Box2d world to store body</param>
        /// <returns> true if object allocation succeeded</returns>
        public override bool ActivatePhysics(World world)
        {
            bool change = base.ActivatePhysics(world);
            // Must run after base.ActivatePhysics, which creates Body. Locking the rotation keeps
            // the physics body aligned with the sprite, which is drawn with a fixed angle.
            Body.FixedRotation = true;
            return change;
        }

        /// <summary>
        /// Render the sprite to the canvas. 
        /// 
        /// Note the omission of alpha, shading, and other features. In
        /// the case of an animation node, the object standing still for
        /// example wants to draw from the stationary part of the sprite.
        /// This feature allows us to do just that.
        /// </summary>
        /// <param name="canvas">Drawing context</param>
        public override void Draw(GameCanvas canvas)
        {
            // Draws at the body position with the stored angle. Scale comes from dimension, not
            // from the physics box size.
            canvas.DrawSprite(texture, Color.White, Position, scale, angle, 0);
        }
    }
}
