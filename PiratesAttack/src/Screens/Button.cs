using Microsoft.Xna.Framework;

namespace PiratesAttack.Screens
{
    /// <summary>
    /// Helper class represents a clickable button menu entry
    /// </summary>
    class Button : Control
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">Text to be displayed</param>
        public Button(string text)
            : base(text)
        { }

        #endregion
    }
}
