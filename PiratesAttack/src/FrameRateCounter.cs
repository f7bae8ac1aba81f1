/*
 * Update adds up game time, and once more than a second has gathered it stores the number of Draw
 * calls seen since then in the static GameManager.frameRate and starts counting again; Draw counts
 * itself and prints the last stored value near the top-left corner, so the figure shown is always
 * the previous second's count.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack
{
    /// <summary>
    /// Cuenta las imagenes dibujadas cada segundo en GameManager.frameRate y lo muestra.
    /// </summary>
    public class FrameRateCounter : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        SpriteFont font;
        int frameCounter;
        TimeSpan elapsedTime = TimeSpan.Zero;

        public FrameRateCounter(Game game)
            : base(game)
        { }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("Content/Fonts/menufont");
        }

        public override void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;
            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Taking off one second instead of zeroing keeps the remainder, so 1.016 s leaves
                // 0.016 s toward the next second.
                elapsedTime -= TimeSpan.FromSeconds(1);
                GameManager.frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Counting in Draw rather than Update measures frames actually drawn.
            frameCounter++;
            spriteBatch.Begin();
            spriteBatch.DrawString(font, "FPS: " + GameManager.frameRate, new Vector2(20, 20), Color.White);
            spriteBatch.End();
        }
    }
}
