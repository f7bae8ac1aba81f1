/*
 * A menu control that draws its textures in a row from Position: button icons and their captions
 * as pairs (icon, caption, icon, caption...), or a single image. An icon is followed by a small gap
 * and a caption by a wide one. Each texture is centred on the row's height, the tallest texture,
 * and tinted by the screen's transition alpha.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Screens
{
    class PadsInfo : Control
    {
        List<Texture2D> textures;

        public PadsInfo(List<Texture2D> textures)
            : base("")
        {
            this.textures = textures;
        }

        /// <summary>
        /// Gap after the texture at index i.
        /// </summary>
        static int Gap(int i)
        {
            return i % 2 == 0 ? 5 : 30;
        }

        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            Color color = new Color(screen.TransitionAlpha, screen.TransitionAlpha, screen.TransitionAlpha);
            int height = GetHeight(screen);
            float x = Position.X;

            for (int i = 0; i < textures.Count; i++)
            {
                screen.Screen_Manager.SpriteBatch.Draw(textures[i], new Vector2(x, Position.Y + (height - textures[i].Height) / 2), color);
                x += textures[i].Width + Gap(i);
            }
        }

        public override int GetWidth(MenuScreen screen)
        {
            int width = 0;

            for (int i = 0; i < textures.Count; i++)
                width += textures[i].Width + (i < textures.Count - 1 ? Gap(i) : 0);

            return width;
        }

        public override int GetHeight(MenuScreen screen)
        {
            int height = 0;

            foreach (Texture2D t in textures)
                height = System.Math.Max(height, t.Height);

            return height;
        }
    }
}
