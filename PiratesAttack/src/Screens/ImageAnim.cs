/*
 * Plays a sprite sheet of equal-sized frames whose size comes from rect. Frames step left to
 * right, then move down a row, and wrap to the top-left cell after the last row. Update advances
 * the frame from elapsed time, and Draw copies the current cell. Width and height report one
 * frame, not the whole texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace PiratesAttack.Screens
{
    class ImageAnim : Image
    {
        Rectangle rect; //Contendra el ancho y alto del sprite segun las dimenciones de la textura
        int saltosx = 0,saltosy=0; //Indica el las cordenadas X y Y del sprite que se esta desplegando actualmente
        float tiempoanim = 0; //Variable para controlar la velocidad de animacion

        public ImageAnim(Texture2D imagen,Rectangle rect )
            : base(imagen)
        {
            this.rect = rect;
        }

        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // Source cell in the sheet. For example, 64x64 frames at column 2, row 1 give (128,
            // 64, 64, 64).
            Rectangle rec = new Rectangle(saltosx*rect.Width, saltosy*rect.Height,rect.Width, rect.Height);

            screen.Screen_Manager.SpriteBatch.Draw(Imagen, Position,rec , new Color(screen.TransitionAlpha, screen.TransitionAlpha, screen.TransitionAlpha));

            
        }

        public override void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            base.Update(screen, isSelected, gameTime);

            // Only the Milliseconds part of the elapsed time is accumulated.
            tiempoanim += gameTime.ElapsedGameTime.Milliseconds; //Se incrmenta el tiempo entre animacion

            //Si el tiempo de anim llega a 40 milisegundo se incrmenta una posicion el eje x si llego a la ultima posicion
            //entonces el eje x vuelve a 0 y el eje y incrmenta una posicion
            //cuando se llega a la ultima posicion de ye tambien se setea en 0 
            if(tiempoanim>40)
            {
                // Resetting to 0 drops any time over 40. For example, with 16 ms frames the total
                // runs 16, 32, 48, so the sprite steps every third frame, about every 48 ms.
                tiempoanim = 0;
                saltosx++;
                // The column count comes from integer division, so a 256-wide sheet with 64-wide
                // frames uses columns 0 to 3. Leftover pixels that do not fill a whole frame are
                // never shown.
                if (saltosx > Imagen.Width / rect.Width - 1)
                {
                    saltosx = 0;
                    saltosy++;
                }

               // Rows follow the same rule. Going past the last row restarts at the first frame.
               if (saltosy> Imagen.Height / rect.Height - 1)
                {
                    saltosx = 0;
                    saltosy = 0;
                }
                
            }

        }

        public override int GetWidth(MenuScreen screen)
        {
            return rect.Width;
        }

        public override int GetHeight(MenuScreen screen)
        {
            return rect.Height;
        }
    }
}
