namespace PiratesAttack.Screens
{
    /// <summary>
    /// Cada una de las posibles transcisiones de los screen
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// Order runs from appearing, to shown, to leaving, to not shown.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
