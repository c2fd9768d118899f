// Stand-in for XNA 3.1: the position of an emitter for 3D sound. Inert.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEmitter
    {
        public AudioEmitter()
        {
        }

        public Vector3 Position { get; set; }

        public Vector3 Forward { get; set; }

        public Vector3 Up { get; set; }

        public Vector3 Velocity { get; set; }
    }
}
