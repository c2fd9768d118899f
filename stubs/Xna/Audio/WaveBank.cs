// Stand-in for XNA 3.1: an XACT wave bank, in memory or streamed. The file must exist, as XNA
// requires; nothing is read from it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            if (!File.Exists(nonStreamingWaveBankFilename))
            {
                throw new FileNotFoundException("The wave bank file was not found.", nonStreamingWaveBankFilename);
            }
        }

        public WaveBank(AudioEngine audioEngine, string streamingWaveBankFilename, int offset, short packetsize)
        {
            if (!File.Exists(streamingWaveBankFilename))
            {
                throw new FileNotFoundException("The wave bank file was not found.", streamingWaveBankFilename);
            }
        }

        public void Dispose()
        {
        }
    }
}
