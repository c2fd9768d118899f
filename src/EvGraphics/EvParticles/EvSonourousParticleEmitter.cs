/*
 * Particle emitter that also plays a positional sound cue, passing itself to the sound manager as
 * the audio emitter so the sound sits at the emitter's last position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Evolution.EvSound;

namespace Evolution.EvGraphics.EvParticles
{
    internal class EvSonourousParticleEmitter : EvParticlesEmitter, EvIAudioEmitter
    {
        public EvSonourousParticleEmitter(EvParticlesSystem a_particles_system, string a_sound_name) : base(a_particles_system)
        {
            m_sound_cue_name = a_sound_name;
        }

        /// <summary>
        /// The cue starts only when a sound name was given and a sound manager exists; otherwise
        /// only the particles start.
        /// </summary>
        public override void Start(Vector3 a_position)
        {
            if (m_sound_cue_name != null && Evolution.SoundManager != null)
            {
                m_sound_cue = Evolution.SoundManager.Play3DCue(m_sound_cue_name, this);
            }
            base.Start (a_position);
        }
        
        public override void Stop ()
        {
            // The cue is stopped immediately and dropped only while it is alive and playing; a
            // finished cue stays referenced until the next Start replaces it.
            if (m_sound_cue != null && !m_sound_cue.IsDisposed && m_sound_cue.IsPlaying)
            {
                m_sound_cue.Stop (AudioStopOptions.Immediate);
                m_sound_cue = null;
            }
            base.Stop ();
        }
        
        public Vector3 Position
        {
            get
            { 
                return m_old_position; 
            }
        }
        
        /// <summary>
        /// Orientation is fixed and velocity is zero, so Position is the only value that varies for
        /// the sound.
        /// </summary>
        public Vector3 Forward
        {
            get 
            { 
                return Vector3.Forward; 
            }
        }

        public Vector3 Up
        {
            get 
            { 
                return Vector3.Up;
            }
        }

        public Vector3 Velocity
        {
            get 
            { 
                return Vector3.Zero;
            }
        }
        
        String m_sound_cue_name;
        Cue m_sound_cue;
    }
}
