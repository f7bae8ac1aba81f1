/*
 * Shows the controls screen: one image centred across the screen with a strip of pad hints under
 * it, and the player leaves it with Escape or the Back button. LoadContent loads the textures and
 * adds both elements as menu entries, and HandleInput plays a sound and closes the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using PiratesAttackLibs;
using System.Collections.Generic;

namespace PiratesAttack.Screens
{
    /// <summary>
    /// Pantalla con la información sobre los controles del juego
    /// </summary>
    class ControlesScreen : MenuScreen
    {
        Texture2D controles;


        public ControlesScreen(GameManager gameM, CameraManager camaraM)
            : base("", gameM, camaraM, true)
        {
            
        }

        /// <summary>
        /// Carga el contenido de la pantalla
        /// </summary>
        public override void LoadContent()
        {

            base.LoadContent();
            // A content manager is created only if the base left none, with an empty root so the
            // full asset paths are used.
            if (content == null)
                content = new IEContentManager(Screen_Manager.Game.Services, "");

            controles = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/001 1280x720");
            
            List<Texture2D> elements = new List<Texture2D>(2);

            elements.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/BButtonON"));
            elements.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Back"));

            PadsInfo pad = new PadsInfo(elements);

            Image image = new Image(controles);

            // The image is centred horizontally and raised 100 pixels above the top; with a
            // 1280-wide viewport and a 1280-wide image, X is 0.
            image.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - image.GetWidth(this) / 2, -100);

            // The image starts at -100, so a Y of its height minus 100 puts the pad strip right at
            // the image's bottom edge.
            pad.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - pad.GetWidth(this) / 2, image.GetHeight(this) - 100);

            MenuEntries.Add(image);
            MenuEntries.Add(pad);
        }

        /// <summary>
        ///En caso de pulsar el botón de cerrar la pantalla retrocederá
        /// </summary>
        public override void HandleInput(InputState input)
        {

            PlayerIndex playerIndex;

            // Either key or button from the controlling player closes the screen.
            if (input.IsNewKeyPress(Keys.Escape, ControllingPlayer, out playerIndex) || input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("BackMenu");
                ExitScreen();
            }
        }
    }
}
