/*
 * Shows the credits picture with a "B back" hint under it; cancel (Escape, B, Back) returns to the
 * screen below.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Screens
{
    class CreditsScreen : MenuScreen
    {
        public CreditsScreen(GameManager gameM, CameraManager camaraM)
            : base("", gameM, camaraM)
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();

            Image credits = new Image(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/Credits"));

            List<Texture2D> textures = new List<Texture2D>(2);
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/BButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Back"));
            PadsInfo padsInfo = new PadsInfo(textures);

            // Both centred: the picture from y 40, the hint 20 pixels under it.
            int width = Screen_Manager.GraphicsDevice.Viewport.Width;
            credits.Position = new Vector2(width / 2 - credits.GetWidth(this) / 2, 40);
            padsInfo.Position = new Vector2(width / 2 - padsInfo.GetWidth(this) / 2, 60 + credits.GetHeight(this));

            MenuEntries.Add(credits);
            MenuEntries.Add(padsInfo);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("BackMenu");
                ExitScreen();
            }
        }
    }
}
