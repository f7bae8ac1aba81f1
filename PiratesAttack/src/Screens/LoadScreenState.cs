/*
 * Three load states, PorCargar, Cargando and Cargado, declared in that order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Screens
{
    enum LoadScreenState
    {
        PorCargar,
        Cargando,
        Cargado
    }
}
