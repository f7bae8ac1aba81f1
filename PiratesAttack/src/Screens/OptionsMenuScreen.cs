/*
 * Builds an options menu of image entries that toggle the sound and music flags on the game
 * manager and open the controls screen, together with a logo, a heading and a controller hint
 * strip. LoadContent loads the textures, stacks the heading and the three entries vertically, and
 * wires their events. Update then swaps between two hint strips that share one position:
 * padschange, built from the B/Back and Y/Change textures, while a toggle is selected, and
 * padssel, built from the A/Select and B/Back textures, while the controls entry is selected.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Screens
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Logo image shown as the title at (80, 80).
        /// </summary>
        Texture2D Logo;

        /// <summary>
        /// Two hint strips placed at the same spot below the controls entry; only one of them is
        /// kept in MenuEntries at a time.
        /// </summary>
        PadsInfo padschange, padssel;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen(GameManager gameM, CameraManager camaraM) : base("",gameM, camaraM)
        {

        }

        /// <summary>
        /// Fill in the latest values for the options screen menu text.
        /// </summary>
        public override void LoadContent()
        {
 	         base.LoadContent();
             Logo = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "LogoOFF"); 
             Texture2D optionst = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/Options"); 
             Texture2D onst = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/ON Word"); 
             Texture2D offt = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/OFF Word");
             Texture2D sonidoonword = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/SoundON"); 
             Texture2D sonidooffword = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/SoundOFF"); 
             Texture2D musiconword = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/MusicON"); 
             Texture2D musicoffword = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/MusicOFF");
             Texture2D controlsonword = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/ControlsON"); 
             Texture2D controlsoffword = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/ControlsOFF");

             // Single-image list used for the heading entry.
             var Imgs = new List<Texture2D>(1);

            
             Imgs.Add(optionst);
             padschange =  new PadsInfo(new List<Texture2D>(4){
                 content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/BButtonON"), content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Back"),
                 content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/YButtonON"), content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Change")});
             padssel = new PadsInfo(new List<Texture2D>(4){
                 content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/AButtonON"), content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Select"),
                 content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/BButtonON"), content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Back")});
             // Each toggle starts from the current SonidoOn or MusicOn value, and both share the
             // same ON/OFF word textures.
             ImageCheckButton soundMenuEntry = new ImageCheckButton(Game_Manager.SonidoOn, sonidooffword, sonidoonword, offt, onst);
             ImageCheckButton musicMenuEntry = new ImageCheckButton(Game_Manager.MusicOn, musicoffword, musiconword, offt, onst);
             ImageButton controlsMenuEntry = new ImageButton(controlsoffword, controlsonword);
             
             Image title = new Image(Logo);
             PadsInfo optionT = new PadsInfo(Imgs);

             title.Position = new Vector2(80, 80);
             // Entries are right-aligned 120 pixels from the viewport's right edge, measured with
             // the sound label's width, and start at y 300. Each following entry sits below the
             // previous one by the height GetHeight reports.
             Vector2 position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width - sonidooffword.Width - 120, 300);
             
            optionT.Position = position;
            position.Y += optionT.GetHeight(this);
            soundMenuEntry.Position = position;
            position.Y += soundMenuEntry.GetHeight(this);
            musicMenuEntry.Position = position;
            position.Y += musicMenuEntry.GetHeight(this);
            controlsMenuEntry.Position = position;
            position.Y += controlsMenuEntry.GetHeight(this);
            padschange.Position = position;
            padssel.Position = position;

             // Hook up menu event handlers.
             soundMenuEntry.CheckedChange += soundMenuEntry_CheckedChange;
            musicMenuEntry.CheckedChange += musicMenuEntry_CheckedChange;
            controlsMenuEntry.Selected += controlsMenuEntry_Selected;

             // Add entries to the menu.
             MenuEntries.Add(soundMenuEntry);
            // The interactive entries are added ahead of the heading, the hint strip and the logo.
            // padssel is left out here and added by Update when the controls entry is selected.
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(controlsMenuEntry);
            MenuEntries.Add(optionT);
            MenuEntries.Add(padschange);
            MenuEntries.Add(title);
            
        }

        /// <summary>
        /// Update for the Options Screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
 	         base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

             // Picks the hint strip from the type of the selected entry, and any other entry type
             // leaves the current strip in place. The Contains checks keep each strip from being
             // added twice.
             if (this.menuEntries[selectedEntry] is ImageCheckButton)
             {
                 if(MenuEntries.Contains(padssel)) MenuEntries.Remove(padssel);
                 if (!MenuEntries.Contains(padschange)) MenuEntries.Add(padschange);
             }
             else if(this.menuEntries[selectedEntry] is ImageButton)
             {
                 if (MenuEntries.Contains(padschange)) MenuEntries.Remove(padschange);
                 if (!MenuEntries.Contains(padssel)) MenuEntries.Add(padssel);
             }
        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Controls menu entry is selected.
        /// </summary>
        void controlsMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Pushes a new ControlesScreen through the screen manager for the player who chose the
            // entry.
            Screen_Manager.AddScreen(new ControlesScreen(Game_Manager, Camera_Manager), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Vibration menu entry is changed.
        /// </summary>
        void vibratMenuEntry_CheckedChange(object sender, PlayerIndexEventArgs e)
        {
            Game_Manager.VibracionOn = (sender as ImageCheckButton).IsChecked;
        }

        /// <summary>
        /// Event handler for when the Music menu entry is changed.
        /// </summary>
        void musicMenuEntry_CheckedChange(object sender, PlayerIndexEventArgs e)
        {
            // Copies the toggle's new state into the game manager's music flag.
            Game_Manager.MusicOn = (sender as ImageCheckButton).IsChecked;
        }

        /// <summary>
        /// Event handler for when the Sound menu entry is changed.
        /// </summary>
        void soundMenuEntry_CheckedChange(object sender, PlayerIndexEventArgs e)
        {
            // Copies the toggle's new state into the game manager's sound flag.
            Game_Manager.SonidoOn = (sender as ImageCheckButton).IsChecked;
        }


        #endregion
    }
}
