// Stand-in for XNA 3.1: GraphicsDeviceManager. Holds the preferred back-buffer settings; no
// window or device is opened. Its device takes the preferred size when created and at ApplyChanges.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager : IDisposable
    {
        GraphicsDevice m_device;

        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 1280;
            PreferredBackBufferHeight = 720;
            PreferredBackBufferFormat = SurfaceFormat.Color;
            game.graphicsDeviceManager = this;
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return m_device; }
        }

        public bool IsFullScreen { get; set; }

        public bool PreferMultiSampling { get; set; }

        public SurfaceFormat PreferredBackBufferFormat { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public int PreferredBackBufferWidth { get; set; }

        public bool SynchronizeWithVerticalRetrace { get; set; }

        /// <summary>Called by Game.Run before Initialize.</summary>
        internal void CreateDevice()
        {
            m_device = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight, PreferredBackBufferFormat);
        }

        public void ApplyChanges()
        {
            if (m_device != null)
                m_device.SetBackBuffer(PreferredBackBufferWidth, PreferredBackBufferHeight, PreferredBackBufferFormat);
        }

        public void Dispose()
        {
            if (m_device != null)
                m_device.Dispose();
        }
    }
}
