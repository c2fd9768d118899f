// Stand-in for XNA 3.1: an XACT sound bank. The file must exist, as XNA requires; every cue it
// gives is silent.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("The sound bank file was not found.", filename);
            }
        }

        public Cue GetCue(string name)
        {
            return new Cue();
        }

        public void Dispose()
        {
        }
    }
}
