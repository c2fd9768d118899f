// Stand-in for XNA 3.1: the XACT audio engine. No sound is played. The engine file must exist,
// as XNA requires; no sound files ship, so the constructor throws and the game runs silent.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine : IDisposable
    {
        bool m_is_disposed;

        public AudioEngine(string settingsFile)
        {
            if (!File.Exists(settingsFile))
            {
                throw new FileNotFoundException("The audio engine settings file was not found.", settingsFile);
            }
        }

        public bool IsDisposed
        {
            get { return m_is_disposed; }
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory();
        }

        public void Update()
        {
        }

        public void Dispose()
        {
            m_is_disposed = true;
        }
    }
}
