/*
 * Shows the pause overlay: a logo and a button guide, and it maps four inputs to actions. Enter or
 * A closes the overlay, returning to the screen beneath. Escape or B asks for confirmation before
 * quitting. X opens options, and Y opens the cannon store. Accepting the quit resets the game
 * manager's progress to new-game values and loads the background and main menu screens.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using PiratesAttack.PhysicObjects;
using PiratesAttackLibs;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PiratesAttack.Screens
{
    class PauseMenuScreen : MenuScreen
    {
        Texture2D Logo;
        public PauseMenuScreen(GameManager gameM, CameraManager camaraM)
            : base("",gameM, camaraM, true)
        {

        }
        public override void LoadContent()
        {
            // Only created when missing, so a content manager set up earlier is reused.
            if (content == null)
                content = new IEContentManager(Screen_Manager.Game.Services, "");
            Logo = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH+"SmallLogo");
         
            // Images are added as a button followed by its caption, in the A, B, X, Y order that
            // HandleInput handles.
            List<Texture2D> textures = new List<Texture2D>(8);
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH+@"GPad/AButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH+@"GPad/Continue"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH+@"GPad/BButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH+@"GPad/MainMenu"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH+@"GPad/XButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH+@"GPad/Options"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH+@"GPad/YButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH+@"GPad/Cannon Store"));
            PadsInfo padsComentaries = new PadsInfo(textures);
            // Centered horizontally at a fixed height of 300; for example, a 1280 wide viewport
            // and a 400 wide entry give x = 640 - 200 = 440.
            padsComentaries.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - padsComentaries.GetWidth(this) / 2, 300);
            MenuEntries.Add(padsComentaries);
            base.LoadContent();

        }
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            SpriteBatch spriteBatch = Screen_Manager.SpriteBatch;
            Viewport view = Screen_Manager.GraphicsDevice.Viewport;
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            // The tint comes from TransitionAlpha, so the logo fades in and out with the screen
            // transition.
            spriteBatch.Draw(Logo, new Vector2(view.Width / 2 - Logo.Width / 2, 70), new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
            spriteBatch.End();
        }
 
 
         
        public override void HandleInput(InputState input)
        {
            PlayerIndex index;
            // The else-if chain acts on one input per frame, checked in the order A, B, X, Y;
            // index receives the player who pressed, and that player then owns any screen opened.
            if (input.IsNewKeyPress(Keys.Enter, controllingPlayer, out index) || input.IsNewButtonPress(Buttons.A, controllingPlayer, out index))
            {
                Game_Manager.PlaySound("Menu Enter Selection");
                ExitScreen();
            }
            else if (input.IsNewKeyPress(Keys.Escape, controllingPlayer, out index) || input.IsNewButtonPress(Buttons.B, controllingPlayer, out index))
            {
                // Quitting does not happen here; the reset runs only if the message box raises
                // Accepted.
                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("If you exit now you will lose all your progress in the game?", Game_Manager, Camera_Manager);
                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                Screen_Manager.AddScreen(confirmExitMessageBox, index);

            }
            else if (input.IsNewKeyPress(Keys.X, controllingPlayer, out index) || input.IsNewButtonPress(Buttons.X, controllingPlayer, out index))
            {
                Game_Manager.PlaySound("Menu Enter Selection");
                Screen_Manager.AddScreen(new OptionsMenuScreen(Game_Manager, Camera_Manager), index);
            }
            else if (input.IsNewKeyPress(Keys.Y, controllingPlayer, out index) || input.IsNewButtonPress(Buttons.Y, controllingPlayer, out index))
            {
                Game_Manager.PlaySound("Menu Enter Selection");
                Screen_Manager.AddScreen(new CannonStoreScreen(Game_Manager, Camera_Manager), index);
            }
        }

        /// <summary>
        /// Resets level, gold, score, ship counts and the life flag, and restores cannon type 1
        /// with the first bought cannon's settings, before the menu screens load.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            Game_Manager.VidaQuitada = false;
            Game_Manager.NivelActual = 1;
            Game_Manager.Oro = 0;
            Game_Manager.Score = 0;
            Game_Manager.TipoCannon = 1;
            Game_Manager.CannonSetBuyiedActual = Game_Manager.GetCannonSettingBuyied(0);
            Game_Manager.BarcosCreados = 0;
            Game_Manager.BarcosDestruidos = 0;
            Game_Manager.PlaySound("BackMenu");
           
            // The pause screen is exited before the loading screen takes over with the background
            // and main menu.
            ExitScreen();
            LoadingScreen.Load(Screen_Manager, false, null,Game_Manager, Camera_Manager, new BackgroundScreen(Game_Manager, Camera_Manager), new MainMenuScreen(Game_Manager, Camera_Manager));
        }
    }
}
