/*
 * Shows the screen that appears after a life is lost: a logo, a "you" image and a row of gamepad
 * hints, centred and stacked down the screen. It reads input itself instead of using the base menu
 * navigation. A or Enter closes it and calls Continuar on the gameplay screen. B or Escape resets
 * the life count to 3 and loads the main menu behind a background screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Screens
{
    class LifeLostScreen : MenuScreen
    {
        /// <summary>
        /// An empty title and a true flag make the base class load the transparency background.
        /// </summary>
        public LifeLostScreen(GameManager gameM, CameraManager camaraM) 
            : base("", gameM, camaraM, true)
        {
            
        }

        public override void LoadContent()
        {
            base.LoadContent();
            if (content == null)
                content = new IEContentManager(Screen_Manager.Game.Services, "");

            Texture2D textureEstrella = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "SmallLogo");
            Texture2D textureYou = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/you");

            // The textures go in as A button, "Continue", B button, "MainMenu", the order PadsInfo
            // is given.
            List<Texture2D> textures = new List<Texture2D>(4);

            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/AButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Continue"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/BButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/MainMenu"));
            

            PadsInfo padsInfo = new PadsInfo(textures);

            Image imageEstrella = new Image(textureEstrella);
            Image imageYou = new Image(textureYou);

            // Each control is centred on the viewport width, the logo at y = 100.
            Vector2 pos = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 -
                imageEstrella.GetWidth(this) / 2, 100);

            imageEstrella.Position = pos;

            // Leaves a 40 px gap below the logo; a 60 px high logo puts this image at y = 200.
            pos = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 -
                imageYou.GetWidth(this) / 2, 140 + imageEstrella.GetHeight(this));

            imageYou.Position = pos;

            // Leaves a 20 px gap below the "you" image; with heights of 60 and 50 the hints start
            // at y = 270.
            pos = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - padsInfo.GetWidth(this) / 2
                , 160 + imageEstrella.GetHeight(this) + imageYou.GetHeight(this));

            padsInfo.Position = pos;


            // None of these entries is a Button or ImageButton, which is why this screen reads its
            // own keys.
            MenuEntries.Add(imageEstrella);
            MenuEntries.Add(imageYou);
            MenuEntries.Add(padsInfo);
        }

        /// <summary>
        /// Replaces the base handler entirely, so base navigation and cancel handling never run
        /// here.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("Menu Enter Selection");
                this.ExitScreen();

                // After ExitScreen, the last screen in the array is checked first and then the
                // first one, and Continuar goes to whichever is a GameplayScreen.
                GameScreen[] screens = Screen_Manager.GetScreens();

                if (screens[screens.Length - 1] is GameplayScreen)
                {
                    (screens[screens.Length - 1] as GameplayScreen).Continuar();
                }
                else if (screens[0] is GameplayScreen)
                {
                    (screens[0] as GameplayScreen).Continuar();
                }
            }
            else if (input.IsNewKeyPress(Keys.Escape, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("BackMenu");
                // Lives go back to 3 before the main menu loads, so the next game starts with a
                // full count.
                Game_Manager.CantidadVidasIsla = 3;
                LoadingScreen.Load(Screen_Manager, false, null, Game_Manager, Camera_Manager, 
                    new BackgroundScreen(Game_Manager, Camera_Manager), 
                    new MainMenuScreen(Game_Manager, Camera_Manager));
            }
        }
    }
}
