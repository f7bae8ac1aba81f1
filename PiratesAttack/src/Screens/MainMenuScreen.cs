/*
 * Builds the main menu in LoadContent. It loads a logo, an off and on texture for each of four
 * buttons, and four gamepad textures. The buttons form a column near the right edge starting at y
 * 300, each placed below the previous by its height. The gamepad info sits below the last button
 * and the logo at (80, 80). The Selected handlers lead to other screens: Play goes through the
 * loading screen into gameplay, Options and Credits are added on top, and Quit opens a
 * confirmation whose acceptance exits the game. Every screen created here receives the same game
 * and camera managers.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PiratesAttack.Screens
{
    class MainMenuScreen : MenuScreen
    {
        Texture2D Logo;

        public MainMenuScreen(GameManager gameM, CameraManager camaraM)
            : base("", gameM, camaraM)
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();


            // The logo and every texture below are loaded through the screen's own content
            // manager.
            Logo = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "LogoOFF");

            Texture2D PlayOn = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/PlayOn");
            Texture2D PlayOff = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/PlayOff");

            Texture2D OptionsOn = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/OptionsON");
            Texture2D OptionsOff = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/OptionsOFF");

            Texture2D CreditsOn = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/CreditsON");
            Texture2D CreditsOff = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/CreditsOFF");

            Texture2D QuitOn = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/QuitON");
            Texture2D QuitOff = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "Menu/QuitOFF");


            // These four textures are handed to PadsInfo in this exact order.
            List<Texture2D> Pads = new List<Texture2D>(4);
            Pads.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/AButtonON"));
            Pads.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Select"));
            Pads.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/BButtonON"));
            Pads.Add(content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "GPad/Back"));


            // Create our menu entries.
            ImageButton playGameMenuEntry = new ImageButton(PlayOff, PlayOn);
            // Each button takes its off texture first and its on texture second.
            ImageButton optionsMenuEntry = new ImageButton(OptionsOff, OptionsOn);
            ImageButton credsMenuEntry = new ImageButton(CreditsOff, CreditsOn);
            ImageButton exitMenuEntry = new ImageButton(QuitOff, QuitOn);

            PadsInfo padsInfo = new PadsInfo(Pads);

            Image image = new Image(Logo);
            image.Position = new Vector2(80, 80);

            // Position the entries.
            Vector2 position = new Vector2(Screen_Manager.GraphicsDevice.Viewport.Width - PlayOn.Width - 60, 300);

            // x is chosen so the right edge of a PlayOn-wide button sits 60 pixels from the
            // viewport's right edge. For example, a 1280 viewport with a 300-wide texture gives x
            // = 920. Each following entry moves down by the previous entry's height.
            playGameMenuEntry.Position = position;
            position.Y += playGameMenuEntry.GetHeight(this);

            optionsMenuEntry.Position = position;
            position.Y += optionsMenuEntry.GetHeight(this);

            credsMenuEntry.Position = position;
            position.Y += credsMenuEntry.GetHeight(this);

            exitMenuEntry.Position = position;
            position.Y += exitMenuEntry.GetHeight(this);

            // The gamepad hints take the position left after the Quit button.
            padsInfo.Position = position;


            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            // Quit has no handler of its own and is bound to an OnCancel handler.
            exitMenuEntry.Selected += OnCancel;
            credsMenuEntry.Selected += credsMenuEntry_Selected;

            // The four buttons go in first, then the gamepad info and the logo.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(credsMenuEntry);
            MenuEntries.Add(exitMenuEntry);
            MenuEntries.Add(padsInfo);
            MenuEntries.Add(image);
        }

        public override void UnloadContent()
        {
        }

        void credsMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            Screen_Manager.AddScreen(new CreditsScreen(Game_Manager, Camera_Manager), e.PlayerIndex);
        }
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Gameplay is started through LoadingScreen rather than added directly, with a new
            // GameplayScreen sharing the same managers.
            LoadingScreen.Load(Screen_Manager, true, e.PlayerIndex, Game_Manager, Camera_Manager, new GameplayScreen(Game_Manager, Camera_Manager));
        }

        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Screen_Manager.AddScreen(new OptionsMenuScreen(Game_Manager, Camera_Manager), e.PlayerIndex);
        }

        /// <summary>
        /// Only Accepted is subscribed, so nothing here reacts if the player declines.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            const string message = "Are you sure you want to exit the game?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message, Game_Manager, Camera_Manager);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            Screen_Manager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Ends the whole game, not just this screen.
            Screen_Manager.Game.Exit();
        }
    }
}
