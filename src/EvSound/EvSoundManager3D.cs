/*
 * Game component wrapping an XNA audio engine with one wave bank, one sound bank, an optional
 * streamed wave bank and one music cue. Initialize loads the engine and banks from the sound
 * content directory and swallows any failure, leaving the fields null, and the methods check them
 * before use. Play3DCue takes a Cue3D wrapper from a pool, pairs a new cue with the caller's
 * emitter and tracks it. Update moves the listener to the camera, re-applies 3D positions to
 * playing cues, returns stopped ones to the pool, then ticks the engine.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using Evolution.EvCameras;
using Evolution.EvHelpers;


namespace Evolution.EvSound
{
    public class EvSoundManager3D : GameComponent
    {
        /// <summary>
        /// Null when Initialize failed; IsSoundEngineNull exposes that.
        /// </summary>
        AudioEngine m_sound_engine;
        WaveBank m_waves_bank;
        WaveBank m_streamed_wave_bank;
        /// <summary>
        /// Compared case-insensitively by SetStreamedWaveBank so the same bank is not reloaded.
        /// </summary>
        string m_streamed_wave_file_name;
        SoundBank m_sounds_bank;
        Cue m_music_cue;

        AudioListener m_listener = new AudioListener();
        /// <summary>
        /// One scratch emitter is filled from each cue's EvIAudioEmitter before Apply3D, so a
        /// single AudioEmitter serves all cues.
        /// </summary>
        AudioEmitter m_emitter = new AudioEmitter();

        /// <summary>
        /// A Cue3D sits in the active list while its cue plays and goes back to the pool once
        /// stopped.
        /// </summary>
        List<Cue3D> m_active_cues_list = new List<Cue3D>();
        Stack<Cue3D> m_cue_pool = new Stack<Cue3D>();


        internal bool IsSoundEngineNull
        {
            get { return m_sound_engine == null; }
        }

        public AudioListener Listener
        {
            get { return m_listener; }
        }


        public EvSoundManager3D(Game game) : base(game)
        {
        }


        public override void Initialize()
        {
            // The empty catch keeps whatever loaded before the failure: if the wave bank fails,
            // the engine exists but both banks stay null.
            try
            {
                m_sound_engine = new AudioEngine(System.IO.Path.Combine(EvDirectories.ContentSoundDirectory, "pet_sounds.xgs"));
                m_waves_bank = new WaveBank(m_sound_engine, System.IO.Path.Combine(EvDirectories.ContentSoundDirectory, "Wave Bank.xwb"));
                m_sounds_bank = new SoundBank(m_sound_engine, System.IO.Path.Combine(EvDirectories.ContentSoundDirectory, "Sound Bank.xsb"));
            }
            catch
            {
            }

            base.Initialize();
        } // Initialize()


        protected override void Dispose(bool disposing)
        {
            try
            {
                // Banks are released before the engine they were created with.
                if (disposing)
                {
                    if (m_sounds_bank != null)
                    {
                        m_sounds_bank.Dispose();
                        m_sounds_bank = null;
                    }

                    if (m_waves_bank != null)
                    {
                        m_waves_bank.Dispose();
                        m_waves_bank = null;
                    }

                    if (m_streamed_wave_bank != null)
                    {
                        m_streamed_wave_bank.Dispose();
                        m_streamed_wave_bank = null;
                    }

                    if (m_sound_engine != null && !m_sound_engine.IsDisposed)
                    {
                        m_sound_engine.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        } // Dispose()


        /// <summary>
        /// The old bank is disposed even when there is no engine, which leaves m_waves_bank null.
        /// </summary>
        public void SetWaveBank(string a_wave_file_name)
        {
            if (m_waves_bank != null)
            {
                m_waves_bank.Dispose();
                m_waves_bank = null;
            }

            if (m_sound_engine != null)
            {
                m_waves_bank = new WaveBank(m_sound_engine, System.IO.Path.Combine(EvDirectories.ContentSoundDirectory, a_wave_file_name));
            }
        } // SetWaveBank()


        public void SetVolume(string a_category_name, float a_value)
        {
            if (m_sound_engine != null)
            {
                m_sound_engine.GetCategory(a_category_name).SetVolume(a_value);
            }
        } // SetVolume()


        /// <summary>
        /// Returns true whenever the name differs, even if no engine exists to load it, and false
        /// for a case-insensitive match such as "Music.xwb" against "music.XWB"; the first call
        /// compares against null and so proceeds.
        /// </summary>
        public bool SetStreamedWaveBank(string a_wave_file_name)
        {
            if (string.Compare(m_streamed_wave_file_name, a_wave_file_name, true) != 0)
            {
                if (m_streamed_wave_bank != null)
                {
                    m_streamed_wave_bank.Dispose();
                    m_streamed_wave_bank = null;
                }

                m_streamed_wave_file_name = a_wave_file_name;

                if (m_sound_engine != null)
                {
                    // Streaming WaveBank constructor with offset 0 and packet size 16.
                    m_streamed_wave_bank = new WaveBank(m_sound_engine, System.IO.Path.Combine(EvDirectories.ContentSoundDirectory, a_wave_file_name), 0, 16);
                }

                return true;
            }

            return false;
        } // SetStreamedWaveBank()


        public override void Update(GameTime a_game_time)
        {
            m_listener.Forward = EvCameraManager.Forward;
            m_listener.Position = EvCameraManager.Position;
            m_listener.Up = EvCameraManager.Up;
            m_listener.Velocity = Vector3.Zero;

            // The index advances only when a cue is kept, because RemoveAt shifts later items
            // down: with [stopped A, playing B], A is removed, B moves to index 0 and is applied
            // next.
            int l_index = 0;
            while (l_index < m_active_cues_list.Count)
            {
                Cue3D l_cue = m_active_cues_list[l_index];

                // A stopped cue is disposed and its wrapper pooled; the wrapper keeps its old
                // emitter reference until reused.
                if (l_cue.m_cue.IsStopped)
                {
                    l_cue.m_cue.Dispose();
                    m_cue_pool.Push(l_cue);
                    m_active_cues_list.RemoveAt(l_index);
                }
                else
                {
                    Apply3D(l_cue);
                    l_index++;
                }
            } // while

            // The engine ticks after positions are applied so this frame's 3D settings are used.
            if (m_sound_engine != null)
            {
                m_sound_engine.Update();
            }

            base.Update(a_game_time);
        } // Update()


        private void Apply3D(Cue3D a_cue)
        {
            m_emitter.Position = a_cue.m_emitter.Position;
            m_emitter.Forward = a_cue.m_emitter.Forward;
            m_emitter.Up = a_cue.m_emitter.Up;
            m_emitter.Velocity = a_cue.m_emitter.Velocity;

            a_cue.m_cue.Apply3D(m_listener, m_emitter);
        } // Apply3D()


        /// <summary>
        /// Returns null when there is no sound bank or when GetCue or Play throws.
        /// </summary>
        public Cue Play2DCue(string a_cue_name)
        {
            Cue l_cue = null;

            try
            {
                if (m_sounds_bank != null)
                {
                    l_cue = m_sounds_bank.GetCue(a_cue_name);
                    l_cue.Play();
                }

                return l_cue;
            }
            catch
            {
                return null;
            }
        } // Play2DCue()


        public Cue Play3DCue(string a_cue_name, EvIAudioEmitter an_emitter)
        {
            // With 3D sounds turned off the cue plays flat and is not tracked for updates.
            if (Evolution.ScreenManager.PartyGlobal.m_no_3d_sounds)
            {
                return Play2DCue(a_cue_name);
            }

            Cue3D l_cue = null;

            // Unlike Play2DCue there is no catch, so a failing GetCue or Play throws to the
            // caller.
            if (m_sounds_bank != null)
            {
                if (m_cue_pool.Count > 0)
                {
                    l_cue = m_cue_pool.Pop();
                }
                else
                {
                    l_cue = new Cue3D();
                }

                l_cue.m_cue = m_sounds_bank.GetCue(a_cue_name);
                l_cue.m_emitter = an_emitter;

                // Position is applied before Play so the cue starts already placed relative to the
                // listener.
                Apply3D(l_cue);

                l_cue.m_cue.Play();

                m_active_cues_list.Add(l_cue);

                return l_cue.m_cue;
            }

            return null;
        } // Play3DCue()


        /// <summary>
        /// Returns null on any exception; m_music_cue stays null when there is no sound bank.
        /// </summary>
        public Cue PlayGameMusic(string a_cue_name)
        {
            try
            {
                // Only a music cue that is still playing is stopped; the previous cue is then disposed.
                if (m_music_cue != null && !m_music_cue.IsDisposed)
                {
                    if (m_music_cue.IsPlaying)
                    {
                        m_music_cue.Stop(AudioStopOptions.Immediate);
                    }
                    m_music_cue.Dispose();
                    m_music_cue = null;
                }

                if (m_sounds_bank != null)
                {
                    m_music_cue = m_sounds_bank.GetCue(a_cue_name);
                    m_music_cue.Play();
                }

                return m_music_cue;
            }
            catch
            {
                return null;
            }
        } // PlayGameMusic()


        /// <summary>
        /// Pooled pair of a playing cue and the emitter whose position drives it each Update.
        /// </summary>
        private class Cue3D
        {
            public Cue m_cue;
            public EvIAudioEmitter m_emitter;
        } // Cue3D

    } // EvSoundManager3D
}
