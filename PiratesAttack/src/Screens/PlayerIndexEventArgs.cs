using System;
using Microsoft.Xna.Framework;

namespace PiratesAttack.Screens
{
    /// <summary>
    /// Event arguments naming the player who raised the event.
    /// </summary>
    public class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }
    }
}
