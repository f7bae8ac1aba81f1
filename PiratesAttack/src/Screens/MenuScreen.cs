/*
 * Builds the shared behaviour of menu screens. HandleInput moves selectedEntry through the
 * entries, wrapping at both ends, and passes select, check and cancel presses to overridable
 * handlers. Update advances a 6×5 sword sprite sheet about every 40 ms, updates each entry and
 * keeps the right music track playing while the screen is active. Draw paints the background, the
 * animated sword beside the selected ImageButton, and each entry. The background and sword
 * textures come from LoadContent, which must run before Draw.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace PiratesAttack.Screens
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {

        /// <summary>
        /// Reads and writes Game_Manager.Content, so every screen shares one content manager and
        /// whichever screen loads first creates it.
        /// </summary>
        public IEContentManager content
        {
            get { return Game_Manager.Content; }
            set { Game_Manager.Content = value; }
        }
        #region Fields

        /// <summary>
        /// Entries of the menu
        /// </summary>
        protected IList<Control> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// Subclasses fill this list in LoadContent, and its order decides both drawing order and
        /// the index that selectedEntry points at.
        /// </summary>
        protected List<Control> menuEntries = new List<Control>(10);
        /// <summary>
        /// Position in menuEntries of the highlighted entry; it only cycles through
        /// 0..cantidadbutton-1, so it ranges over list positions rather than over the buttons
        /// alone.
        /// </summary>
        protected int selectedEntry = 0;
        /// <summary>
        /// Number of Button and ImageButton entries, counted once on the first HandleInput call
        /// while it is still zero.
        /// </summary>
        private int cantidadbutton;

        string menuTitle;

        private Texture2D sable, backgroundTexture;
        /// <summary>
        /// Milliseconds gathered since the sword last advanced a frame.
        /// </summary>
        private float tiemposable=0;
        /// <summary>
        /// Column (0–5) and row (0–4) of the current 80×50 frame in the sword sheet.
        /// </summary>
        private int saltossablex = 0;
        private int saltossabley = 0;
        /// <summary>
        /// Picks the "Transparency2" background over the full 1280x720 image in LoadContent.
        /// </summary>
        bool fondotransparente;

        private Cue gamesound;
        #endregion


        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle, GameManager gameM, CameraManager camaraM, bool fondotransparente)
            : base(gameM,camaraM)
        {
            this.menuTitle = menuTitle;

            // Both transitions last 0.2 seconds, which sets how fast TransitionAlpha fades the
            // background and sword.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
            this.fondotransparente = fondotransparente;
        }

        public MenuScreen(string menuTitle, GameManager gameM, CameraManager camaraM)
            : this(menuTitle, gameM, camaraM, false)
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // A content manager is created only when none is shared yet; its root is empty, so
            // asset paths are built from GameAssetsPath.TEXTURES_PATH.
            if (content == null)
                content = new IEContentManager(Screen_Manager.Game.Services, "");

            if(!fondotransparente)
                backgroundTexture = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH +"1280x720");
            else
                backgroundTexture = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH  + "Transparency2");

            sable = content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH  + "Menu/Sword");
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        #region Handle Input
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            // Counting is deferred to the first input call because subclasses add their entries in
            // LoadContent, after the constructor runs.
            if (cantidadbutton == 0)
            {
                foreach (Control control in menuEntries)
                {
                    if (control is ImageButton || control is Button)
                        cantidadbutton++;
                }
            }

            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                // Wraps to the last button; with 3 buttons, pressing up at 0 gives -1 and then 2.
                if (selectedEntry < 0)
                    selectedEntry = cantidadbutton - 1;

                Game_Manager.PlaySound("ChangeOptionsMenu");
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;
                // Wraps to the first button; with 3 buttons, pressing down at 2 gives 3 and then
                // 0.
                if (selectedEntry >= cantidadbutton)
                    selectedEntry = 0;

                Game_Manager.PlaySound("ChangeOptionsMenu");
            }

            PlayerIndex playerIndex;

            // The else-if chain handles at most one action per call, with select ahead of check
            // and check ahead of cancel.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuChecked(ControllingPlayer, out playerIndex))
            {
                OnCheckedChangeEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                Game_Manager.PlaySound("BackMenu");
                OnCancel(playerIndex);
            }
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
            Game_Manager.PlaySound("Menu Enter Selection");
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnCheckedChangeEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Only an ImageCheckButton reacts to the check input, and the sound plays only in that
            // case.
            if (menuEntries[entryIndex] is ImageCheckButton)
            {
                (menuEntries[entryIndex] as ImageCheckButton).OnCheckedEntry(playerIndex);

                Game_Manager.PlaySound("Menu Enter Selection");
            }
        }

        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Lets event handlers with the (sender, args) signature reuse the cancel logic through
            // the player index.
            OnCancel(e.PlayerIndex);
        }
        #endregion

        #region Layout
        /// <summary>
        /// Allows the screen the chance to position the menu entries.
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // ElapsedGameTime.Milliseconds is whole milliseconds, so at about 16 ms per update the
            // sword steps every third update (48 ms).
            tiemposable += gameTime.ElapsedGameTime.Milliseconds;

            if (tiemposable > 40)
            {
                // Resetting to zero instead of subtracting 40 drops the leftover time, so the
                // frame interval is never shorter than the first update past 40 ms.
                tiemposable = 0;
                saltossablex++;

                // After column 5 the animation moves to the next row; after row 4 it goes back to
                // frame (0,0), a loop of 30 frames.
                if (saltossablex > 5)
                {
                    saltossablex = 0;
                    saltossabley++;
                }

                if (saltossabley > 4)
                {
                    saltossablex = 0;
                    saltossabley = 0;
                }
            }


            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only an active screen shows a selection, so a covered menu draws and updates no
                // entry as selected.
                bool isSelected = IsActive && (i == selectedEntry);

                if(menuEntries.Count > i)
                    menuEntries[i].Update(this, isSelected, gameTime);
            }


            if (IsActive)
            {
                // Resume and won screens play the victory track and stop the menu track; every
                // other menu does the reverse, so the two are not left playing together.
                if (this is LevelResumeScreen || this is WonGameScreen)
                {
                    Game_Manager.Play("Victory PiratesAttack");

                    if (Game_Manager.IsPlayingMusic("GameMenus Failing Defense"))
                        Game_Manager.StopSong("GameMenus Failing Defense");
                }
                else
                {
                    Game_Manager.Play("GameMenus Failing Defense");

                    if (Game_Manager.IsPlayingMusic("Victory PiratesAttack"))
                        Game_Manager.StopSong("Victory PiratesAttack");
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = Screen_Manager.SpriteBatch;
            Viewport viewport = Screen_Manager.GraphicsDevice.Viewport;
            // The rectangle starts one pixel off-screen so the stretched background reaches the
            // left and top edges.
            Rectangle fullscreen = new Rectangle(-1, -1, viewport.Width + 1, viewport.Height + 1);

            spriteBatch.Begin();


            if(backgroundTexture != null)
                spriteBatch.Draw(backgroundTexture, fullscreen, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));



            for (int i = 0; i < menuEntries.Count; i++)
            {               
                Control menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                // Only an ImageButton gets the sword, drawn 80 px to its left, one frame width, so
                // the blade ends where the button starts.
                if (menuEntry is ImageButton && isSelected)
                {
                    // Picks the current frame; at column 2, row 1 the source rectangle is (160,
                    // 50, 80, 50).
                    Rectangle sableAnimado = new Rectangle(saltossablex * 80, saltossabley * 50, 80, 50);
                    spriteBatch.Draw(sable, new Vector2((int)menuEntry.Position.X - 80, (int)menuEntry.Position.Y), sableAnimado, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
                }

                menuEntry.Draw(this, isSelected, gameTime);
            }

            spriteBatch.End();
        }
        #endregion
    }
}
