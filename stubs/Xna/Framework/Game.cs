// Stand-in for XNA 3.1: Game, the game loop of the headless host.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.StandIn;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        /// <summary>Set by the GraphicsDeviceManager constructor.</summary>
        internal GraphicsDeviceManager graphicsDeviceManager;

        private GameServiceContainer m_services = new GameServiceContainer();
        private GameComponentCollection m_components = new GameComponentCollection();
        private ContentManager m_content;

        /// <summary>Components added before the game was initialized, waiting for Initialize.</summary>
        private List<IGameComponent> m_not_initialized = new List<IGameComponent>();
        private bool m_initialized;
        private volatile bool m_exit_requested;
        private bool m_reset_elapsed_time;
        private bool m_fixed_time_step = true;

        public Game()
        {
            m_content = new ContentManager(m_services);
            m_components.ComponentAdded += OnComponentAdded;
            m_components.ComponentRemoved += OnComponentRemoved;
        }

        public GameComponentCollection Components
        {
            get { return m_components; }
        }

        public GameServiceContainer Services
        {
            get { return m_services; }
        }

        public ContentManager Content
        {
            get { return m_content; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceManager == null ? null : graphicsDeviceManager.GraphicsDevice; }
        }

        /// <summary>The headless host has no window to lose the focus: always true.</summary>
        public bool IsActive
        {
            get { return true; }
        }

        /// <summary>Stored only: the loop always runs one Update per frame.</summary>
        public bool IsFixedTimeStep
        {
            get { return m_fixed_time_step; }
            set { m_fixed_time_step = value; }
        }

        /// <summary>
        /// Creates the device, initializes the game, then runs frames until Exit is called or the
        /// input commands are used up.
        /// </summary>
        public void Run()
        {
            if (graphicsDeviceManager != null)
                graphicsDeviceManager.CreateDevice();

            Initialize();

            Commands.Start();

            TimeSpan l_frame_period = Host.FrameTime;
            Stopwatch l_clock = Stopwatch.StartNew();
            TimeSpan l_last_real = TimeSpan.Zero;
            TimeSpan l_total_real = TimeSpan.Zero;
            TimeSpan l_total_game = TimeSpan.Zero;
            TimeSpan l_next_frame = TimeSpan.Zero;
            long l_frame = 0;

            while (!m_exit_requested)
            {
                l_frame++;

                TimeSpan l_elapsed_real;
                if (Host.RealTime)
                {
                    TimeSpan l_now = l_clock.Elapsed;
                    l_elapsed_real = l_now - l_last_real;
                    l_last_real = l_now;
                }
                else
                {
                    l_elapsed_real = Host.FrameTime;
                }
                TimeSpan l_elapsed = l_elapsed_real;
                if (m_reset_elapsed_time)
                {
                    l_elapsed = TimeSpan.Zero;
                    m_reset_elapsed_time = false;
                }
                l_total_real += l_elapsed_real;
                l_total_game += l_elapsed;

                // The input state is fixed for the whole frame.
                if (Commands.BeginFrame(l_total_game))
                    Exit();

                GameTime l_game_time = new GameTime(l_total_real, l_elapsed_real, l_total_game, l_elapsed);
                Update(l_game_time);
                if (BeginDraw())
                {
                    Draw(l_game_time);
                    EndDraw();
                }
                FrameLog.EndFrame(l_frame, l_total_game);

                if (Host.RealTime)
                {
                    // Frames are due every period; after a long frame the schedule starts again.
                    l_next_frame += l_frame_period;
                    TimeSpan l_wait = l_next_frame - l_clock.Elapsed;
                    if (l_wait > TimeSpan.Zero)
                        Thread.Sleep(l_wait);
                    else if (l_wait < -l_frame_period)
                        l_next_frame = l_clock.Elapsed;
                }
            }
        }

        /// <summary>Ends the loop after the current frame.</summary>
        public void Exit()
        {
            m_exit_requested = true;
        }

        /// <summary>The next frame's elapsed time is zero.</summary>
        public void ResetElapsedTime()
        {
            m_reset_elapsed_time = true;
        }

        /// <summary>Initializes the components added so far, then loads the content.</summary>
        protected virtual void Initialize()
        {
            // Components added while this runs join the list and are initialized in turn.
            while (m_not_initialized.Count > 0)
            {
                IGameComponent l_component = m_not_initialized[0];
                m_not_initialized.RemoveAt(0);
                l_component.Initialize();
            }
            m_initialized = true;
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>Updates the enabled IUpdateable components in UpdateOrder.</summary>
        protected virtual void Update(GameTime gameTime)
        {
            List<IUpdateable> l_updateables = m_components.OfType<IUpdateable>().OrderBy(c => c.UpdateOrder).ToList();
            foreach (IUpdateable l_component in l_updateables)
            {
                // A component removed earlier in this frame is not updated any more.
                if (l_component.Enabled && m_components.Contains((IGameComponent)l_component))
                    l_component.Update(gameTime);
            }
        }

        protected virtual bool BeginDraw()
        {
            return true;
        }

        /// <summary>Draws the visible IDrawable components in DrawOrder.</summary>
        protected virtual void Draw(GameTime gameTime)
        {
            List<IDrawable> l_drawables = m_components.OfType<IDrawable>().OrderBy(c => c.DrawOrder).ToList();
            foreach (IDrawable l_component in l_drawables)
            {
                if (l_component.Visible && m_components.Contains((IGameComponent)l_component))
                    l_component.Draw(gameTime);
            }
        }

        protected virtual void EndDraw()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Disposes the components, unloads the game's content, then disposes the device.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (IGameComponent l_component in m_components.ToArray())
                {
                    IDisposable l_disposable = l_component as IDisposable;
                    if (l_disposable != null)
                        l_disposable.Dispose();
                }
                if (m_initialized)
                {
                    m_initialized = false;
                    UnloadContent();
                }
                if (graphicsDeviceManager != null)
                    graphicsDeviceManager.Dispose();
            }
        }

        private void OnComponentAdded(object sender, GameComponentCollectionEventArgs e)
        {
            if (m_initialized)
                e.GameComponent.Initialize();
            else
                m_not_initialized.Add(e.GameComponent);
        }

        private void OnComponentRemoved(object sender, GameComponentCollectionEventArgs e)
        {
            m_not_initialized.Remove(e.GameComponent);
        }
    }
}
