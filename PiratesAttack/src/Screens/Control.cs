/*
 * A menu entry that shows a text at a position and raises Selected when OnSelectEntry is called.
 * Update moves a 0 to 1 selection value toward 1 while the entry is selected and toward 0 when it
 * is not. Draw uses that value to make the text pulse in size and fades the text with the screen's
 * transition alpha. Subclasses override Draw, GetWidth and GetHeight to show other content.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace PiratesAttack.Screens
{
    class Control
    {
        string text;
        /// <summary>
        /// Kept between 0 and 1 by Update. Protected so that subclasses can read it.
        /// </summary>
        protected float selectionFade;
        Vector2 position;

        /// <summary>
        /// Text to display in the Control.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Draw position
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

       
        #region Events

        
        public event EventHandler<PlayerIndexEventArgs> Selected;


        /// <summary>
        /// Passes the player index to every subscriber. If nothing is subscribed, nothing happens.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion


        public Control(string text)
        {
            this.Text = text;
        }

        public virtual void Update(MenuScreen screen, bool isSelected,
                                                         GameTime gameTime)
        {
            // The fade changes at 4 units per second, so a full fade from 0 to 1 takes 0.25
            // seconds.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        public virtual void Draw(MenuScreen screen, bool isSelected,
                                                        GameTime gameTime)
        {
            Color color = isSelected ? Color.Yellow : Color.White;

            double time = gameTime.TotalGameTime.TotalSeconds;
            // pulsate swings between 0 and 2. At full selection the scale peaks at 1 + 2 * 0.05 *
            // 1 = 1.1. With selectionFade at 0 the scale stays at 1.
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            // Scaling the color by TransitionAlpha fades the text along with the screen's
            // transition.
            color *= screen.TransitionAlpha;

            ScreenManager screenManager = screen.Screen_Manager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            // The origin is half a line down, so Position marks the text's left edge at its
            // vertical center.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            spriteBatch.DrawString(font, Text, position, color, 0,
                                   origin, scale, SpriteEffects.None, 0);
        }

        public virtual int GetHeight(MenuScreen screen)
        {
            return screen.Screen_Manager.Font.LineSpacing;
        }

        public virtual int GetWidth(MenuScreen screen)
        {
            return (int)screen.Screen_Manager.Font.MeasureString(Text).X;
        }

        
        
    }
}
