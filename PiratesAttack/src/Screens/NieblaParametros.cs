/*
 * Value type bundling a fog switch, start and end values, and a colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace PiratesAttack.Screens
{

	public struct NieblaParametros {
		public bool FogEnabled;
        public float FogStart;
        public float FogEnd;
		public Color FogColor;
		}
}
