/*
 * Shows the losing screen: a board picture centred near the top with a button hint under it, both
 * added as menu entries once content is loaded. A new Enter key or A button press from the
 * controlling player plays the selection sound and then quits the whole game instead of going back
 * to a menu.
 */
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
    class GameLostScreen : MenuScreen
    {

        Texture2D Board;
        PadsInfo padsinfo;
        Image imgBoard;


        public GameLostScreen(GameManager gameM, CameraManager camaraM)
            :base("",gameM,camaraM,true)
        {
        }




        public override void LoadContent()
        {
            base.LoadContent();

            // If base.LoadContent left no content manager, a new IEContentManager is made over the
            // game's services with an empty root, so every asset name below carries the full
            // textures path.
            if (content== null)
                content = new IEContentManager(Screen_Manager.Game.Services, "");

            imgBoard = new Image(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/LostBoard"));

            // padsinfo
            
            List<Texture2D> padsTextures = new List<Texture2D>(6);
            padsTextures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/" + "AButtonON"));
            padsTextures.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/" + "Exit"));
            // PadsInfo gets the textures in list order: the A button icon first, then the exit
            // label.
            padsinfo = new PadsInfo(padsTextures);

            // position
            imgBoard.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - imgBoard.GetWidth(this) / 2, 20);

            // The hint's Y is the board's height plus 30, counted from the screen top rather than
            // from the board's top at 20, so the gap under the board's bottom edge is 10 pixels.
            padsinfo.Position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width / 2 - padsinfo.GetWidth(this) / 2, imgBoard.GetHeight(this) + 30 );
            // add elements
            MenuEntries.Add(imgBoard);
            MenuEntries.Add(padsinfo);

                
		}  


        
        public override void HandleInput(InputState input)
        {

            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, but InputState checks all four slots
            // and always reports PlayerIndex.One.
            if (input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
            {

                Game_Manager.PlaySound("Menu Enter Selection");

                // Exits right after starting the sound; nothing else is loaded from here.
                Screen_Manager.Game.Exit();
            }


        }



        void GoMainMenuEntry_Selected()
        {
            // jic
            Game_Manager.CantidadVidasIsla = 3;

            LoadingScreen.Load(Screen_Manager, false, null, Game_Manager, Camera_Manager
                                    , new BackgroundScreen(Game_Manager, Camera_Manager)
                                    , new MainMenuScreen(Game_Manager, Camera_Manager));
        }

    }
}
