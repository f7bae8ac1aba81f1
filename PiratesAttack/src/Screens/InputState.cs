/*
 * Keeps per-frame keyboard and gamepad snapshots for four player slots and answers menu and pause
 * queries from them. Update must run once per frame before any query. It moves the current
 * snapshots into the Last arrays and reads fresh ones, so the press checks can compare two
 * consecutive frames. The menu helpers combine the key and button checks. The pad lookup methods
 * read the connection flags that Update refreshes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace PiratesAttack.Screens
{
    public class InputState
    {
        #region Fields
        /// <summary>
        /// Number of player slots. Every array below is indexed by (int)PlayerIndex, so indices run
        /// from 0 to 3.
        /// </summary>
        public const int MaxInputs = 4;

        /// <summary>
        /// The Current arrays hold this frame's snapshots and the Last arrays hold the previous
        /// frame's; only Update fills them.
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;
        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;
        /// <summary>
        /// Rewritten from IsConnected on every Update, so it reflects the latest frame only, not
        /// any earlier connection.
        /// </summary>
        public readonly bool[] GamePadWasConnected;
        public TouchCollection TouchState;
        public readonly List<GestureSample> Gestures = new List<GestureSample>(4);
        #endregion

        #region Initilization
        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];
            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
            GamePadWasConnected = new bool[MaxInputs];
        }

        /// <summary>
        /// Check for GamePad Connected
        /// </summary>
        internal PlayerIndex? CheckGamePadConected(PlayerIndex playerIndex)
        {
            PlayerIndex? gamePadPlayerIndex;

            gamePadPlayerIndex = null;

            // If the requested slot's pad was connected at the last Update, that slot is returned.
            // Otherwise the search falls back to GetGamePadConected, so the result is never null.
            if (!GamePadWasConnected[(int)playerIndex])
            {
                gamePadPlayerIndex = GetGamePadConected();
            }
            else
                gamePadPlayerIndex = playerIndex;

            return gamePadPlayerIndex;
        }

        internal PlayerIndex? GetGamePadConected()
        {
            // Returned unchanged when no pad is connected.
            PlayerIndex playerIndex = PlayerIndex.One;

            // The loop keeps overwriting, so the highest connected slot wins: with pads in slots
            // One and Three connected, the result is Three.
            for (int i = 0; i < MaxInputs; i++)
            {
                if (GamePadWasConnected[i])
                {
                    playerIndex = (PlayerIndex)i;
                }
            }

            return playerIndex;
        }
        #endregion

        #region Methods
        public void Update()
        {
            // Last must be copied before the new reads; otherwise both arrays would hold the same
            // frame and every new-press test would return false.
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                {
                    GamePadWasConnected[i] = true;
                }
                else
                    GamePadWasConnected[i] = false;
            }
        }

        /// <summary>
        /// True when the key went down this frame on any of the four keyboard slots, meaning it is
        /// down now and was up at the previous Update. A held key yields true for one frame only.
        /// The out index is always PlayerIndex.One.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            playerIndex = PlayerIndex.One;
            return  (CurrentKeyboardStates[(int)PlayerIndex.One].IsKeyDown(key) &&
                    LastKeyboardStates[(int)PlayerIndex.One].IsKeyUp(key)) ||
                (CurrentKeyboardStates[(int)PlayerIndex.Two].IsKeyDown(key) &&
                    LastKeyboardStates[(int)PlayerIndex.Two].IsKeyUp(key)) ||
                (CurrentKeyboardStates[(int)PlayerIndex.Three].IsKeyDown(key) &&
                    LastKeyboardStates[(int)PlayerIndex.Three].IsKeyUp(key)) ||
                (CurrentKeyboardStates[(int)PlayerIndex.Four].IsKeyDown(key) &&
                    LastKeyboardStates[(int)PlayerIndex.Four].IsKeyUp(key));
        }

        /// <summary>
        /// Unlike IsNewKeyPress, this skips the previous-frame check, so it stays true on every
        /// frame the key is held.
        /// </summary>
        public bool IsNewKeyDown(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            playerIndex = PlayerIndex.One;
            return (CurrentKeyboardStates[(int)PlayerIndex.One].IsKeyDown(key) )||
                (CurrentKeyboardStates[(int)PlayerIndex.Two].IsKeyDown(key)) ||
                (CurrentKeyboardStates[(int)PlayerIndex.Three].IsKeyDown(key)) ||
                (CurrentKeyboardStates[(int)PlayerIndex.Four].IsKeyDown(key));
        }

        /// <summary>
        /// Applies the same one-frame edge rule as IsNewKeyPress to the four gamepads.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            playerIndex = PlayerIndex.One;
            return (CurrentGamePadStates[(int)PlayerIndex.One].IsButtonDown(button) &&
                    LastGamePadStates[(int)PlayerIndex.One].IsButtonUp(button)) ||
                (CurrentGamePadStates[(int)PlayerIndex.Two].IsButtonDown(button) &&
                    LastGamePadStates[(int)PlayerIndex.Two].IsButtonUp(button)) ||
                (CurrentGamePadStates[(int)PlayerIndex.Three].IsButtonDown(button) &&
                    LastGamePadStates[(int)PlayerIndex.Three].IsButtonUp(button)) ||
                (CurrentGamePadStates[(int)PlayerIndex.Four].IsButtonDown(button) &&
                    LastGamePadStates[(int)PlayerIndex.Four].IsButtonUp(button));
        }

        /// <summary>
        /// A level check: true on every frame the button is held on any pad.
        /// </summary>
        public bool IsNewButtonDown(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            playerIndex = PlayerIndex.One;
            return (CurrentGamePadStates[(int)PlayerIndex.One].IsButtonDown(button))||
                (CurrentGamePadStates[(int)PlayerIndex.Two].IsButtonDown(button)) ||
                (CurrentGamePadStates[(int)PlayerIndex.Three].IsButtonDown(button)) ||
                (CurrentGamePadStates[(int)PlayerIndex.Four].IsButtonDown(button));
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {

            // Evaluation stops at the first true test. Start is also a pause input in IsPauseGame,
            // so one Start press satisfies both on the same frame.
            return IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
            IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
            IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsMenuChecked(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Y, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.Y, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer,out PlayerIndex playerIndex)
        {
            // Escape and Back also count as pause in IsPauseGame, so a screen that checks both
            // sees a single press as both cancel and pause.
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // Thumbstick directions are read as digital button states, so one push of the stick
            // counts once until it returns.
            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }
        #endregion
    }
}
