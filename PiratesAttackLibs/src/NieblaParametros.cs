/*
 * Groups fog settings as public fields: an on/off flag, start and end values, and a colour.
 */
using Microsoft.Xna.Framework;

namespace PiratesAttackLibs
{
    public struct NieblaParametros
    {
        public bool FogEnabled;
        public float FogStart;
        public float FogEnd;
        public Color FogColor; 
    }
}
