using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Physics.Platform {
	/// <summary>
	/// Class that abstracts the input.
	/// </summary>
	public class InputController {
		/// <summary>
		/// Whether or not the player is jumping.
		/// </summary>
		private bool isJumping;
		/// <summary>
		/// Level-triggered: true on every frame the button or key is held.
		/// </summary>
		public bool Jumping {
			get { return isJumping; }
		}


		/// <summary>
		/// Whether or not the player is firing
		/// </summary>
		private bool isFiring;
		/// <summary>
		/// Level-triggered: true on every frame the button or key is held, not only the first.
		/// </summary>
		public bool Firing {
			get { return isFiring; }
		}

        private float horizontal;

        private bool isMoving;
        public bool Moving {
            get { return isMoving; }
        }

        /// <summary>
        /// In the range -1 to 1. The keyboard gives only -1, 0 or 1; the gamepad gives the analog
        /// left stick X, so small values can show up near rest.
        /// </summary>
        public float Movement {
            get { return horizontal; }
        }

		/// <summary>
		/// Constructs a new input controller
		/// </summary>
		public InputController() { }


		/// <summary>
		/// Reads the input for the player and converts the result into game logic.
		/// </summary>
		public void ReadInput() {
			// The gamepad takes priority over the keyboard; while a pad is connected on player
			// one, keyboard keys are ignored.
			if (GamePad.GetState(PlayerIndex.One).IsConnected) {
				ReadGamepadInput();
			} else {
				ReadKeyboardInput();
			}
		}

		/// <summary>
		/// Reads input from a gamepad.
		/// </summary>
		private void ReadGamepadInput() {
			GamePadState gpc = GamePad.GetState(PlayerIndex.One);

			horizontal = gpc.ThumbSticks.Left.X;
			isMoving = horizontal != 0.0f;
			isJumping = (gpc.Buttons.A == ButtonState.Pressed);
			isFiring = gpc.Buttons.X == ButtonState.Pressed;
		}

		/// <summary>
		/// Reads input form a keyboard.
		/// </summary>
		private void ReadKeyboardInput() {
			KeyboardState kc = Keyboard.GetState();

            // Reset every frame so releasing both arrows stops movement instead of keeping the
            // last direction.
            isMoving = false;
            horizontal = 0.0f;

            // Holding both arrows cancels out: no movement and horizontal stays 0.
            if (kc.IsKeyDown(Keys.Right) && kc.IsKeyDown(Keys.Left))
            {
                isMoving = false;
            }
            else if (kc.IsKeyDown(Keys.Right))
            {
                horizontal += 1.0f;
                isMoving = kc.IsKeyDown(Keys.Right);
            }
            else if (kc.IsKeyDown(Keys.Left))
            {
                horizontal -= 1.0f;
                isMoving = kc.IsKeyDown(Keys.Left);
            }

            isJumping = kc.IsKeyDown(Keys.Up);
            isFiring = kc.IsKeyDown(Keys.Space);
		}
	}
}
