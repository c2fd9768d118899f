namespace EvolvA
{
    /// <summary>
    /// Marks an object whose public fields the EvReflectionHelper debug overlay lists and edits.
    /// </summary>
    public interface IEvReflectionable
    {
    }
}
