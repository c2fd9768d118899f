/*
 * Turns each frame's elapsed time into a steady stream of particle creations on one
 * EvParticlesSystem, spaced by that system's Period. Start opens an emission cycle, Update is then
 * called every frame with the emitter's new position, and Stop ends the cycle. Leftover time that
 * is too short for another particle is carried into the next Update. While the emitter moves,
 * particles are spread along the path from the last position to the new one.
 */
#pragma warning disable 1591

#region Using directives
using Microsoft.Xna.Framework;
#endregion

namespace Evolution
{
    namespace EvGraphics
    {
        namespace EvParticles
        {
            /// <summary>
            /// An emitter works in conjuction with a EvParticlesSystem.
            /// </summary>
            internal class EvParticlesEmitter
            {
                /// <summary>
                /// Multiplier on the emission period when the global high-particles option is off,
                /// so about one particle is made for every five.
                /// </summary>
                int LOW_PARTICLES_COEFF = 5;
                #region Variables
                EvParticlesSystem m_particles_system;
                /// <summary>
                /// float.MaxValue marks a stopped emitter; Start replaces it with the current total
                /// game time and Stop puts it back.
                /// </summary>
                float m_start_cycle_time = float.MaxValue;
                float m_particle_period;
                protected Vector3 m_old_position;
                float m_time_remaining;
                #endregion
                #region Properties
                public bool IsPlaying
                {
                    get
                    {
                        // Playing means a cycle start time is set, even if the emission window of
                        // that cycle has already ended.
                        return !( m_start_cycle_time == float.MaxValue );
                    }
                }
                #endregion
                #region Constructor
                /// <summary>
                /// Initialization. The particle system is initialized by the instanciation of the EvParticlesSystem class
                /// </summary>
                public EvParticlesEmitter( EvParticlesSystem a_particles_system )
                {
                    m_particles_system = a_particles_system;
                }
                #endregion
                #region Emission Control
                /// <summary>
                /// Control the particle emission
                /// </summary>
                /// <param name="a_game_time">Game time</param>
                /// <param name="a_new_position">New emitter position</param>
                public void Update( GameTime a_game_time, Vector3 a_new_position )
                {
                    // While stopped, no particles are made, but the position is still recorded
                    // below.
                    if ( m_start_cycle_time != float.MaxValue )
                    {
                        float l_time_elapsed = (float)a_game_time.ElapsedGameTime.TotalSeconds;
                        // The period is read from the system on every Update, so changes to Period
                        // take effect on the next frame.
                        m_particle_period = m_particles_system.Period;
                        if ( Evolution.ScreenManager.PartyGlobal.m_particles_high == false )
                        {
                            m_particle_period *= LOW_PARTICLES_COEFF;
                        }
                        float l_total_time = (float)a_game_time.TotalGameTime.TotalSeconds;
                        // For a looping system, a cycle older than EmmiterLifeTime starts over at
                        // the current time, which opens a new emission window.
                        if ( m_particles_system.IsEmmiterLooping == true &&
                             ( l_total_time - m_start_cycle_time > m_particles_system.EmmiterLifeTime ) )
                        {
                            m_start_cycle_time = l_total_time;
                        }
                        // Particles are only made during the first EmmisionDuration seconds of a
                        // cycle, and never on a frame with zero elapsed time, which would divide
                        // by zero below.
                        if ( ( l_total_time - m_start_cycle_time ) < m_particles_system.EmmisionDuration &&
                             l_time_elapsed > 0f )
                        {
                            // Time still to be spent on particles: the carry from the last frame
                            // plus this frame's time. Example: period 0.1, carry 0.05, elapsed 0.2
                            // gives 0.25.
                            float l_add_time_remaining = m_time_remaining + l_time_elapsed;
                            // Offset of the next particle inside this frame, starting negative by
                            // the carry, so the first particle lands one period after the previous
                            // one. In the example it starts at -0.05.
                            float l_ini_time_remaining = -m_time_remaining;
                            if ( a_new_position != m_old_position )
                            {
                                // Velocity given to each new particle: this frame's displacement
                                // divided by its duration.
                                Vector3 l_emitter_speed = ( a_new_position - m_old_position ) / l_time_elapsed;
                                // Pendant que reste du temps pour finir un segment
                                while ( l_add_time_remaining > m_particle_period )
                                {
                                    // Calcul du temps restant apres particule courante
                                    l_ini_time_remaining += m_particle_period;
                                    l_add_time_remaining -= m_particle_period;
                                    // Fraction of the way along this frame's path. In the example
                                    // the loop gives 0.05/0.2 = 0.25 and then 0.15/0.2 = 0.75,
                                    // emits two particles, and leaves 0.05.
                                    float l_time_percent = l_ini_time_remaining / l_time_elapsed;
                                    Vector3 l_particle_position = Vector3.Lerp( m_old_position, a_new_position, l_time_percent );
                                    // Creation particule courante
                                    m_particles_system.CreateParticle( l_particle_position, l_emitter_speed );
                                }
                            }
                            else
                            {
                                // Suite au premier while
                                while ( l_add_time_remaining > m_particle_period )
                                {
                                    // Calcul du temps restant apres particule courante
                                    l_ini_time_remaining += m_particle_period;
                                    // A still emitter makes the same count of particles, all at
                                    // the old position with zero velocity.
                                    l_add_time_remaining -= m_particle_period;
                                    m_particles_system.CreateParticle( m_old_position, Vector3.Zero );
                                }
                            }
                            // The strict comparison means an exact multiple leaves a full period
                            // in the carry, and that particle is made on the next frame.
                            m_time_remaining = l_add_time_remaining;
                        }
                    }
                    // Saved on every call, so the next frame's path starts here.
                    m_old_position = a_new_position;
                }
                /// <summary>
                /// Start particle emission.
                /// </summary>
                public virtual void Start( Vector3 a_position )
                {
                    // Uses the global game timer, on the same scale as the total game time that
                    // Update compares against.
                    m_start_cycle_time = (float)Evolution.GameTimer.TotalGameTime.TotalSeconds;
                    m_particles_system.Visible = true;
                    m_old_position = a_position;
                }
                public virtual void Stop()
                {
                    Stop( true );
                }
                public virtual void Stop( bool a_visible_flag )
                {
                    // Stop() keeps the system visible; Stop(false) also hides it.
                    m_start_cycle_time = float.MaxValue;
                    m_particles_system.Visible = a_visible_flag;
                }
                #endregion
            }
        }
    }
}
#pragma warning restore 1591
