// Stand-in for XNA 3.1: graphics resources (textures, render targets, vertex buffers and
// declarations). A texture keeps its size and format, and the asset name the content manager
// gave it; none holds pixels or vertices.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        /// <summary>The asset name, relative to Content with '/' separators, for a resource the
        /// content manager made; null for one made in code.</summary>
        internal string Name;

        public void Dispose()
        {
        }
    }

    public abstract class Texture : GraphicsResource
    {
    }

    public class Texture2D : Texture
    {
        readonly int m_width;
        readonly int m_height;
        readonly SurfaceFormat m_format;

        internal Texture2D(int width, int height, SurfaceFormat format)
        {
            m_width = width;
            m_height = height;
            m_format = format;
        }

        public int Width
        {
            get { return m_width; }
        }

        public int Height
        {
            get { return m_height; }
        }

        public SurfaceFormat Format
        {
            get { return m_format; }
        }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(width, height, format)
        {
        }

        /// <summary>Never raised: the stand-in device never loses its content.</summary>
        public event EventHandler ContentLost
        {
            add { }
            remove { }
        }
    }

    public abstract class RenderTarget : GraphicsResource
    {
        readonly int m_width;
        readonly int m_height;

        internal RenderTarget(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        public int Width
        {
            get { return m_width; }
        }

        public int Height
        {
            get { return m_height; }
        }
    }

    public class RenderTarget2D : RenderTarget
    {
        readonly Texture2D m_texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(width, height)
        {
            m_texture = new Texture2D(width, height, format);
        }

        public Texture2D GetTexture()
        {
            return m_texture;
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        internal VertexBuffer()
        {
        }
    }

    public class DynamicVertexBuffer : VertexBuffer
    {
        public DynamicVertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
        }

        /// <summary>Always false: the stand-in device never loses its content.</summary>
        public bool IsContentLost
        {
            get { return false; }
        }

        public void SetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount, int vertexStride, SetDataOptions options) where T : struct
        {
        }
    }

    public class VertexDeclaration : GraphicsResource
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
        }
    }
}
