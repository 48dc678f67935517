/*
 * Shows a static box-shaped decoration whose look and lifetime depend on its DecType, sizing the
 * sprite by dividing the requested dimensions by the texture size. Draw also serves as the
 * per-frame update: each call advances timers, so jump dust fades out, burning plays a strip and
 * then flags removal, eyes blink back and forth, death sprites fade step by step, and signs draw
 * at half opacity. UpdateDeath and FadeCount let a caller move the death effect and see how far
 * its fade has run.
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
    public class DecorationObject : BoxObject
    {
        /// <summary>
        /// Frame length in Draw calls; Burning lowers it by one on each frame advance, while Eyes
        /// and Death wait FRAME_CHANGE/3 and FRAME_CHANGE/2 calls.
        /// </summary>
        protected float FRAME_CHANGE = 8f;
        protected Vector2 dimension;
        protected Vector2 scale;
        protected Texture2D texture;
        protected DecType decType;
        protected float fadeTime;
        /// <summary>
        /// Starting fadeTime; JumpDust uses it as its lifetime in Draw calls and as the divisor for
        /// its opacity.
        /// </summary>
        const float TIMER_RESET = 40f;
        protected Vector2 offset = new Vector2(0f, -0.05f);
        /// <summary>
        /// Current Death tint; each fade step moves it 10% further toward transparent.
        /// </summary>
        protected Color disappear = Color.White;
        private static Random random = new Random();
        int frame;
        protected float frameTimer;
        protected bool horizontal;
        Vector2 s;
        protected int sign;
        /// <summary>
        /// Count of Death fade steps so far, read through FadeCount.
        /// </summary>
        protected int numFade;
        protected MiniDecoration miniMe;

        #region Properties
        /// <summary>
        /// Returns or sets the dimensions of the platform.
        /// </summary>
        public Vector2 Dimension
        {
            get { return dimension; }
            // Keeps scale in step with the size so the sprite covers the given dimensions; e.g.
            // width 2 on a 64-pixel-wide texture gives scale.X = 0.03125.
            set
            {
                isDirty = true;
                dimension = value;
                this.scale.X = dimension.X / texture.Width;
                this.scale.Y = dimension.Y / texture.Height;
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
                this.scale.X = dimension.X / texture.Width;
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
                this.scale.Y = dimension.Y / texture.Height;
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

        public Vector2 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public MiniDecoration MiniMe
        {
            get { return miniMe; }
            set { miniMe = value; }
        }

        public bool Horizontal
        {
            get { return horizontal; }
            set { horizontal = value; }
        }

        public int FadeCount
        {
            get { return numFade; }
        }
        #endregion

        #region Initializers
        /// <summary>
        /// Creates a new platform with the given center and dimensions.
        /// </summary>
        /// <param name="center">Initial center position</param>
        /// <param name="width">The object width in physics coordinates</param>
        /// <param name="height">The object width in physics coordinates</param>
        public DecorationObject(Texture2D texture, Vector2 center, float width, float height, DecType dectype) : base(texture, center, new Vector2(width, height))
		{
            this.position = center;
            this.texture = texture;
            this.dimension = new Vector2(width, height);
            scale.X = dimension.X / texture.Width;
            scale.Y = dimension.Y / texture.Height;
            this.decType = dectype;

            this.BodyType = BodyType.Static;
            this.Density = 0.1f;
            this.Friction = 0.1f;
            this.Restitution = 0.1f;
            if (dectype == DecType.JumpDust)
                this.fadeTime = TIMER_RESET;
            else if (dectype == DecType.Burning)
            {
                this.fadeTime = TIMER_RESET;
                this.scale.X *= 5;
            }
            else if (dectype == DecType.Eyes)
            {
                // Eyes start on the first frame moving forward, with no pause before the first
                // blink.
                this.frame = 0;
                this.sign = 1;
            }
		}

        public void UpdateDeath()
        {
            // Each call shifts the object by offset; ten calls move it 0.5 in negative Y.
            this.Position += offset;
        }
        #endregion

        /// <summary>
        /// Timers and removal flags change only here, so every effect runs at the rate Draw is
        /// called.
        /// </summary>
        public override void Draw(GameCanvas canvas)
        {
            if (this.decType == DecType.JumpDust)
            {
                if (fadeTime > 0f)
                {
                    // Opacity follows the remaining time: at fadeTime 20 of 40 the tint is halfway
                    // between transparent and white.
                    Color c = Color.Lerp(Color.Transparent, Color.White, fadeTime / TIMER_RESET);
                    // Each call widens the dust by 0.00006 and flattens it by 0.00004 in scale.
                    this.scale = new Vector2(scale.X + 0.00006f, scale.Y - 0.00004f);
                    canvas.DrawSprite(texture, c, this.Position, this.scale, 0f, 0);
                    fadeTime--;
                }
                else this.Remove = true;
            }
            else if (this.decType == DecType.Burning)
            {
                // frameTimer must reach FRAME_CHANGE before a frame advance, and FRAME_CHANGE then
                // drops by one, so the first frame lasts 9 calls, the next 8, and so on; the test
                // lets frame 5 advance to 6.
                if (frameTimer >= FRAME_CHANGE && frame <= 5)
                {
                    frame++;
                    frameTimer = 0;
                    FRAME_CHANGE--;
                }
                else frameTimer++;
                float rot = 0;
                if (horizontal)
                {
                    rot = (float)(Math.PI / 2);
                }
                // Only frames 0 to 4 of the five-column strip are drawn; frame 5 is a blank
                // stretch until frame 6 sets Remove.
                if (this.frame < 5)
                    canvas.DrawSprite(texture, Color.White, this.Position, this.Scale, rot, SpriteEffects.None, this.frame, 5, 1);


                if (this.frame > 5)
                    this.Remove = true;
            }
            else if (this.decType == DecType.Eyes)
            {
                // With FRAME_CHANGE at 8 the threshold is about 2.67, so a step happens every
                // fourth call.
                if (frameTimer >= FRAME_CHANGE / 3)
                {
                    // Frame 5 is the turnaround: the next step goes to 4 and reverses direction,
                    // so the strip plays 0 up to 5 and back down.
                    if (frame == 5)
                    {
                        sign = -1;
                        frame = 4;
                    }
                    else
                    {
                        frame += sign;
                    }
                    frameTimer = 0;
                    // Back at frame 0 after the downward pass, direction flips forward and the
                    // timer is set to -90, holding the first frame for 94 calls before the next
                    // blink.
                    if (frame == 0 && sign < 0)
                    {
                        sign = 1;
                        frameTimer = -90;
                    }
                }
                else frameTimer++;
                
                canvas.DrawSprite(texture, Color.White, this.Position, this.scale, 0f, this.frame, 6);
            }
            else if (this.decType == DecType.Death)
            {
                // Every fifth call the tint moves another 10% toward transparent and numFade
                // counts the step.
                if (frameTimer >= FRAME_CHANGE / 2)
                {
                    disappear = Color.Lerp(disappear, Color.Transparent, 0.1f);
                    frameTimer = 0;
                    this.numFade++;
                }
                else frameTimer++;
                canvas.DrawSprite(texture, disappear, this.Position, this.scale, 0f, 0);
            }
            else if (this.decType == DecType.Sign1 || this.decType == DecType.Sign2 || this.decType == DecType.Sign3 || this.decType == DecType.Sign4
                || this.decType == DecType.Sign5 || this.decType == DecType.Sign12 || this.decType == DecType.Sign6  || this.decType == DecType.Sign7
                || this.decType == DecType.Sign8 || this.decType == DecType.Sign9 || this.decType == DecType.Sign10 || this.decType == DecType.Sign11)
            {
                // Sign types are drawn half-transparent by blending white halfway to transparent.
                Color c = Color.Lerp(Color.White, Color.Transparent, .5f);
                canvas.DrawSprite(texture, c, this.Position, this.scale, 0f, 0);
            }
            else canvas.DrawSprite(texture, Color.White, this.Position, this.scale, 0f, 0);
            
        }
    }
}
