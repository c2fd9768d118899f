using Microsoft.Xna.Framework;

namespace Evolution.EvSound
{
    /// <summary>
    /// A source of 3D sound: EvSoundManager3D copies these into an XNA AudioEmitter before
    /// Cue.Apply3D.
    /// </summary>
    public interface EvIAudioEmitter
    {
        Vector3 Position { get; }

        Vector3 Forward { get; }

        Vector3 Up { get; }

        Vector3 Velocity { get; }
    }
}
