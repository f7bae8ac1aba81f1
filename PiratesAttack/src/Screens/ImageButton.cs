/*
 * A menu control that draws one of two textures, depending on whether it is selected, and gets its
 * size from the normal texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Screens
{
    class ImageButton : Control
    {
        private Texture2D imagen;
        private Texture2D imagenselected;

        public Texture2D Imagen { get { return imagen; } }
        public Texture2D ImagenSelected { get { return imagenselected; } }

        public ImageButton(Texture2D imagen, Texture2D imagenSelected)
            : base("")
        {
            this.imagen = imagen;
            this.imagenselected = imagenSelected;
        }

        /// <summary>
        /// Draws the image button control.
        /// </summary>
        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // The tint uses TransitionAlpha in all three colour channels, so the image fades in
            // and out with the screen transition.
            if (isSelected)
                screen.Screen_Manager.SpriteBatch.Draw(this.imagenselected, Position, new Color(screen.TransitionAlpha, screen.TransitionAlpha, screen.TransitionAlpha));
            else
                screen.Screen_Manager.SpriteBatch.Draw(this.imagen, Position, new Color(screen.TransitionAlpha, screen.TransitionAlpha, screen.TransitionAlpha));

        }
        /// <summary>
        /// Width and height always come from the unselected image, whatever size the selected one
        /// is.
        /// </summary>
        public override int GetWidth(MenuScreen screen)
        {
            return imagen.Width;
        }
        public override int GetHeight(MenuScreen screen)
        {
            return imagen.Height;
        }
    }
}
