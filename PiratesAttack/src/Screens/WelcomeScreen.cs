/*
 * The first screen: the logo and an "A continue" hint. Select (Enter, A) goes to the main menu
 * through the loading screen, with the background screen under it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Screens
{
    class WelcomeScreen : MenuScreen
    {
        public WelcomeScreen(GameManager gameM, CameraManager camaraM)
            : base("", gameM, camaraM)
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();

            Image logo = new Image(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "LogoOFF"));

            List<Texture2D> textures = new List<Texture2D>(2);
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/AButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Continue"));
            PadsInfo padsInfo = new PadsInfo(textures);

            // Both centred: the logo from y 150, the hint 60 pixels under it.
            int width = Screen_Manager.GraphicsDevice.Viewport.Width;
            logo.Position = new Vector2(width / 2 - logo.GetWidth(this) / 2, 150);
            padsInfo.Position = new Vector2(width / 2 - padsInfo.GetWidth(this) / 2, 210 + logo.GetHeight(this));

            MenuEntries.Add(logo);
            MenuEntries.Add(padsInfo);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("Menu Enter Selection");
                LoadingScreen.Load(Screen_Manager, false, ControllingPlayer, Game_Manager, Camera_Manager,
                    new BackgroundScreen(Game_Manager, Camera_Manager),
                    new MainMenuScreen(Game_Manager, Camera_Manager));
            }
        }
    }
}
