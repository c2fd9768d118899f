// Stand-in for XNA 3.1: an XACT cue. It plays nothing: once played it is stopped at once, so the
// game's waits for a cue to end finish.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public sealed class Cue : IDisposable
    {
        bool m_is_stopped;
        bool m_is_disposed;

        internal Cue()
        {
        }

        public bool IsCreated
        {
            get { return !m_is_disposed; }
        }

        public bool IsPlaying
        {
            get { return false; }
        }

        public bool IsStopped
        {
            get { return m_is_stopped; }
        }

        public bool IsDisposed
        {
            get { return m_is_disposed; }
        }

        public void Play()
        {
            m_is_stopped = true;
        }

        public void Stop(AudioStopOptions options)
        {
            m_is_stopped = true;
        }

        public void Apply3D(AudioListener listener, AudioEmitter emitter)
        {
        }

        public void Dispose()
        {
            m_is_disposed = true;
            m_is_stopped = true;
        }
    }
}
