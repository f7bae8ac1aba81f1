/*
 * Shows the win board with button help under it and turns three inputs into the next step. Enter
 * or A loads the next gameplay level, Escape or B loads the main menu over a background screen,
 * and Y opens the cannon store on top of this screen. LoadContent must run before input is
 * handled, since it builds the two images and adds them to MenuEntries, which the base menu draws.
 * Leaving this screen always goes through ExitScreen first and then LoadingScreen.Load with the
 * screens to build.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace PiratesAttack.Screens
{
    #region Constructor

    class LevelResumeScreen : MenuScreen
    {
        PadsInfo padsinfo;
        Image imgBoard;

        /// <summary>
        /// Constructs the level resume screen shown after a level is won.
        /// </summary>
        public LevelResumeScreen (GameManager gameM, CameraManager camaraM)
            :base("", gameM, camaraM, true)
        {
        }

        /// <summary>
        /// Loads the board and the button help graphics.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // A content manager is created only when the base has not supplied one, so the texture
            // loads below always have a loader.
            if (content == null)
                content = new IEContentManager(Screen_Manager.Game.Services, "");

            imgBoard = new Image(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH+"Menu/WinBoard"));

            List<Texture2D> textures = new  List<Texture2D>(8);

            // Textures go in as pairs, each button icon followed by its caption, in the order A,
            // B, Y that HandleInput checks; add new pairs the same way.
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/AButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/NextLevel"));

            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/BButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/MainMenu"));

            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/YButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Cannon Store"));

            padsinfo = new PadsInfo(textures);

            // Centres the board horizontally, 20 pixels from the top: for a 1280-wide viewport and
            // a 600-wide board, x = 640 - 300 = 340.
            imgBoard.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - imgBoard.GetWidth(this) / 2, 20);

            // Places the button help directly under the board, also centred, so its y is 20 plus
            // the board height.
            padsinfo.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - padsinfo.GetWidth(this) / 2, 20 + imgBoard.GetHeight(this));
            // Adding both images as menu entries is what makes the base menu draw them.
            MenuEntries.Add(imgBoard);
            MenuEntries.Add(padsinfo);
        }

        /// <summary>
        /// Overridden to respond to a Back button press differently.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Filled by whichever check matches; only the Y branch uses it, to hand the store
            // screen the player who pressed.
            PlayerIndex playerIndex;

            // Move to the next level if the player presses Enter or the A button.
            if (input.IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("Menu Enter Selection");
                // This screen exits before the next level is loaded.
                ExitScreen();
                sgteNivelMenuEntrySelected();
            }
            else if (input.IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
               input.IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("BackMenu");
                ExitScreen();
                // Same order as the A branch: exit first, then load the background and main menu
                // screens.
                LoadMainMenu();
            }
            else if (input.IsNewKeyPress(Keys.Y, controllingPlayer, out playerIndex) ||
               input.IsNewButtonPress(Buttons.Y, controllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("Menu Enter Selection");
                // No ExitScreen here, so this screen stays in the screen manager beneath the
                // store.
                Screen_Manager.AddScreen(new CannonStoreScreen(Game_Manager, Camera_Manager), playerIndex);
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Loads the main menu with a null player index, while LoadMainMenu passes
        /// controllingPlayer.
        /// </summary>
        void GoMainMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(Screen_Manager, false, controllingPlayer: null, gameM: Game_Manager,camaraM: Camera_Manager, screensToLoad: new GameScreen[]{
                               new BackgroundScreen(Game_Manager,Camera_Manager),
                               new MainMenuScreen(Game_Manager,Camera_Manager)});
        }

        void sgteNivelMenuEntrySelected()
        {
            // Builds a fresh GameplayScreen for the next level and passes true where both main
            // menu loads pass false.
            LoadingScreen.Load(Screen_Manager, true, controllingPlayer, gameM: Game_Manager, camaraM: Camera_Manager,
                               screensToLoad: new GameScreen[] { new GameplayScreen(Game_Manager, Camera_Manager)});
        }

        /// <summary>
        /// Uses the loading screen to transition from the game
        /// back to the main menu screen.
        /// </summary>
        void LoadMainMenu()
        {
            LoadingScreen.Load(Screen_Manager, false, controllingPlayer, gameM: Game_Manager,camaraM: Camera_Manager,
                               screensToLoad: new GameScreen[] { new BackgroundScreen(Game_Manager, Camera_Manager),
                                                           new MainMenuScreen(Game_Manager, Camera_Manager) });
        }

        #endregion
    }
}
