// Stand-in for XNA 3.1: an XACT sound category. Volume changes are inert.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public struct AudioCategory
    {
        public void SetVolume(float volume)
        {
        }
    }
}
