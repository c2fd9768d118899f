// Stand-in for XNA 3.1: GraphicsAdapter and DisplayMode. The one adapter reports a 1280x720
// display, which the game takes as its start resolution.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The adapter always reports a fixed 1280x720, 60 Hz Bgr32 mode, not the display's real one as
    /// in XNA.
    /// </summary>
    public sealed class DisplayMode
    {
        internal DisplayMode(int width, int height, int refreshRate, SurfaceFormat format)
        {
            Width = width;
            Height = height;
            RefreshRate = refreshRate;
            Format = format;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int RefreshRate { get; private set; }

        public SurfaceFormat Format { get; private set; }
    }

    public sealed class GraphicsAdapter : IDisposable
    {
        static readonly GraphicsAdapter s_default = new GraphicsAdapter();

        readonly DisplayMode m_current_display_mode = new DisplayMode(1280, 720, 60, SurfaceFormat.Bgr32);

        GraphicsAdapter()
        {
        }

        public static GraphicsAdapter DefaultAdapter
        {
            get { return s_default; }
        }

        public DisplayMode CurrentDisplayMode
        {
            get { return m_current_display_mode; }
        }

        public void Dispose()
        {
        }
    }
}
