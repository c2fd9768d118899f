/*
 * Runs a GPU particle effect whose particles live in one fixed-size circular array, mirrored into
 * a dynamic vertex buffer. Four indices split the ring, in order, into active, new, free and
 * retired zones. CreateParticle writes at the free index, Draw uploads the new zone and draws from
 * active to free as point sprites, and Update moves expired particles to retired and old retired
 * ones to free. Per-particle motion is left to the effect, which receives only the clock, the
 * camera matrices and the viewport height.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Evolution.EvHelpers;
using EvolvA;

namespace Evolution.EvGraphics.EvParticles
{
    class EvParticlesSystem : DrawableGameComponent
    {
        private ContentManager m_content_manager;

        private string m_file_name;

        private EvParticlesSettings m_settings;

        private Effect m_effect;

        private EffectParameter m_effect_parameter_view;

        private EffectParameter m_effect_parameter_projection;

        private EffectParameter m_effect_parameter_viewport_height;

        private EffectParameter m_effect_parameter_time;

        private EvParticlesVertex[] m_particles_array;

        private DynamicVertexBuffer m_vertex_buffer;

        private VertexDeclaration m_vertex_declaration;

        /// <summary>
        /// This is the start of the particles being drawn; each zone ends where the next one
        /// begins.
        /// </summary>
        int m_first_active_particle;

        /// <summary>
        /// This is the start of particles created on the CPU but not yet uploaded to the vertex
        /// buffer.
        /// </summary>
        int m_first_new_particle;

        /// <summary>
        /// This is the next slot CreateParticle writes. The ring counts as full when advancing it
        /// would reach the retired index, so one slot always stays empty.
        /// </summary>
        int m_first_free_particle;

        /// <summary>
        /// This is the start of expired particles the GPU may still read; their time field holds
        /// the draw count at retirement.
        /// </summary>
        int m_first_retired_particle;

        /// <summary>
        /// Seconds since the ring was last empty; both the birth times and the effect's CurrentTime
        /// use this clock.
        /// </summary>
        float m_current_time;

        /// <summary>
        /// Counts Draw calls and is used to age retired particles in frames.
        /// </summary>
        int m_draw_counter;

        public EvParticlesSystem(Game a_game, ContentManager a_content, string a_file_name)
            : base(a_game)
        {
            m_content_manager = a_content;
            m_file_name = a_file_name;
        }

        /// <summary>
        /// The count covers active particles and new ones not yet uploaded, since it runs from the
        /// active index to the free index.
        /// </summary>
        public float ActiveParticlesCount
        {
            get
            {
                if (m_first_active_particle == m_first_free_particle)
                {
                    return 0;
                }

                if (m_first_active_particle < m_first_free_particle)
                {
                    return m_first_free_particle - m_first_active_particle;
                }

                // In the wrapped case, 100 slots with active 90 and free 10 give 100 - 90 + 10 =
                // 20.
                return m_particles_array.Length - m_first_active_particle + m_first_free_particle;

            }
        }

        public float EmmisionDuration
        {
            get
            {
                return m_settings.m_emmission_duration;
            }
        }

        /// <summary>
        /// The particle's lifetime cycle (the max delay we could have between particles) for the given emmiter, in seconds.
        /// </summary>
        public float EmmiterLifeTime
        {
            get
            {
                return m_settings.m_emmiter_life_cycle;
            }
        }

        /// <summary>
        /// True if the emmiter is looping False otherwise.
        /// </summary>
        public bool IsEmmiterLooping
        {
            get
            {
                return m_settings.m_loop;
            }
        }

        public string Name
        {
            get
            {
                return m_file_name;
            }
        }

        public float Period
        {
            get
            {
                return m_settings.m_particle_period;
            }
        }

        public EvParticlesSettings Settings
        {
            get
            {
                return m_settings;
            }
            set
            {
                m_settings = value;
            }
        }

        private void AddParticlesToVertexBuffer()
        {
            // Each vertex takes 32 bytes, the same stride used in LoadContent and Draw, so a byte
            // offset is the index times 32.
            int stride = 32;

            // If there are any particles waiting in the newly added zone,
            // upload them to the vertex buffer.
            if (m_first_new_particle < m_first_free_particle)
            {
                // NoOverwrite lets the driver skip waiting for the GPU. This holds because only
                // the new zone is written, and freed slots wait three draws before reuse.
                m_vertex_buffer.SetData(m_first_new_particle * stride, m_particles_array,
                                                        m_first_new_particle,
                                                        m_first_free_particle - m_first_new_particle,
                                                        stride, SetDataOptions.NoOverwrite);
            }
            else
            {
                // If the newly added particles are wrapped around the end of the
                // circular buffer, we must upload in two chunks.

                m_vertex_buffer.SetData(m_first_new_particle * stride, m_particles_array,
                                                        m_first_new_particle,
                                                        m_particles_array.Length - m_first_new_particle,
                                                        stride, SetDataOptions.NoOverwrite);

                // Example: 100 slots with new 95 and free 3 upload slots 95 to 99, then 0 to 2.
                // When free is 0, the first chunk already reaches the end.
                if (m_first_free_particle > 0)
                {
                    m_vertex_buffer.SetData(0, m_particles_array, 0, m_first_free_particle, stride, SetDataOptions.NoOverwrite);
                }
            }

            // Move the particles we just uploaded from the new to the active queue.
            m_first_new_particle = m_first_free_particle;
        }

        /// <summary>
        /// The particle stays in the new zone until the next Draw uploads it.
        /// </summary>
        public void CreateParticle(Vector3 a_position, Vector3 a_starting_velocity)
        {
            // Figure out where in the circular queue to allocate the new particle.
            int nextFreeParticle = m_first_free_particle + 1;

            if (nextFreeParticle >= m_particles_array.Length)
            {
                nextFreeParticle = 0;
            }

            // If there are no free particles, we just have to give up.
            if (nextFreeParticle == m_first_retired_particle)
            {
                // When the ring is full, the request is dropped rather than overwriting a slot the
                // GPU may still read.
                return;
            }

            // Scale the input velocity range by the emitter parameter.
            a_starting_velocity *= m_settings.m_emitter_velocity;

            //A random speed inside the range scaled by velocity emitter
            float speed = EvRandom.GetRandomFloat(m_settings.m_min_speed, m_settings.m_max_speed);
            // Yaw and pitch pick a random direction within the configured ranges, and speed along
            // it is added to the scaled input velocity.
            double yaw = EvRandom.GetRandomDouble(m_settings.m_min_yaw, m_settings.m_max_yaw);
            double pitch = EvRandom.GetRandomDouble(m_settings.m_min_pitch, m_settings.m_max_pitch);

            //Sin and cos calculation for cache
            float cos_yaw = (float)Math.Cos(yaw);
            // The unit direction is (cos pitch sin yaw, sin pitch, cos yaw cos pitch). Yaw 0 and
            // pitch 0 give (0, 0, 1), so the speed goes into Z and the spawn point moves along Z
            // by the emission distance.
            float sin_yaw = (float)Math.Sin(yaw);
            float cos_pitch = (float)Math.Cos(pitch);
            float sin_pitch = (float)Math.Sin(pitch);

            //Calculate new vector velocity
            a_starting_velocity.X += speed * cos_pitch * sin_yaw;
            a_starting_velocity.Y += speed * sin_pitch;
            a_starting_velocity.Z += speed * cos_yaw * cos_pitch;

            //Offset the position from the point of emission
            a_position.X += m_settings.m_distance_from_point_of_emission * cos_pitch * sin_yaw;
            a_position.Y += m_settings.m_distance_from_point_of_emission * sin_pitch;
            a_position.Z += m_settings.m_distance_from_point_of_emission * cos_yaw * cos_pitch;

            //Set the random color inside range
            Color random_factor = new Color(EvRandom.GetRandomByte(255), EvRandom.GetRandomByte(255), EvRandom.GetRandomByte(255), EvRandom.GetRandomByte(255));

            // The birth time is the clock now; MarkRetiredParticles compares against it to decide
            // when the particle expires.
            m_particles_array[m_first_free_particle].m_position = a_position;
            m_particles_array[m_first_free_particle].m_velocity = a_starting_velocity;
            m_particles_array[m_first_free_particle].m_random_factor = random_factor;
            m_particles_array[m_first_free_particle].m_time = m_current_time;

            // Advancing the free index last is what moves the filled slot into the new zone.
            m_first_free_particle = nextFreeParticle;
        }

        /// <summary>
        /// Only the effect and settings are released here; the vertex buffer and declaration are
        /// released in UnloadContent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_effect != null)
                {
                    m_effect.Dispose();
                    m_effect = null;
                }

                if(m_settings != null)
                {
                    m_settings.Dispose();
                    m_settings = null;
                }
            }

            base.Dispose(disposing);
        }

        public override void Draw(GameTime gameTime)
        {
            // A lost dynamic buffer, as after a device reset, is refilled from the particle
            // array, which still holds every slot.
            if (m_vertex_buffer.IsContentLost)
            {
                m_vertex_buffer.SetData(0, m_particles_array, 0, m_particles_array.Length, 32, SetDataOptions.NoOverwrite);
            }

            // The camera matrices are pushed every draw, even when nothing ends up drawn.
            SetCamera();

            GraphicsDevice graphics_device = base.GraphicsDevice;

            // Uploading must come first, because the draw range runs to the free index and so
            // includes the new zone.
            if (m_first_new_particle != m_first_free_particle)
            {
                AddParticlesToVertexBuffer();
            }

            if (m_first_active_particle != m_first_free_particle)
            {
                SetRenderStates();

                m_effect_parameter_viewport_height.SetValue(graphics_device.Viewport.Height);
                m_effect_parameter_time.SetValue(m_current_time);

                // Stream 0 reads 32-byte vertices, matching the upload stride.
                graphics_device.Vertices[0].SetSource(m_vertex_buffer, 0, 32);
                graphics_device.VertexDeclaration = m_vertex_declaration;
                m_effect.Begin();
                m_effect.CurrentTechnique.Passes[0].Begin();

                // The draw range wraps like the upload: with 100 slots, active 95 and free 3,
                // slots 95 to 99 and then 0 to 2 are drawn.
                if (m_first_active_particle < m_first_free_particle)
                {
                    graphics_device.DrawPrimitives(PrimitiveType.PointList, m_first_active_particle, m_first_free_particle - m_first_active_particle);
                }
                else
                {
                    graphics_device.DrawPrimitives(PrimitiveType.PointList, m_first_active_particle, m_particles_array.Length - m_first_active_particle);

                    if (m_first_free_particle > 0)
                    {
                        graphics_device.DrawPrimitives(PrimitiveType.PointList, 0, m_first_free_particle);
                    }
                }

                m_effect.CurrentTechnique.Passes[0].End();
                m_effect.End();

                // Only point sprites and depth writes are put back; the blend and alpha test
                // states set earlier stay as they are.
                graphics_device.RenderState.PointSpriteEnable = false;
                graphics_device.RenderState.DepthBufferWriteEnable = true;
            }

            // The counter is incremented even when nothing was drawn, so retired particles keep
            // ageing through empty frames.
            m_draw_counter++;
        }

        private void InitializeEffect()
        {
            // The effect comes from the loaded settings, so this must run after they load, and the
            // parameter names must match those the effect declares.
            m_effect = m_settings.m_effect;

            EffectParameterCollection parameters = m_effect.Parameters;
            m_effect_parameter_view = parameters["ViewMatrix"];
            m_effect_parameter_projection = parameters["ProjectionMatrix"];
            m_effect_parameter_viewport_height = parameters["ViewportHeight"];
            m_effect_parameter_time = parameters["CurrentTime"];

            m_effect.CurrentTechnique = m_effect.Techniques[m_settings.m_technique_name];
        }

        public override void Initialize()
        {
                base.Initialize();
        }

        protected override void LoadContent()
        {
            base.LoadContent();

            string particle_effect_path = Path.Combine(EvDirectories.ContentParticlesDirectory, m_file_name);

            m_settings = m_content_manager.Load<EvParticlesSettings>(particle_effect_path);

            // The ring size is fixed at load time by the settings' maximum count.
            m_particles_array = new EvParticlesVertex[m_settings.m_max_particles_count];

            InitializeEffect();

            m_vertex_declaration = new VertexDeclaration(base.GraphicsDevice, EvParticlesVertex.m_vertex_elements);

            int size = 32 * m_particles_array.Length;

            // The buffer holds 32 bytes per particle and is created write-only for point
            // primitives.
            m_vertex_buffer = new DynamicVertexBuffer(base.GraphicsDevice, size, BufferUsage.Points | BufferUsage.WriteOnly);

            // Upload the complete buffer to initialize the lifetime field of each particle.
            int stride = 32;

            m_vertex_buffer.SetData(0, m_particles_array, 0, m_settings.m_max_particles_count, stride, SetDataOptions.NoOverwrite);
        }

        /// <summary>
        /// Helper for checking when active particles have reached the end of
        /// their life. It moves old particles from the active area of the queue
        /// to the retired section.
        /// </summary>
        void MarkRetiredParticles()
        {
            // Life is converted to seconds to match the clock used for birth times.
            float particle_life = (float)m_settings.m_life.TotalSeconds;

            // Only uploaded particles are checked. The loop stops at the first one still alive,
            // since particles sit in birth order. Example: life 2 s, clock 5 s and birth 2.9 s
            // give age 2.1, so that particle retires.
            while (m_first_active_particle != m_first_new_particle)
            {
                // Is this particle old enough to retire?
                float particle_age = m_current_time - m_particles_array[m_first_active_particle].m_time;

                if (particle_age < particle_life)
                {
                    break;
                }

                // Remember the time at which we retired this particle.
                m_particles_array[m_first_active_particle].m_time = m_draw_counter;

                // Advancing with wrap-around moves one particle from the active zone to the
                // retired zone.
                m_first_active_particle++;
                if (m_first_active_particle >= m_particles_array.Length)
                {
                    m_first_active_particle = 0;
                }
            }
        }


        /// <summary>
        /// Helper for checking when retired particles have been kept around long
        /// enough that we can be sure the GPU is no longer using them. It moves
        /// old particles from the retired area of the queue to the free section.
        /// </summary>
        void RemoveRetiredParticles()
        {
            // Example: a particle retired at draw count 10 is still held at count 12, age 2, and
            // is freed at count 13.
            while (m_first_retired_particle != m_first_active_particle)
            {
                // Has this particle been unused long enough that
                // the GPU is sure to be finished with it?
                int age = m_draw_counter - (int)m_particles_array[m_first_retired_particle].m_time;

                // The GPU is never supposed to get more than 2 frames behind the CPU.
                // We add 1 to that, just to be safe in case of buggy drivers that
                // might bend the rules and let the GPU get further behind.
                if (age < 3)
                {
                    break;
                }

                m_first_retired_particle++;
                if (m_first_retired_particle >= m_particles_array.Length)
                {
                    m_first_retired_particle = 0;
                }
            }
        }

        public void SetCamera()
        {
            // The effect uses whatever view and projection the global matrices hold when this
            // runs.
            m_effect_parameter_view.SetValue(Evolution.ViewMatrix);
            m_effect_parameter_projection.SetValue(Evolution.ProjectionMatrix);
        }

        private void SetRenderStates()
        {
            RenderState render_state = base.GraphicsDevice.RenderState;

            // Enable point sprites.
            render_state.PointSpriteEnable = true;
            render_state.PointSizeMax = 256;

            // Set the alpha blend mode.
            render_state.AlphaBlendEnable = true;
            render_state.AlphaBlendOperation = BlendFunction.Add;
            // Blend factors come from the settings, added together by the Add operation.
            render_state.SourceBlend = m_settings.m_source_blend;
            render_state.DestinationBlend = m_settings.m_destination_blend;

            // Set the alpha test mode.
            render_state.AlphaTestEnable = true;
            // Greater than reference 0 discards only fully transparent pixels.
            render_state.AlphaFunction = CompareFunction.Greater;
            render_state.ReferenceAlpha = 0;

            // Enable the depth buffer (so that particles will occlude each other).
            render_state.DepthBufferEnable = true;

            // Disable depth buffer writes (So that we see all particles).
            render_state.DepthBufferWriteEnable = false;
        }

        protected override void UnloadContent()
        {
            // Only the GPU buffers are released here; the effect and settings stay until Dispose.
            if (m_vertex_declaration != null)
            {
                m_vertex_declaration.Dispose();
                m_vertex_declaration = null;
            }

            if (m_vertex_buffer != null)
            {
                m_vertex_buffer.Dispose();
                m_vertex_buffer = null;
            }

            base.UnloadContent();
        }

        public override void Update(GameTime a_game_time)
        {
            // Animate the particle system
            m_current_time += (float)a_game_time.ElapsedGameTime.TotalSeconds;

            // Retiring runs before freeing, so a particle retired in this update has draw age 0
            // and cannot be freed in the same call.
            MarkRetiredParticles();
            RemoveRetiredParticles();

            // With no active or new particles, no stored birth time is in use, so the clock
            // restarts at zero and stays small.
            if (m_first_active_particle == m_first_free_particle)
            {
                m_current_time = 0;
            }

            // Draw counts matter only while retired particles exist, so the counter restarts once
            // none remain.
            if (m_first_retired_particle == m_first_active_particle)
            {
                m_draw_counter = 0;
            }
        }
    }
}
