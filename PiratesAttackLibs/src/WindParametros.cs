/*
 * Groups wind settings as plain public fields: a direction vector plus five floats for wave size,
 * randomness, speed, amount and time.
 */
using Microsoft.Xna.Framework;

namespace PiratesAttackLibs
{
    public struct WindParametros
    {
        public Vector3 WindDirection;
        public float WindWaveSize;
        public float WindRandomness;
        public float WindSpeed;
        public float WindAmount;
        public float WindTime;
    }
}
