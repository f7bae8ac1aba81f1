/*
 * A popup over the current screens: the message with the A and B hints under it, over the
 * transparent menu background. Select (Enter, A) raises Accepted and closes it; cancel (Escape,
 * B, Back) just closes it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Screens
{
    class MessageBoxScreen : MenuScreen
    {
        string message;

        public event EventHandler<PlayerIndexEventArgs> Accepted;

        public MessageBoxScreen(string message, GameManager gameM, CameraManager camaraM)
            : base("", gameM, camaraM, true)
        {
            this.message = message;
            IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            List<Texture2D> textures = new List<Texture2D>(4);
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/AButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Accept"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/BButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Cancel"));
            PadsInfo padsInfo = new PadsInfo(textures);
            Texto texto = new Texto(message, Color.White, true);

            // The message is centred a little above the middle of the screen, the hints below it.
            Viewport viewport = Screen_Manager.GraphicsDevice.Viewport;
            texto.Position = new Vector2(viewport.Width / 2 - texto.GetWidth(this) / 2, viewport.Height / 2 - 40);
            padsInfo.Position = new Vector2(viewport.Width / 2 - padsInfo.GetWidth(this) / 2, viewport.Height / 2 + 10);

            // The hints come first, so the text is never the selected entry and does not pulse.
            MenuEntries.Add(padsInfo);
            MenuEntries.Add(texto);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("Menu Enter Selection");
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("BackMenu");
                ExitScreen();
            }
        }
    }
}
