/*
 * Puts up a transition screen while the next screens come in, in one of two modes. In the fast
 * mode it adds the waiting screens on its first update and removes itself. In the slow mode it
 * shows a framed level picture with a loading animation, hands the screens to the screen manager's
 * background worker, and waits for the manager's PantallaCargada event. That event swaps the
 * loading graphics for a continue hint, and then Enter or A starts the first screen. loadscreenst
 * moves from PorCargar to Cargando to Cargado and gates both Update and HandleInput.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PiratesAttack.Screens
{
    class LoadingScreen: MenuScreen
    {


        /// <summary>
        /// Fixed for the screen's whole life; it decides the event subscription, which content is
        /// loaded, and the input and update paths.
        /// </summary>
        bool loadingIsSlow;
        bool otherScreensAreGone;
        GameScreen[] screensToLoad;

        PadsInfo infopad;
        ImageAnim loadingAnimimg;
        Image loadingimg;
        Image imagecontroles;


        LoadScreenState loadscreenst;

        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad, GameManager gameM, CameraManager camaraM)
            : base("",gameM,camaraM)
            
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            // Only the slow mode subscribes to PantallaCargada and starts at PorCargar. The fast
            // mode starts at Cargado, but its own paths never read the state.
            if (loadingIsSlow)
            {
                screenManager.PantallaCargada += new EventHandler(Screen_Manager_PantallaCargada);
                loadscreenst = LoadScreenState.PorCargar;
            }
            else
                loadscreenst = LoadScreenState.Cargado;

        }


        void Screen_Manager_PantallaCargada(object sender, EventArgs e)
        {
            
            // On level 1, given the order in which LoadContent adds the entries, the first two
            // removed are the level picture and its frame, and the controls image takes their
            // place. This holds only if no other entry comes before them.
            if (Game_Manager.NivelActual == 1)
            {
                MenuEntries.RemoveAt(0);
                MenuEntries.RemoveAt(0);
                MenuEntries.Add(imagecontroles);
            }

            // quitar loadingAnimimg y loadingimg del menu entries y colocar infopad
            MenuEntries.Remove(loadingimg);
            MenuEntries.Remove(loadingAnimimg);
            MenuEntries.Add(infopad);

            loadscreenst = LoadScreenState.Cargado;
            // Unsubscribes so that a later PantallaCargada from the same manager does not edit
            // this screen's entries again.
            Screen_Manager.PantallaCargada -= Screen_Manager_PantallaCargada;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            if (loadingIsSlow)
            {
                // All textures are loaded only in the slow mode, so the fast mode has no entries
                // of its own to draw.
                Texture2D framePic = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/Load" + "/Frame Load");
                // The asset name is built from NivelActual, so level 2 loads picturelevel_2 from
                // the Levels Pics folder.
                Texture2D levelPic = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Levels Pics" + "/picturelevel_" + Game_Manager.NivelActual);
                Texture2D claw = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/Load" + "/Loading");
                Texture2D pgif = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/Load" + "/R2");

                List<Texture2D> infopadTextures = new List<Texture2D>(2);
                infopadTextures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/" + "AButtonON"));
                infopadTextures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/" + "Continue"));
                infopad = new PadsInfo(infopadTextures);

                Image imgFrame = new Image(framePic);
                Image imgLevel = new Image(levelPic);
                loadingAnimimg = new ImageAnim(pgif,new Rectangle(0,0,76,76));
                loadingimg = new Image(claw);


                // The frame is centred, then moved 80 pixels right and 50 down. With a 1280-wide
                // viewport and a 600-wide frame, its left edge is 640 - 300 + 80 = 420, and the
                // level picture sits 20 pixels inside at x = 440, y = 135.
                imgFrame.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - imgFrame.GetWidth(this) / 2 + 80, 50);
                imgLevel.Position = new Vector2(imgFrame.Position.X + 20, 135);
                // The rest are centred and stacked: the animation starts at the frame's bottom,
                // the loading image at the animation's bottom, and the pad hint 20 pixels below
                // that. The hint is only placed here; it is added to the entries later.
                loadingAnimimg.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - loadingAnimimg.GetWidth(this) / 2, imgFrame.Position.Y + imgFrame.GetHeight(this));
                loadingimg.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - loadingimg.GetWidth(this) / 2, loadingAnimimg.Position.Y + loadingAnimimg.GetHeight(this));
                infopad.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - infopad.GetWidth(this) / 2, loadingimg.Position.Y + loadingimg.GetHeight(this) + 20);

                if (Game_Manager.NivelActual == 1)
                {
                    Texture2D controlesPic = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu" + "/001 1280x720");
                    imagecontroles = new Image(controlesPic);

                    // Centred horizontally but placed 100 pixels above the top edge, so the top of
                    // the controls image is off screen.
                    imagecontroles.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - imagecontroles.GetWidth(this) / 2, -100);
                }

                // This order matters, because PantallaCargada removes the first two entries by
                // index on level 1.
                MenuEntries.Add(imgLevel);
                MenuEntries.Add(imgFrame);
                MenuEntries.Add(loadingAnimimg);
                MenuEntries.Add(loadingimg);
            }

        }

        



        /// <summary>
        /// Null items in screensToLoad are skipped when Update adds the screens.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer, GameManager gameM, CameraManager camaraM,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            GameScreen[] screens = screenManager.GetScreens();
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i].ExitScreen();
            }

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad,
                                                            gameM,
                                                            camaraM);

            
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        public override void UnloadContent()
        {
            base.UnloadContent();

            // Rebuilds the same asset name used in LoadContent, so NivelActual must still hold its
            // load-time value or a different asset name is unloaded.
            content.UnloadAsset(GameAssetsPath.TEXTURES_PATH + "Levels Pics" + "/picturelevel_" + Game_Manager.NivelActual);
        }



        public override void HandleInput(InputState input)
        {
            // In the slow mode all input is ignored until the PantallaCargada handler sets
            // Cargado.
            if (loadingIsSlow) // si es un nivel...
            {
                if (loadscreenst == LoadScreenState.Cargado)
                {

                    PlayerIndex playerIndex;

                    // We pass in our ControllingPlayer, but InputState checks all four slots
                    // and always reports PlayerIndex.One.
                    if (input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex) ||
                        (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
                                  && (MenuEntries.Contains(infopad)))
                    {
                        // Because of how the operators group, Enter is accepted as soon as the
                        // state is Cargado, while the A button also needs infopad among the
                        // entries, which PantallaCargada ensures.
                        loadscreenst = LoadScreenState.Cargado;

                        Game_Manager.PlaySound("Menu Enter Selection");

                        // Leaves this screen and adds only screensToLoad[0] through
                        // AddScreenSinLoadContent, using the player who pressed. The other screens
                        // were only passed to AddScreenbyBackGroundWorker in Update.
                        ExitScreen();

                        Screen_Manager.AddScreenSinLoadContent(screensToLoad[0], playerIndex);
                        

                        Game_Manager.StopSongs();

                        // Bonus levels get neither the running clock nor the Background music; all
                        // songs are stopped either way.
                        if (!Game_Manager.GameLevelSettings.Bonus)
                        {
                            Game_Manager.StartTiempo = true;
                            Game_Manager.Play("Background");
                        }
                        

                        // resetear el tiempo para calçemnsas de carga
                        Screen_Manager.Game.ResetElapsedTime();

                        // tratar de arreglar fallos con SetReferenceScreenDensity / fallo con aspect ratio
                        (Screen_Manager.Game as PiratesAttackGame).graphics.SynchronizeWithVerticalRetrace = true;
                        (Screen_Manager.Game as PiratesAttackGame).graphics.ApplyChanges();
                    }
                }
            }
            else // si no es un nivel
            {


                base.HandleInput(input);
            }


        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
            bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (loadingIsSlow)
            {

                // The state moves to Cargando at once, so the background load starts on the first
                // update only. The screen then stays in Cargando until the event arrives.
                if (loadscreenst == LoadScreenState.PorCargar)
                {
                    // Cargar en background worker
                    loadscreenst = LoadScreenState.Cargando;
                    
                    for (int i = 0; i < screensToLoad.Length; i++)
                    {
                        if (screensToLoad[i] != null)
                            Screen_Manager.AddScreenbyBackGroundWorker(screensToLoad[i], ControllingPlayer);
                    }

                }
                        
            }
            else
            {
                // Otherwise load the new screens and remove the loading screen.
                for (int i = 0; i < screensToLoad.Length; i++)
                {
                    if (screensToLoad[i] != null)
                        Screen_Manager.AddScreen(screensToLoad[i], ControllingPlayer);
                }

                // The fast mode does all its work in its first update: it adds every non-null
                // screen and removes itself in the same call.
                Screen_Manager.RemoveScreen(this);
               
            }
            


        }





    }
}
