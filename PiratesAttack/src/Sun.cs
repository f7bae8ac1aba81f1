using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttack.Screens;

namespace PiratesAttack.Sun
{
    /// <summary>
    /// The sun of the level: sunPosition is the light that the terrain, ships, balls and water
    /// use. It stands still over the sea and nothing draws it.
    /// </summary>
    public class Sun
    {
        /// <summary>
        /// Height of the sun over the water.
        /// </summary>
        const float Altura = 400f;

        public Vector3 sunPosition;

        /// <summary>
        /// x and z place the sun over the sea; the effect is not used, since no one draws the sun.
        /// </summary>
        public Sun(GameScreen screen, Effect effect, float x, float z)
        {
            sunPosition = new Vector3(x, Altura, z);
        }

        public void IniciarSunLevel(GameScreen screen)
        {
        }

        public void Update(GameTime gameTime)
        {
        }
    }
}
