/*
 * Holds the stack of screens, last on top. Update reads the input once and updates the screens
 * from the top down: the first screen that is on or coming on gets the input, and every screen
 * below a non-popup one is told it is covered. Draw draws every screen that is not hidden, bottom
 * first. AddScreenbyBackGroundWorker loads a screen's content on a worker thread; Update raises
 * PantallaCargada on the game thread once all such loads are done, and the loaded screen then
 * goes in with AddScreenSinLoadContent.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Screens
{
    public class ScreenManager : DrawableGameComponent
    {
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        InputState input = new InputState();
        Task carga;

        public SpriteBatch SpriteBatch { get; private set; }
        public SpriteFont Font { get; private set; }

        /// <summary>
        /// Raised from Update when the background loads have finished.
        /// </summary>
        public event EventHandler PantallaCargada;

        public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Also loads the screens added before the graphics device was ready.
        /// </summary>
        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("Content/Fonts/menufont");

            foreach (GameScreen screen in screens)
                screen.LoadContent();
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
                screen.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();

            if (carga != null && carga.IsCompleted)
            {
                Task t = carga;
                carga = null;
                // Rethrows here any exception of the load.
                t.GetAwaiter().GetResult();
                if (PantallaCargada != null)
                    PantallaCargada(this, EventArgs.Empty);
            }

            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // A screen that removed itself in its Update (the fast LoadingScreen) gets no input.
                if (!screens.Contains(screen))
                    continue;

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.Screen_Manager = this;

            // Before LoadContent ran, the screen is loaded there.
            if (SpriteBatch != null)
                screen.LoadContent();

            screens.Add(screen);
        }

        /// <summary>
        /// Adds a screen whose content is loaded already.
        /// </summary>
        public void AddScreenSinLoadContent(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.Screen_Manager = this;
            screens.Add(screen);
        }

        /// <summary>
        /// Loads the screen's content off the game thread, after any load still running; the
        /// screen is not added.
        /// </summary>
        public void AddScreenbyBackGroundWorker(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.Screen_Manager = this;

            Task anterior = carga;
            carga = Task.Run(() =>
            {
                if (anterior != null)
                    anterior.GetAwaiter().GetResult();
                screen.LoadContent();
            });
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (screens.Remove(screen))
                screen.UnloadContent();

            screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// The gameplay screen on the stack, or null.
        /// </summary>
        public GameplayScreen GetPlayScreenifExist()
        {
            foreach (GameScreen screen in screens)
            {
                if (screen is GameplayScreen)
                    return (GameplayScreen)screen;
            }
            return null;
        }
    }
}
