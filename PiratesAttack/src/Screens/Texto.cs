/*
 * Draws a menu text item that pulses in size while selectionFade is above 0 and fades with the
 * screen transition, with an optional shadow drawn first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PiratesAttack.Screens
{
   class Texto:Control
    {
       private Color color;
        private bool sombra;

        public Texto(string text,Color color,bool conSombra) : base(text)
        {
            this.color = color;
            sombra = conSombra;
        }
        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {

            double time = gameTime.TotalGameTime.TotalSeconds;


            // This sine wave ranges from 0 to 2 and repeats about every 1.05 seconds. With
            // selectionFade at 1, the scale therefore swings between 1 and 1.1.
            float pulsate = (float)Math.Sin(time * 6) + 1;
            

            float scale = 1 + pulsate * 0.05f * selectionFade;

            
             Color fadedColor = color * screen.TransitionAlpha;

            ScreenManager screenManager = screen.Screen_Manager;


            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;
           
            

            Vector2 origin = new Vector2(0, font.LineSpacing / 2);
            // Half the line spacing centres the text vertically on Position. The extra pixel moves
            // the shadow one pixel up and left, and its colour ignores TransitionAlpha.
            Vector2 shadowOrigin = new Vector2(1, font.LineSpacing/2+1);

            if(sombra)
            spriteBatch.DrawString(font, Text, Position, new Color(33,33,33,155), 0,
                                   shadowOrigin, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, Text, Position, fadedColor, 0,
                                   origin, scale, SpriteEffects.None, 0);


        }


    }
 

}
