namespace EvolvA
{
    /// <summary>
    /// Handler of EvAnimationClip.NewAnimationEndedEvents; sender is the clip that ended.
    /// </summary>
    public delegate void AnimationEventHandler(object sender, EvAnimationEventArgs e);
}
