using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Physics;
using Physics.Platform;

namespace Physics {

    /// <summary>
    /// The primary class for all graphics in the game.  Many junior-level
    /// programmers go wrong by trying to do graphics with a shared 
    /// SpriteBatch instance.  As you add more assets you will find this
    /// increasingly hard to manage.  One simple rule of thumb is that no
    /// object should have a reference to a SpriteBatch.  Instead, objects
    /// make calls to this class to perform basic drawing.  At the end of the
    /// gaming loop, we combine all of the textures used into a single batch.
    /// This minimizes shader switches, which is a well-known bottle neck on
    /// most GPUs.  
    /// </summary>
    public class GameCanvas {

        #region Static Data
        /// <summary>
        /// The standard window width in pixels.
        /// 
        /// Note that the actual width and height of the canvas can change.  This
        /// constant is a reference to the original, default dimensions.
        /// </summary>
        private const int GAME_WIDTH = 1200;
        /// <summary>
        /// The standard window height in pixels.  
        /// 
        /// Note that the actual width and height of the canvas can change.  This
        /// constant is a reference to the original, default dimensions.
        /// </summary>

        private const int GAME_HEIGHT = 720;
        /// <summary>
        /// The rescale factor for the Fireball.
        /// 
        /// Because this factor is not a power of two, it may introduce artifacts
        /// into the fireball when drawing.
        /// </summary>
        protected const int FIRE_SCALE = 4;
        /// <summary>
        /// The size of the background image
        /// </summary>
        public const float BACKGROUND_SIZE = 512.0f;

        /// <summary>
        /// The background depth value
        /// </summary>
        public const float BACKGROUND_DEPTH = 0.7f;
        #endregion

        #region Fields

        //graphics card handlers
        protected GraphicsDeviceManager graphics;
        /// <summary>
        /// Assigned only in Initialize, so the X and Y accessors skip window queries and moves
        /// until then.
        /// </summary>
        protected GameWindow window;
        protected Rectangle bounds;

        /** Reference to the XNA SpriteBatch drawing object to be used */
        protected SpriteBatch spriteBatch;
        /** Reference to the XNA BasicEffect drawing object to be used */
        protected BasicEffect effect;
        /** The current state of the drawing object */
        protected DrawState state;
        /** Font for displaying all text in this canvas */
        protected SpriteFont font;
        /** Whether or not this is a fullscreen canvas */
        protected bool fullscreen;
        /** Global drawing transform (for model space) */
        protected Matrix transform;
        /** World coordinate scale - default is identity */
        protected Vector2 worldScale;
        /*image rotation */
        protected float rotation;
        protected float airrotation;
        protected float bananarotation;
        /// <summary>
        /// Step added to the bullet rotation on every bullet draw call, so spin speed follows the
        /// number of draw calls rather than elapsed time.
        /// </summary>
        protected float angleOfChange = (float)Math.PI / 6.0f;
        protected float PI2 = (float)(Math.PI * 2.0);
        //backgrounds                
        protected Texture2D background;

        /// <summary>
        /// Loaded from the same asset as heart. It only has to differ from startbackground, because
        /// BeginBackgroundPass compares references to choose between the menu image and the
        /// parallax layers.
        /// </summary>
        protected Texture2D bg1;

        protected Texture2D startbackground;

        //JUNGLE BACKGROUND [0,1],[0.3, 1],[0.6,1],[0.8,1],[1,1]
        protected Texture2D jungle1;
        protected Texture2D jungle2;
        protected Texture2D jungle3;
        protected Texture2D jungle4;
        protected Texture2D jungle5;

        //CAVE BG
        protected Texture2D cave1;
        protected Texture2D cave2;
        protected Texture2D cave3;
        protected Texture2D cave4;
        protected Texture2D cave5;

        //MOUNTAIN BG
        protected Texture2D mount1;
        protected Texture2D mount2;
        protected Texture2D mount3;
        protected Texture2D mount4;
        protected Texture2D mount5;

        protected ContentManager cont;

        //display heart
        protected Texture2D heart;
        /// <summary>
        /// True if the canvas is fullscreen
        /// 
        /// Setting this value will adjust 
        /// </summary>
        public bool IsFullscreen {
            get { return fullscreen; }
            set {
                // Only change if necessary
                if (fullscreen != value) {
                    // graphics is null only after Dispose; in that case only the flag is recorded.
                    if (graphics != null) {
                        graphics.IsFullScreen = value;
                        graphics.ApplyChanges();
                    }
                    fullscreen = value;
                }
            }
        }

        /// <summary>
        /// Created in Initialize and null before it; every pass and DrawPolygons reads its view
        /// matrix.
        /// </summary>
        protected Camera _camera;

        // holds all layers for background layers
        private List<Layer> _layers;

        /// <summary>
        /// A second batch on the same device; the parallax layers are handed this one, not the
        /// batch that BeginBackgroundPass opens.
        /// </summary>
        private SpriteBatch _spriteBatch;

        /// <summary>
        /// Returns the camera object attached to SpriteBatch
        /// </summary>
        public Camera Camera {
            get { return _camera; }
        }

        /// <summary>
        /// Gets collection of all layers, currently set to public for
        /// read/write purposes.
        /// </summary>
        public List<Layer> Layer {
            get { return _layers; }
            set { _layers = value; }
        }

        /// <summary>
        /// Gets the SpriteBatch object to draw all objects to the screen
        /// </summary>
        public SpriteBatch SpriteBatch {
            get { return _spriteBatch; }
        }
        #endregion

        #region Accessors
        /**
      * Returns the bounds of this canvas
      * 
      * @return the bounds of this canvas
      */
        public Rectangle Bounds {
            // Needs Initialize to have run, because window is read whenever graphics is set, and
            // graphics is set from the constructor on.
            get {
                if (graphics != null) {
                    bounds.X = window.ClientBounds.X;
                    bounds.Y = window.ClientBounds.Y;
                    bounds.Width = graphics.PreferredBackBufferWidth;
                    bounds.Height = graphics.PreferredBackBufferHeight;
                }
                return bounds;
            }

            // The back buffer is resized before the window is moved. Both steps need Initialize to
            // have run.
            set {
                bounds = value;
                // Only activate if we are out of draw phase -- bad things happen otherwise
                if (graphics != null) {
                    graphics.PreferredBackBufferWidth = bounds.Width;
                    graphics.PreferredBackBufferHeight = bounds.Height;
                    graphics.ApplyChanges();

                    // Now move the window
                    window.Position = new Point(bounds.X, bounds.Y);
                }
            }
        }

        /** The X-Coordinate of the upper left pixel on the screen
         * 
         * @return the X-Coordinate of the upper left pixel on the screen
         */
        public int X {
            get {
                // Refreshed only outside a pass, so the value stays fixed while drawing is in
                // progress.
                if (window != null && state == DrawState.Inactive) {
                    bounds.X = window.ClientBounds.X;
                }
                return bounds.X;
            }

            set {
                bounds.X = value;

                // Now move window accordingly
                if (window != null) {
                    window.Position = new Point(bounds.X, bounds.Y);
                }
            }
        }

        /** The Y-Coordinate of the upper left pixel on the screen
         * 
         * @return the Y-Coordinate of the upper left pixel on the screen
         */
        public int Y {
            get {
                if (window != null && state == DrawState.Inactive) {
                    bounds.Y = window.ClientBounds.Y;
                }
                return bounds.Y;
            }

            set {
                bounds.Y = value;

                // Now move window accordingly
                if (window != null) {
                    window.Position = new Point(bounds.X, bounds.Y);
                }
            }
        }

        /** The width of the canvas display 
         * 
         * @return the width of the canvas display */
        public int Width {
            get {
                if (graphics != null && state == DrawState.Inactive) {
                    bounds.Width = graphics.PreferredBackBufferWidth;
                }
                return bounds.Width;
            }

            set {
                bounds.Width = value;
                // During a pass the new width is kept only in bounds. The getter overwrites it
                // from the back buffer on the next read outside a pass.
                if (graphics != null && state == DrawState.Inactive) {
                    graphics.PreferredBackBufferWidth = value;
                    graphics.ApplyChanges();
                }
            }
        }

        /** The height of the canvas display 
         * 
         * @return the height of the canvas display */
        public int Height {
            get {
                if (graphics != null) {
                    bounds.Height = graphics.PreferredBackBufferHeight;
                }
                return bounds.Height;
            }

            set {
                bounds.Height = value;
                // Only activate if we are out of draw phase -- bad things happen otherwise
                if (graphics != null) {
                    graphics.PreferredBackBufferHeight = value;
                    graphics.ApplyChanges();
                }
            }
        }

        /** Returns the scaling factor for world coordinates
         * 
         * @return the scaling factor for world coordinates */
        public Vector2 Scale {
            get { return worldScale; }
            // The transform is rebuilt on every scale change; the sprite and polygon passes
            // multiply world coordinates by it. Scale (2,2) draws a unit vector 2 pixels long.
            set {
                worldScale = value;
                transform = Matrix.CreateScale(worldScale.X, worldScale.Y, 1.0f);
            }
        }

        /** Returns the scaling factor for x-axis world coordinates
         * 
         * @return the scaling factor for x-axis world coordinates */

        public float SX {
            get { return worldScale.X; }
            set {
                worldScale.X = value;
                transform = Matrix.CreateScale(worldScale.X, worldScale.Y, 1.0f);
            }
        }

        /** Returns the scaling factor for y-axis world coordinates
         * 
         * @return the scaling factor for y-axis world coordinates */
        public float SY {
            get { return worldScale.Y; }
            set {
                worldScale.Y = value;
                transform = Matrix.CreateScale(worldScale.X, worldScale.Y, 1.0f);
            }
        }

        /** Returns the font for displaying all text in this canvas
         * 
         * @return the font for displaying all text in this canvas */
        public SpriteFont Font {
            get { return font; }
            set { font = value; }
        }


        #endregion

        #region Initializers

        /**
        * Creates a new GameCanvas determined by the settings configuration.
        * 
        * By default, the canvas is not currently in fullscreen mode.  Also by default, the x and y-scales
        * are both one, and the origin is in the upper left corner.  Drawing calls will be made in screen coordinates
        * rather than world coordinates.
        * 
        * @param game Reference to the Microsoft.Xna.Framework.Game object
        */
        public GameCanvas(Game game) {
            fullscreen = false;
            // The device manager has to be created while the Game is being constructed, so the
            // canvas must be built in the Game constructor.
            graphics = new GraphicsDeviceManager(game);
            graphics.IsFullScreen = false;
            bounds.Width = GAME_WIDTH;
            bounds.Height = GAME_HEIGHT;
            // Set through the property so transform is built as well; a zero scale would collapse
            // all world drawing.
            Scale = Vector2.One;
        }

        /**
         * Initializes the microgame canvas and binds it to the configuration.
         * 
         * The microgame canvas is given a preferred size (by setting the graphics manager).  However,
         * this may be overruled.  Depending on the hardware, this function may adjust the bounds on the
         * GameCanvas to a more preferred size.  
         * 
         * Note that, in particular, this means that it is unwise to centralize drawing logic using
         * the canvas width and height.  An x-coordinate of x=bounds.right is better handled by the
         * x=Width coordinate.
         * 
         * @param game	The Game object that this canvas is attached to.
         */
        public void Initialize(Game game) {
            // Needs a live GraphicsDevice, so this is called from Game.Initialize or later.
            window = game.Window;
            // In fullscreen the device keeps its own resolution instead of the default 1200x720.
            if (!fullscreen) {
                graphics.PreferredBackBufferWidth = bounds.Width;
                graphics.PreferredBackBufferHeight = bounds.Height;
                graphics.ApplyChanges();
            }

            spriteBatch = new SpriteBatch(game.GraphicsDevice);
            _spriteBatch = new SpriteBatch(game.GraphicsDevice);

            effect = new BasicEffect(game.GraphicsDevice);
            effect.View = Matrix.Identity;
            // Maps pixels with y pointing down: (0,0) is top-left and (Width,Height) is
            // bottom-right. It uses the size at this call and is not updated on later resizes.
            effect.Projection = Matrix.CreateOrthographicOffCenter(0.0f, bounds.Width, bounds.Height, 0.0f, 0.0f, 1.0f);
            effect.TextureEnabled = true;
            effect.LightingEnabled = false;
            state = DrawState.Inactive;

            Viewport view = game.GraphicsDevice.Viewport;
            // Camera limits are fixed to the canvas size at initialization.
            _camera = new Camera(view) {
                Limits = new Rectangle(0, 0, Width, Height)
            };

            // X parallax runs from 0 (fixed to the screen) to 0.99 (almost moving with the
            // camera). switchBackground indexes slots 0 to 4, so exactly five layers must remain.
            _layers = new List<Layer> {
                new Layer(_camera) { Parallax = new Vector2(0f,1f) },
                new Layer(_camera) { Parallax = new Vector2(0.3f,1f) },
                new Layer(_camera) { Parallax = new Vector2(0.6f,1f) },
                new Layer(_camera) { Parallax = new Vector2(0.8f,1f) },
                new Layer(_camera) { Parallax = new Vector2(0.99f,1f) }
            };
        }

        /*loading all the background content. useful for when you need to restart the game
         * and can't use initalize but needs content*/
        public void LoadContent(ContentManager content) {
            //load font
            font = content.Load<SpriteFont>("Shared\\Moire-Bold");

            //start background
            startbackground = content.Load<Texture2D>("Backgrounds\\Menu1");
            bg1 = content.Load<Texture2D>("Platform\\heart");
            heart = content.Load<Texture2D>("Platform\\heart");
            // Starting on the menu image means the first background pass draws it, not the empty
            // layers.
            background = startbackground;

            //jungle
            jungle1 = content.Load<Texture2D>("Backgrounds\\Background1");
            // Asset numbers do not follow depth; the layer slot each texture is assigned to
            // decides how far back it sits.
            jungle2 = content.Load<Texture2D>("Backgrounds\\Background3");
            jungle3 = content.Load<Texture2D>("Backgrounds\\Background2");
            jungle4 = content.Load<Texture2D>("Backgrounds\\Background5");
            jungle5 = content.Load<Texture2D>("Backgrounds\\Background4");

            //cave
            cave1 = content.Load<Texture2D>("Backgrounds\\Background8");
            cave2 = content.Load<Texture2D>("Backgrounds\\Background7");
            cave3 = content.Load<Texture2D>("Backgrounds\\Background6");
            cave4 = content.Load<Texture2D>("Backgrounds\\Background9");
            cave5 = content.Load<Texture2D>("Backgrounds\\Background10");

            //mountain
            mount1 = content.Load<Texture2D>("Backgrounds\\Background13");
            mount2 = content.Load<Texture2D>("Backgrounds\\Background11");
            mount3 = content.Load<Texture2D>("Backgrounds\\Background12");
            mount4 = content.Load<Texture2D>("Backgrounds\\Background15");
            mount5 = content.Load<Texture2D>("Backgrounds\\Background14");
        }

        //changing background based on a number value. very simple way of indexing
        //and changing background accordingly.
        public void switchBackground(int i) {
            // Cases 1 to 3 need Initialize (for the layers) and LoadContent (for the textures).
            // Case 0 leaves the layers as they are, since the pass ignores them on the menu. Any
            // other value changes nothing.
            switch (i) {
                //start background
                case 0:
                    background = startbackground;
                    break;
                //jungle background
                case 1:
                    background = bg1;
                    // Clearing first keeps exactly one sprite per layer, so switching themes
                    // repeatedly does not stack textures.
                    _layers[0].Sprites.Clear();
                    _layers[1].Sprites.Clear();
                    _layers[2].Sprites.Clear();
                    _layers[3].Sprites.Clear();
                    _layers[4].Sprites.Clear();
                    _layers[0].Sprites.Add(new Sprite() { Texture = jungle1 });
                    _layers[1].Sprites.Add(new Sprite() { Texture = jungle2 });
                    _layers[2].Sprites.Add(new Sprite() { Texture = jungle3 });
                    _layers[3].Sprites.Add(new Sprite() { Texture = jungle4 });
                    _layers[4].Sprites.Add(new Sprite() { Texture = jungle5 });
                    break;
                //cave background
                case 2:
                    background = bg1;
                    _layers[0].Sprites.Clear();
                    _layers[1].Sprites.Clear();
                    _layers[2].Sprites.Clear();
                    _layers[3].Sprites.Clear();
                    _layers[4].Sprites.Clear();
                    _layers[0].Sprites.Add(new Sprite() { Texture = cave1 });
                    _layers[1].Sprites.Add(new Sprite() { Texture = cave2 });
                    _layers[2].Sprites.Add(new Sprite() { Texture = cave5 });
                    _layers[3].Sprites.Add(new Sprite() { Texture = cave4 });
                    _layers[4].Sprites.Add(new Sprite() { Texture = cave3 });
                    break;
                //mountain background is the last level
                case 3://mount
                    background = bg1;
                    _layers[0].Sprites.Clear();
                    _layers[1].Sprites.Clear();
                    _layers[2].Sprites.Clear();
                    _layers[3].Sprites.Clear();
                    _layers[4].Sprites.Clear();
                    _layers[0].Sprites.Add(new Sprite() { Texture = mount1 });
                    _layers[1].Sprites.Add(new Sprite() { Texture = mount2 });
                    _layers[2].Sprites.Add(new Sprite() { Texture = mount3 });
                    _layers[3].Sprites.Add(new Sprite() { Texture = mount4 });
                    _layers[4].Sprites.Add(new Sprite() { Texture = mount5 });
                    break;
                default:
                    break;
            }

        }
        /**
         * Eliminate any resources that should be garbage collected manually.
         */
        public void Dispose() {
            // No triple buffering in 2D.
            graphics = null;
            window = null;
            // After this call, Reset and DrawPolygons can no longer reach the device.
            effect.Dispose();
            spriteBatch.Dispose();
            _spriteBatch.Dispose();
        }

        /**
         * Immediately clears the screen
         * 
         * This method is typically reserved for effect creation
         */
        public void Reset() {
            // Clears the device right away, outside any batch, and marks the canvas idle.
            graphics.GraphicsDevice.Clear(Color.CornflowerBlue);
            state = DrawState.Inactive;
        }
        #endregion

        #region Drawing Methods
        /**
        * Draws a texture stretched over the given rectangle in a batch of its own
        */
        public void drawRect(Texture2D tex, Rectangle rect, Microsoft.Xna.Framework.Color col) {
            // Opens and closes its own batch on spriteBatch. XNA throws if Begin is called while
            // that batch is already open, so this must run outside every pass.
            this.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            this.spriteBatch.Draw(tex, rect, col);
            this.spriteBatch.End();
        }

        //Background pass: draws the menu image on the start screen,
        //otherwise the parallax layers
        public void BeginBackgroundPass() {
            state = DrawState.BackgroundPass;
            // Only the camera view is applied here, not the world-scale transform, so backgrounds
            // are in pixels.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, _camera.GetViewMatrix(Vector2.One));
            if (background == startbackground) {
                // The menu image is stretched over the whole canvas, but it is still offset by the
                // camera view.
                spriteBatch.Draw(background, new Rectangle(0, 0, Width, Height), Microsoft.Xna.Framework.Color.White);
            } else {
                foreach (Layer layer in this.Layer) {
                    layer.Draw(this.SpriteBatch);
                }
            }
        }

        /**
        * Signal that we are done drawing the background pass
        */
        public void EndBackgroundPass() {
            state = DrawState.Inactive;
            spriteBatch.End();
        }

        /**
        * Start a sequence of sprite drawing commands in world coordinates
        * 
        * @param blend     The blend state for this pass
        */
        public void BeginSpritePass(BlendState blend) {
            state = DrawState.SpritePass;
            // World scale is applied first and the camera view second, so positions are world
            // units converted to pixels, then shifted by the camera.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, blend, null, null, null, null, transform * _camera.GetViewMatrix(Vector2.One));
        }

        /**
         * Inserts a drawn object into the current active scene.
         * 
         * @param image     The Texture to draw
         * @param tint      The color tint
         * @param position  The position of the image center
         */
        public void DrawSprite(Texture2D image,
                Microsoft.Xna.Framework.Color tint, Vector2 position) {
            // Centers the image with integer halves; a texture 33 pixels wide shifts left by 16.
            position.X -= image.Width / 2;
            position.Y -= image.Height / 2;
            spriteBatch.Draw(image, position, tint);
        }

        /**
        * Inserts a drawn object into the current active scene.
        * 
        * @param image     The Texture to draw
        * @param tint      The color tint
        * @param position  The position to draw to
        * @param scale     The scaling vector
        * @param angle     The drawing angle given in radians
        * @param age       The age of the object, used to fade bullets
        */
        public void DrawSprite(Texture2D image,
                Microsoft.Xna.Framework.Color tint, Vector2 position, Vector2 scale, float angle, int age) {
            Vector2 origin = new Vector2(image.Width / 2, image.Height / 2);
            //static rotation for bullet
            if (image == PlatformWorldController.bulletTexture) {
                rotation += angleOfChange;
                rotation += MathHelper.Clamp(rotation, 0, PI2);
                angle = rotation;
                tint = Color.Orange;
                // Fades 25.5 alpha per age step: age 0 gives 255, age 4 gives 153, and age 10 or
                // more is fully transparent.
                tint.A = (byte)MathHelper.Clamp(255 - (age * 25.5f), 0, 255);//fade away
                scale = scale * FIRE_SCALE;//rescale

            } else if (image == PlatformWorldController.airBubbleTexture || image == PlatformWorldController.bananaTexture) {
                if (image == PlatformWorldController.bananaTexture) {
                    bananarotation -= angleOfChange * 5 / 20;
                    bananarotation -= MathHelper.Clamp(bananarotation, 0, PI2);
                    angle = bananarotation;
                } else {
                    airrotation += angleOfChange / 20;
                    airrotation += MathHelper.Clamp(airrotation, 0, PI2);
                    angle = airrotation;
                }
            }
            // Depth is always 0 here, so FrontToBack sorting cannot separate these sprites by
            // depth.
            spriteBatch.Draw(image, position, null, tint, angle, origin, scale, SpriteEffects.None, 0);
        }
        /**
         * Inserts a drawn object into the current active scene.
         * 
         * @param image     The Texture to draw
         * @param tint      The color tint
         * @param position  The position to draw to
         * @param scale     The scaling vector
         * @param angle     The drawing angle given in radians
         * @param effects   How the image is reflected about its origin.
         */
        public void DrawSprite(Texture2D image,
                Microsoft.Xna.Framework.Color tint, Vector2 position, Vector2 scale, float angle,
                SpriteEffects effects) {
            Vector2 origin = new Vector2(image.Width / 2, image.Height / 2);
            spriteBatch.Draw(image, position, null, tint, angle, origin, scale, effects, 0);
        }

        /**
          * Draws the tinted image on the specified position 
          *
          * @param image     The Texture to draw
          * @param tint      The color tint
          * @param position  The position to draw to
          * @param scale     The scaling vector
          * @param angle     The drawing angle given in radians
          * @param frame     The index of the image frame to use
          * @param framesize The number of frames across the images
          */
        public void DrawSprite(Texture2D image,
                Microsoft.Xna.Framework.Color tint, Vector2 position, Vector2 scale, float angle,
                int frame, int framesize) {
            // framesize must be positive. Example: a 256-pixel strip with 4 frames gives 64-pixel
            // frames, and frame 2 starts at x=128.
            int framewidth = image.Width / framesize;
            int frameheight = image.Height;

            Rectangle partition = new Rectangle(frame * framewidth, 0, framewidth, frameheight);
            Vector2 origin = new Vector2(framewidth / 2, frameheight / 2);
            spriteBatch.Draw(image, position, partition, tint, angle, origin, scale, SpriteEffects.None, 0);
        }

        /**
          * Draws the tinted image on the specified position 
          *
          * @param image     The Texture to draw
          * @param tint      The color tint
          * @param position  The position to draw to
          * @param scale     The scaling vector
          * @param angle     The drawing angle given in radians
          * @param effects   How the image is reflected about its origin.
          * @param frame     The index of the image frame to use
          * @param framesize The number of frames across the images
          * @param frameheight The number of rows in the image
          */
        public void DrawSprite(Texture2D image,
                Microsoft.Xna.Framework.Color tint, Vector2 position, Vector2 scale, float angle,
                SpriteEffects effects, int frame, int framesize, int frameheight) {
            int framewidth = image.Width / framesize;
            int frameht = image.Height;

            // Adjust for multiple rows
            if (frameheight > 0) {
                frameht = image.Height / frameheight;
            }
            // Frames count left to right and then down. With framesize 4, frame 6 is row 1, column
            // 2.
            int row = frame / framesize;
            int col = frame % framesize;
            Rectangle partition = new Rectangle(col * framewidth, row * frameht, framewidth, frameht);
            Vector2 origin = new Vector2(framewidth / 2, frameht / 2);
            spriteBatch.Draw(image, position, partition, tint, angle, origin, scale, effects, 0);
        }

        /**
        * Draws image covering the full background
        *
        * This specialized drawing method is used the first two images just above
        * the background.
        *
        * @param image     The Texture to draw
        * @param tint      The color tint
        */
        public void DrawOverlay(Texture2D image, Microsoft.Xna.Framework.Color tint, bool fill) {
            // Halved screen size divided by world scale, because the sprite transform multiplies
            // it back. Example: 1200x720 at scale 2 gives (300,180), which lands at (600,360).
            Vector2 origin = new Vector2(Width, Height) / (2 * Scale);
            Vector2 center = new Vector2(image.Width / 2, image.Height / 2);
            Vector2 scaling = new Vector2(1.0f / SX, 1.0f / SY);

            if (fill) {
                // Stretches to the canvas after the world scale is undone. Example: a 512-pixel
                // image on a 1200-wide canvas at scale 1 gets X scale 2.34.
                scaling.X = Width / (image.Width * SX);
                scaling.Y = Height / (image.Height * SY);
            }

            spriteBatch.Draw(image, origin, null, tint, 0.0f, center, scaling, SpriteEffects.None, 0);
        }

        /**
         * Draws image covering a portion (pos) of the canvas
         *
         * This specialized drawing method is used for rendering the projector on the
         * background.  It ignores the camera transform completely.
         *
         * @param image     The Texture to draw
         * @param tint      The color tint
         * @param pos       The position to draw to
         */
        public void DrawOverlay(Texture2D image, Microsoft.Xna.Framework.Color tint,
                Vector2 pos) {
            // pos is given in screen pixels and is divided here so the sprite transform maps it
            // back to the same pixels.
            pos /= Scale;
            Vector2 center = new Vector2(image.Width / 2, image.Height / 2);
            Vector2 scaling = new Vector2(1.0f / SX, 1.0f / SY);
            spriteBatch.Draw(image, pos, null, tint, 0.0f, center, scaling,
                    SpriteEffects.None, 0);
        }

        /**
         * Draws image covering a portion (pos) of the canvas
         *
         * This specialized drawing method is used for rendering the projector on the
         * background.  It ignores the camera transform completely.
         *
         * @param image  The Texture to draw
         * @param tint   The color tint
         * @param pos    The position to draw to
         * @param scale  The scaling vector for the image
         */
        public void DrawOverlay(Texture2D image, Microsoft.Xna.Framework.Color tint,
                Vector2 pos, Vector2 scale) {
            pos /= Scale;
            Vector2 center = new Vector2(image.Width / 2, image.Height / 2);
            // The caller's scale is divided by world scale so the final on-screen size equals
            // scale times the image size.
            scale = new Vector2(scale.X / SX, scale.Y / SY);
            spriteBatch.Draw(image, pos, null, tint, 0.0f, center, scale,
                    SpriteEffects.None, 0);
        }


        /**
          * Draws text on the screen.  
          *
          * @param text  The string to draw
          * @param tint  The color to draw the text
          * @param position The position of the text (in screen coordinates)
          */
        public void DrawText(string text, Microsoft.Xna.Framework.Color tint, Vector2 position) {
            // Position is divided by Scale, as in the overlays, so the pass transform puts it back
            // on the given screen pixel.
            spriteBatch.DrawString(font, text, position / Scale, tint);
        }

        /**
          * Draws text on the screen.  
          *
          * This version of the method allows you specify a different font from the
          * standard.
          *
          * @param text  The string to draw
          * @param tint  The color to draw the text
          * @param position The position of the text (in screen coordinates)
          * @param font  The font to use
          */
        public void DrawText(string text, Microsoft.Xna.Framework.Color tint, Vector2 position, SpriteFont font) {
            spriteBatch.DrawString(font, text, position / Scale, tint);
        }

        /**
         * Signal that we have finished all drawing for this animation frame.
         * 
         * This is the method that finally resolves all of the pending drawing 
         * requests.  Until this method is called, no guarantees are made about
         * the resulting scene graph (e.g. what the contents of the screen will
         * look like).
         * 
         * This method should only be called once per frame.
         */
        public void EndSpritePass() {
            state = DrawState.Inactive;
            spriteBatch.End();
        }

        /**
        * Start a sequence of drawing commands for Polygons
        */
        public void BeginPolygonPass() {
            // Only marks the state; DrawPolygons renders immediately instead of queueing.
            state = DrawState.PolygonPass;
        }

        /**
         * Submits a texture polygon to the drawing queue
         * 
         * @param vertices	The polygon vertex array
         * @param texture	The Texture object
         */
        public void DrawPolygons(VertexPositionTexture[] vertices,
                Texture2D texture) {
            DrawPolygons(vertices, texture, Vector2.Zero,
                    0.0f, 1.0f, BlendState.AlphaBlend);
        }

        /**
        * Submits a texture polygon to the drawing queue
        * 
        * @param vertices	The polygon vertex array
        * @param texture	The Texture object
        * @param position	The polygon position
        * @param angle		The polygon rotation in radians
        * @param scale		The polygon scale
        */
        public void DrawPolygons(VertexPositionTexture[] vertices,
                Texture2D texture, Vector2 position, float angle, float scale) {
            DrawPolygons(vertices, texture, position, angle, scale, BlendState.AlphaBlend);
        }

        /**
        * Submits a texture polygon to the drawing queue
        * 
        * @param vertices	The polygon vertex array
        * @param texture	The Texture object
        * @param position	The polygon position
        * @param angle		The polygon rotation in radians
        * @param scale		The polygon scale
        * @param blendMode	The blend state to draw with
        */
        public void DrawPolygons(VertexPositionTexture[] vertices,
                Texture2D texture, Vector2 position, float angle, float scale,
                BlendState blendMode) {
            // Rotate, then scale, then translate in world units; after that come the world-scale
            // transform and the camera view, the same order as the sprite pass.
            effect.World = Matrix.CreateRotationZ(angle)
                    * Matrix.CreateScale(scale)
                    * Matrix.CreateTranslation(new Vector3(position, 0))
                    * transform * _camera.GetViewMatrix(Vector2.One);
            effect.Texture = texture;

            GraphicsDevice device = graphics.GraphicsDevice;
            device.BlendState = blendMode;
            // Wrap lets texture coordinates outside 0 to 1 tile the texture across large polygons.
            // A new sampler is built on every call.
            device.SamplerStates[0] = new SamplerState {
                AddressU = TextureAddressMode.Wrap,
                AddressV = TextureAddressMode.Wrap
            };

            foreach (EffectPass p in effect.CurrentTechnique.Passes) {
                p.Apply();
                // Draws length/3 triangles; any 1 or 2 vertices left over are ignored.
                device.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0,
                        vertices.Length / 3);
            }
        }

        /**
         * Signal that we have finished all drawing for this animation frame.
         * 
         * This is the method that finally resolves all of the pending drawing 
         * requests.  Until this method is called, no guarantees are made about
         * the resulting scene graph (e.g. what the contents of the screen will
         * look like).
         * 
         * This method should only be called once per frame.
         */
        public void EndPolygonPass() {
            state = DrawState.Inactive;
        }
        #endregion
    }
}
