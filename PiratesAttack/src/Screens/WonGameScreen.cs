/*
 * Builds the end-of-game screen as a menu whose entries are a board image and a strip of pad
 * hints, both centered horizontally with the strip placed below the board. A fresh Enter or A
 * press plays a sound, removes the screen and closes the whole game.
 */
#region Using Directives
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
#endregion
namespace PiratesAttack.Screens
{
    /// <summary>
    /// Represents the screen shown when the game is won.
    /// </summary>
    class WonGameScreen : MenuScreen
    {
        #region Attributes
     
        private PadsInfo padsinfo;
        private Image imgBoard;

        #endregion

        #region Initialization
      
        /// <summary>
        /// Creates a new won game screen instance.
        /// </summary>
        /// <param name="gameM">Game manager.</param>
        /// <param name="camaraM">Camera manager.</param>
        public WonGameScreen(GameManager gameM, CameraManager camaraM)
            :
            base("", gameM, camaraM, true)
        {
        }

        /// <summary>
        /// Responsible of loading all the required content.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            //suministrador de cotenido del juego
            if (content == null)
                content = new IEContentManager(Screen_Manager.Game.Services,
                                               "");
          
            imgBoard = new Image(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/WonBoard"));
         
            // Sized for exactly the two hint textures added below, in the order PadsInfo receives
            // them.
            List<Texture2D> textures = new List<Texture2D>(2);

            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/AButtonON"));
            textures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Exit"));

            padsinfo = new PadsInfo(textures);
  
            // Centers the board horizontally: with a 1280-wide viewport and a 400-wide board, x =
            // 640 - 200 = 440, and the top sits 20 pixels down.
            imgBoard.Position = new Vector2(
             Screen_Manager.GraphicsDevice.Viewport.Width / 2 - imgBoard.GetWidth(this) / 2, 20);

            // The board starts at y = 20, so 40 + its height leaves a 20-pixel gap between the
            // board's bottom and the hint strip.
            padsinfo.Position = new Vector2(
               Screen_Manager.GraphicsDevice.Viewport.Width / 2 - padsinfo.GetWidth(this) / 2,
               40 + imgBoard.GetHeight(this));

            MenuEntries.Add(imgBoard);
            MenuEntries.Add(padsinfo);
        }

        #endregion

        #region Game Logic
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            // Only a new press counts, so a key held from the previous screen does not trigger the
            // exit.
            if (input.IsNewKeyPress(Keys.Enter,
                controllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.A,
                controllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("BackMenu");
                ExitScreen();
                ExitGame();
            }
        }

        private void ExitGame()
        {
            // Game.Exit ends the application itself, not just this screen.
            Screen_Manager.Game.Exit();
        }

        #endregion
    }
}
