// Stand-in for XNA 3.1: GraphicsDevice, Viewport and PresentationParameters. Drawing and device
// states do nothing; the back-buffer size and format are kept, as the game lays out with them.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The draw, clear, present, resolve and render-target calls do nothing, unlike XNA, which
    /// renders, copies pixels or switches targets; only the back-buffer size, the format and a
    /// matching viewport are kept.
    /// </summary>
    public struct Viewport
    {
        int m_width;
        int m_height;

        internal Viewport(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        /// <summary>
        /// X and Y are fixed at 0 and the viewport cannot be set, unlike XNA, where both are
        /// settable.
        /// </summary>
        public int X
        {
            get { return 0; }
        }

        public int Y
        {
            get { return 0; }
        }

        public int Width
        {
            get { return m_width; }
        }

        public int Height
        {
            get { return m_height; }
        }

        public float AspectRatio
        {
            get { return m_height == 0 ? 0f : (float)m_width / m_height; }
        }
    }

    public class PresentationParameters : IDisposable
    {
        public int BackBufferWidth { get; internal set; }

        public int BackBufferHeight { get; internal set; }

        public SurfaceFormat BackBufferFormat { get; internal set; }

        public void Dispose()
        {
        }
    }

    public class GraphicsDevice : IDisposable
    {
        readonly PresentationParameters m_presentation_parameters = new PresentationParameters();
        readonly RenderState m_render_state = new RenderState();
        readonly SamplerStateCollection m_sampler_states = new SamplerStateCollection();
        readonly TextureCollection m_textures = new TextureCollection();
        readonly VertexStreamCollection m_vertices = new VertexStreamCollection();
        Viewport m_viewport;
        bool m_is_disposed;

        internal GraphicsDevice(int width, int height, SurfaceFormat format)
        {
            SetBackBuffer(width, height, format);
        }

        internal void SetBackBuffer(int width, int height, SurfaceFormat format)
        {
            m_presentation_parameters.BackBufferWidth = width;
            m_presentation_parameters.BackBufferHeight = height;
            m_presentation_parameters.BackBufferFormat = format;
            m_viewport = new Viewport(width, height);
        }

        public Viewport Viewport
        {
            get { return m_viewport; }
        }

        public PresentationParameters PresentationParameters
        {
            get { return m_presentation_parameters; }
        }

        public RenderState RenderState
        {
            get { return m_render_state; }
        }

        public SamplerStateCollection SamplerStates
        {
            get { return m_sampler_states; }
        }

        public TextureCollection Textures
        {
            get { return m_textures; }
        }

        public VertexStreamCollection Vertices
        {
            get { return m_vertices; }
        }

        public VertexDeclaration VertexDeclaration { get; set; }

        public bool IsDisposed
        {
            get { return m_is_disposed; }
        }

        public void Clear(Color color)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, int[] indexData, int indexOffset, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount)
        {
        }

        public void Present()
        {
        }

        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
        }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
        }

        /// <summary>
        /// Only sets the flag; XNA also raises Disposing and releases the device.
        /// </summary>
        public void Dispose()
        {
            m_is_disposed = true;
        }
    }
}
