// Stand-in for XNA 3.1: the device's render states, sampler states, texture slots and vertex
// streams. Settings are only stored; nothing is rendered.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class RenderState
    {
        internal RenderState()
        {
        }

        public bool AlphaBlendEnable { get; set; }

        public BlendFunction AlphaBlendOperation { get; set; }

        public CompareFunction AlphaFunction { get; set; }

        public bool AlphaTestEnable { get; set; }

        public CullMode CullMode { get; set; }

        public bool DepthBufferEnable { get; set; }

        public bool DepthBufferWriteEnable { get; set; }

        public Blend DestinationBlend { get; set; }

        public float PointSizeMax { get; set; }

        public bool PointSpriteEnable { get; set; }

        public int ReferenceAlpha { get; set; }

        public Blend SourceBlend { get; set; }
    }

    public sealed class SamplerState
    {
        internal SamplerState()
        {
        }

        public TextureAddressMode AddressU { get; set; }

        public TextureAddressMode AddressV { get; set; }

        public TextureAddressMode AddressW { get; set; }
    }

    public sealed class SamplerStateCollection
    {
        readonly SamplerState[] m_states = new SamplerState[16];

        internal SamplerStateCollection()
        {
            for (int i = 0; i < m_states.Length; ++i)
                m_states[i] = new SamplerState();
        }

        public SamplerState this[int index]
        {
            get { return m_states[index]; }
        }
    }

    public sealed class TextureCollection
    {
        readonly Texture[] m_textures = new Texture[16];

        internal TextureCollection()
        {
        }

        public Texture this[int index]
        {
            // Set-only, unlike XNA, whose indexer also reads the texture back. Textures stored
            // here are never read.
            set { m_textures[index] = value; }
        }
    }

    public sealed class VertexStream
    {
        internal VertexStream()
        {
        }

        /// <summary>
        /// Ignores all three arguments, whereas XNA binds the buffer to this stream.
        /// </summary>
        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
        }
    }

    public sealed class VertexStreamCollection
    {
        readonly VertexStream[] m_streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
            for (int i = 0; i < m_streams.Length; ++i)
                m_streams[i] = new VertexStream();
        }

        public VertexStream this[int index]
        {
            get { return m_streams[index]; }
        }
    }
}
