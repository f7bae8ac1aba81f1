/*
 * An image button that also keeps a checked state, with a small indicator image drawn over its
 * right side. OnCheckedEntry flips the state and then raises CheckedChange.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Screens
{
    class ImageCheckButton : ImageButton
    {

        private Texture2D imagenUnchecked;
        private Texture2D imagenChecked;
        private bool isChecked;

        /// <summary>
        /// Event raised when the checked state changes.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> CheckedChange;

        public Texture2D ImagenUnchecked { get { return imagenUnchecked; } }
        public Texture2D ImagenChecked { get { return imagenChecked; } }
        public bool IsChecked { get { return isChecked; } }

        public ImageCheckButton(bool isChecked, Texture2D imagen, Texture2D imagenSelected, Texture2D imagenUnchecked, Texture2D imagenChecked)
            : base(imagen, imagenSelected)
        {
            this.isChecked = isChecked;

            this.imagenUnchecked = imagenUnchecked;
            this.imagenChecked = imagenChecked;


        }

        /// <summary>
        /// Method for raising the CheckedChange event.
        /// </summary>
        protected internal virtual void OnCheckedEntry(PlayerIndex playerIndex)
        {
            // The state flips before the event is raised, so handlers that read IsChecked see the
            // new value. With no subscribers, only the flip happens.
            isChecked = !isChecked;
            if (CheckedChange != null)
                CheckedChange(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// Draws the image button control.
        /// </summary>
        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // The button image is drawn first, so the indicator drawn after it appears on top.
            base.Draw(screen, isSelected, gameTime);
            SpriteBatch batch = screen.Screen_Manager.SpriteBatch;



            // The indicator is placed 25 pixels in from the right edge of the button and 20 down.
            // With Position (100, 50), a button 300 wide and an indicator 40 wide, it is drawn at
            // (335, 70).
            if (isChecked)
                batch.Draw(imagenChecked, new Vector2(Position.X + Imagen.Width - (imagenChecked.Width + 25), Position.Y + 20),
                           new Color(screen.TransitionAlpha, screen.TransitionAlpha, screen.TransitionAlpha));
            else
                batch.Draw(imagenUnchecked, new Vector2(Position.X + Imagen.Width - (imagenChecked.Width + 25), Position.Y + 20),
                           new Color(screen.TransitionAlpha, screen.TransitionAlpha, screen.TransitionAlpha));

        }
    }
}
