// Stand-in for XNA 3.1: how a cue stops.
namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }
}
