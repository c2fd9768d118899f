namespace Evolution.EvGameState
{
    /// <summary>
    /// Transition state of a screen in the screen manager.
    /// </summary>
    public enum EvScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
