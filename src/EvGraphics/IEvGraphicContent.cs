namespace Evolution.EvGraphics
{
    /// <summary>
    /// Marks a loaded graphic resource (animation, model, texture, shader) that
    /// Evolution.RegisterGraphicContent keeps track of.
    /// </summary>
    public interface IEvGraphicContent
    {
    }
}
