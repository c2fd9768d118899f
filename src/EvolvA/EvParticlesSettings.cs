using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvHelpers;

namespace EvolvA
{
    /// <summary>
    /// Settings of one particle system, read from XML (particles/&lt;name&gt;). Times are in
    /// seconds, angles in radians. The effect is named by m_effect_name, under the shader folder,
    /// and loaded on first use through a content manager of its own, so every settings object
    /// has its own effect, released by Dispose.
    /// </summary>
    public class EvParticlesSettings : IDisposable
    {
        public string m_effect_name;
        public string m_technique_name;
        /// <summary>
        /// Ring size; one slot always stays empty, so at least 2.
        /// </summary>
        public int m_max_particles_count;

        [XmlElement("m_life")]
        public double m_life_in_seconds;

        /// <summary>
        /// Must be greater than 0.
        /// </summary>
        public float m_particle_period;
        public float m_emmission_duration;
        public float m_emmiter_life_cycle;
        public bool m_loop;
        /// <summary>
        /// Share of the emitter's velocity given to each particle, 0 to 1.
        /// </summary>
        public float m_emitter_velocity;
        public float m_min_speed;
        public float m_max_speed;
        public double m_min_yaw;
        public double m_max_yaw;
        public double m_min_pitch;
        public double m_max_pitch;
        public float m_distance_from_point_of_emission;
        public Blend m_source_blend;
        public Blend m_destination_blend;

        private ContentManager m_content_manager;
        private Effect m_loaded_effect;

        [XmlIgnore]
        public TimeSpan m_life
        {
            get { return TimeSpan.FromSeconds(m_life_in_seconds); }
        }

        [XmlIgnore]
        public Effect m_effect
        {
            get
            {
                if (m_loaded_effect == null)
                {
                    m_content_manager = new ContentManager(global::Evolution.Evolution.ScreenManager.Game.Services);
                    m_loaded_effect = m_content_manager.Load<Effect>(Path.Combine(EvDirectories.ContentShaderDirectory, m_effect_name));
                }
                return m_loaded_effect;
            }
        }

        /// <summary>
        /// Unloads the effect.
        /// </summary>
        public void Dispose()
        {
            if (m_content_manager != null)
            {
                m_content_manager.Unload();
                m_content_manager = null;
            }
            m_loaded_effect = null;
        }
    }
}
