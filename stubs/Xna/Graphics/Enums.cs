// Stand-in for XNA 3.1: the graphics enumerations the game names (render states, sprite modes,
// vertex formats, surface formats). Only SurfaceFormat names matter: the game saves one by name
// and tests a texture's format name for alpha.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend
    {
        One,
        SourceAlpha,
        InverseSourceAlpha
    }

    public enum BlendFunction
    {
        Add
    }

    [Flags]
    public enum BufferUsage
    {
        Points = 1,
        WriteOnly = 2
    }

    public enum CompareFunction
    {
        Greater,
        GreaterEqual
    }

    public enum CullMode
    {
        None
    }

    public enum EffectParameterType
    {
        Int32,
        Single
    }

    public enum FillMode
    {
        Solid,
        WireFrame
    }

    public enum PrimitiveType
    {
        PointList,
        LineList,
        TriangleList,
        TriangleStrip
    }

    public enum SaveStateMode
    {
        None,
        SaveState
    }

    public enum SetDataOptions
    {
        NoOverwrite
    }

    public enum SpriteBlendMode
    {
        None,
        AlphaBlend
    }

    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1
    }

    public enum SpriteSortMode
    {
        Deferred,
        Immediate
    }

    /// <summary>Color: the placeholder textures' format. Bgr32: the display mode's format.</summary>
    public enum SurfaceFormat
    {
        Color,
        Bgr32,
        Bgr565,
        Bgra5551,
        Dxt3,
        Dxt5
    }

    public enum TextureAddressMode
    {
        Wrap
    }

    public enum VertexElementFormat
    {
        Single,
        Vector2,
        Vector3,
        Color
    }

    public enum VertexElementMethod
    {
        Default
    }

    public enum VertexElementUsage
    {
        Position,
        Normal,
        Color,
        TextureCoordinate
    }
}
