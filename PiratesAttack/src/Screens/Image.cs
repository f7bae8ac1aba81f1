/*
 * A menu control that draws a texture at Position instead of text. Its reported size is the
 * texture's size. It tints the texture by the screen's transition alpha and does not react to
 * selection.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace PiratesAttack.Screens
{
    class Image : Control
    {
        Texture2D imagen;

        public Texture2D Imagen
        {
            get { return imagen; }
            set { imagen = value; }
        }


        public Image(Texture2D imagen)
            : base("")
        {
            this.imagen = imagen;
        }

        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // TransitionAlpha goes into all three color channels, so the image darkens toward
            // black during transitions instead of becoming transparent.
            screen.Screen_Manager.SpriteBatch.Draw(imagen, Position, new Color(screen.TransitionAlpha, screen.TransitionAlpha, screen.TransitionAlpha));


           
        }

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
