/*
 * Turns keyboard, gamepad and mouse state into one-shot press signals. ReadInput copies each
 * current flag into its previous twin, then refreshes the current flags from player one's gamepad
 * if it is connected, or else from the keyboard, and from the mouse in either case. Each public
 * bool is true only when its flag is set now and was clear at the prior ReadInput. Callers should
 * therefore read the properties after exactly one ReadInput per frame, because a second call in
 * the same frame copies the flags again and the edge is lost.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Physics
{
    /// <summary>
    /// Class that abstracts the input.
    /// </summary>
    public class MainInputController
    {

        #region Fields
        /// <summary>
        /// Whether or not the player is exiting the game
        /// </summary>
        protected bool escPressed;
        protected bool escPrevious;

        protected bool backPressed;
        protected bool backPrevious;

        protected bool delPressed;
        protected bool delPrevious;

        protected bool terPressed;
        protected bool terPrevious;

        protected bool enemyPressed;
        protected bool enemyPrevious;

        protected bool regPressed;
        protected bool regPrevious;

        protected bool shiftPressed;
        protected bool shiftPrevious;

        protected bool zPressed;
        protected bool zPrevious;

        protected bool Pressed1;
        protected bool Previous1;

        protected bool Pressed2;
        protected bool Previous2;

        protected bool Pressed3;
        protected bool Previous3;

        protected bool loadPressed;
        protected bool loadPrevious;

        protected bool mouseDown;
        protected bool mousePrev;

        protected int mousePosX;
        protected int mousePosY;

        protected bool leftPressed;
        protected bool leftPrevious;

        protected bool rightPressed;
        protected bool rightPrevious;

        protected bool resetPressed;
        protected bool resetPrevious;

        protected bool nextPressed;
        protected bool nextPrevious;
        
        protected bool pausePressed;
        protected bool pausePrevious;
        
        protected bool exitPressed;
        protected bool exitPrevious;

        /// <summary>
        /// Edge test used by every bool property here: a key held across three reads gives true,
        /// false, false, and releasing it then pressing it again gives true once more.
        /// </summary>
        public bool Reset { get { return resetPressed && !resetPrevious; } }
        public bool Next { get { return nextPressed && !nextPrevious; } }
        public bool Pause { get { return pausePressed && !pausePrevious; } }
        public bool Exit { get { return exitPressed && !exitPrevious; } }

        public bool MouseDown { get { return mouseDown && !mousePrev; } }
        /// <summary>
        /// Unlike the bool properties this is not edge-triggered; it is simply the cursor position
        /// captured by the latest ReadInput, in the coordinates Mouse.GetState reports.
        /// </summary>
        public Point MousePos { get { return new Point(mousePosX, mousePosY); } }

        public bool Left { get { return leftPressed && !leftPrevious; } }
        public bool Right { get { return rightPressed && !rightPrevious; } }
        public bool Esc { get { return escPressed && !escPrevious; } }
        public bool Back { get { return backPressed && !backPrevious; } }
        public bool Del { get { return delPressed && !delPrevious; } }
        public bool Load { get { return loadPressed && !loadPrevious; } }

        public bool Shift { get { return shiftPressed && !shiftPrevious; } }

        public bool Terrain { get { return terPressed && !terPrevious; } }
        public bool EnTiles { get { return enemyPressed && !enemyPrevious; } }
        public bool Reg { get { return regPressed && !regPrevious; } }
        public bool Z { get { return zPressed && !zPrevious; } }

        public bool One { get { return Pressed1 && !Previous1; } }
        public bool Two { get { return Pressed2 && !Previous2; } }
        public bool Three { get { return Pressed3 && !Previous3; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new input controller
        /// </summary>
        public MainInputController() { }
        #endregion



        #region Methods
        /// <summary>
        /// Reads the input for configured for this instance.
        /// 
        /// This method stores the state on the assumption that it is immediately
        /// followed by reading the control properties.  Serially
        /// linking a read and set together ensures that we are always getting fresh input.
        /// </summary>
        public void ReadInput()
        {
            // Store the previous inputs.
            resetPrevious = resetPressed;
            // These copies must run before the reads below; copying afterwards would make each
            // previous flag equal its current one, so no edge property could ever return true.
            nextPrevious = nextPressed;
            exitPrevious = exitPressed;
            pausePrevious = pausePressed;
            leftPrevious = leftPressed;
            rightPrevious = rightPressed;
            mousePrev = mouseDown;
            escPrevious = escPressed;
            backPrevious = backPressed;
            delPrevious = delPressed;
            shiftPrevious = shiftPressed;
            terPrevious = terPressed;
            enemyPrevious = enemyPressed;
            regPrevious = regPressed;
            zPrevious = zPressed;
            loadPrevious = loadPressed;
            Previous1 = Pressed1;
            Previous2 = Pressed2;
            Previous3 = Pressed3;

            // Read and translate input latest input.
            if (GamePad.GetState(PlayerIndex.One).IsConnected)
            {
                // Only the Y and Back buttons are mapped in this branch, to reset and exit, and
                // the keyboard is not read.
                ReadGamepadInput();
            }
            else
            {
                ReadKeyboardInput();
            }

            // The mouse is read whether or not a gamepad is connected, so MouseDown and MousePos
            // work in both modes.
            ReadMouseInput();

        }

        /// <summary>
        /// Reads input from a gamepad.
        /// </summary>
        protected void ReadGamepadInput()
        {
            GamePadState gpc = GamePad.GetState(PlayerIndex.One);
            resetPressed = gpc.Buttons.Y == ButtonState.Pressed;
            exitPressed = gpc.Buttons.Back == ButtonState.Pressed;
        }

        /// <summary>
        /// Reads input form a keyboard.
        /// </summary>
        private void ReadKeyboardInput() {
            KeyboardState kc = Keyboard.GetState();
            resetPressed = kc.IsKeyDown(Keys.R);
            nextPressed = kc.IsKeyDown(Keys.N);
            pausePressed = kc.IsKeyDown(Keys.P);
            // Escape sets both exitPressed and escPressed, so Exit and Esc become true on the same
            // read.
            exitPressed = kc.IsKeyDown(Keys.Escape);
            leftPressed = kc.IsKeyDown(Keys.Left);
            // Either the right arrow or D drives Right, while leftPressed comes only from the left
            // arrow.
            rightPressed = kc.IsKeyDown(Keys.Right) || kc.IsKeyDown(Keys.D);
            escPressed = kc.IsKeyDown(Keys.Escape);
            backPressed =kc.IsKeyDown(Keys.Back);
            delPressed =kc.IsKeyDown(Keys.Delete);
            // Either shift key counts, so holding one and then pressing the other does not produce
            // a new Shift edge.
            shiftPressed =kc.IsKeyDown(Keys.LeftShift) || kc.IsKeyDown(Keys.RightShift);
            terPressed =kc.IsKeyDown(Keys.T);
            enemyPressed =kc.IsKeyDown(Keys.E);
            regPressed =kc.IsKeyDown(Keys.A);
            zPressed =kc.IsKeyDown(Keys.Z);
            loadPressed= kc.IsKeyDown(Keys.Q);
            Pressed1 = kc.IsKeyDown(Keys.D1);
            Pressed2 = kc.IsKeyDown(Keys.D2);
            Pressed3 = kc.IsKeyDown(Keys.D3);
        }

        /// <summary>
        /// Stores the cursor coordinates and the left button state; other buttons and the scroll
        /// wheel are not read.
        /// </summary>
        private void ReadMouseInput()
        {
            MouseState mc = Mouse.GetState();

            mousePosX = mc.X;
            mousePosY = mc.Y;
            mouseDown = mc.LeftButton == ButtonState.Pressed;
        }
        #endregion

    }
}
