/*
 * Base of every screen. The ScreenManager sets Screen_Manager and ControllingPlayer and calls
 * Update, HandleInput and Draw. Update moves the screen through ScreenState: it fades on over
 * TransitionOnTime, fades off over TransitionOffTime when covered or exiting, and an exiting
 * screen leaves the manager once its fade ends.
 */
using System;
using Microsoft.Xna.Framework;

namespace PiratesAttack.Screens
{
    public abstract class GameScreen
    {
        protected PlayerIndex? controllingPlayer;
        bool isExiting;
        bool otherScreenHasFocus;
        float transitionPosition = 1;

        protected GameScreen(GameManager gameM, CameraManager camaraM)
        {
            Game_Manager = gameM;
            Camera_Manager = camaraM;
        }

        public GameManager Game_Manager { get; private set; }
        public CameraManager Camera_Manager { get; private set; }
        public ScreenManager Screen_Manager { get; internal set; }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }
        public ScreenState ScreenState { get; protected set; }

        /// <summary>
        /// A popup does not cover the screens below it, so they stay drawn.
        /// </summary>
        public bool IsPopup { get; protected set; }

        /// <summary>
        /// 1 when fully shown, 0 when fully hidden.
        /// </summary>
        public float TransitionAlpha
        {
            get { return 1f - transitionPosition; }
        }

        /// <summary>
        /// True while the screen has the focus and is not leaving.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                    (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// Null accepts input from any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    Screen_Manager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            else
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
        }

        /// <summary>
        /// Moves the transition position; false once it reaches its end.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1 : (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition += delta * direction;

            if ((direction < 0 && transitionPosition <= 0) || (direction > 0 && transitionPosition >= 1))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only called for the screen that has the focus.
        /// </summary>
        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Fades the screen off and then removes it; a screen with no off time goes at once.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                Screen_Manager.RemoveScreen(this);
            else
                isExiting = true;
        }
    }
}
