// Stand-in for XNA 3.1: Color (Microsoft.Xna.Framework.Graphics in 3.1).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// XNA's Color keeps one packed value, exposed as PackedValue. This stub keeps four separate
    /// bytes and has no PackedValue.
    /// </summary>
    public struct Color
    {
        private byte m_r;
        private byte m_g;
        private byte m_b;
        private byte m_a;

        public Color(byte r, byte g, byte b)
            : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            m_r = r;
            m_g = g;
            m_b = b;
            m_a = a;
        }

        public Color(Vector3 vector)
            : this(ToByte(vector.X), ToByte(vector.Y), ToByte(vector.Z), 255)
        {
        }

        public Color(Vector4 vector)
            : this(ToByte(vector.X), ToByte(vector.Y), ToByte(vector.Z), ToByte(vector.W))
        {
        }

        public byte R
        {
            get { return m_r; }
        }

        public byte G
        {
            get { return m_g; }
        }

        public byte B
        {
            get { return m_b; }
        }

        public byte A
        {
            get { return m_a; }
        }

        public Vector3 ToVector3()
        {
            return new Vector3(m_r / 255f, m_g / 255f, m_b / 255f);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(m_r / 255f, m_g / 255f, m_b / 255f, m_a / 255f);
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return m_r | (m_g << 8) | (m_b << 16) | (m_a << 24);
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.m_r == b.m_r && a.m_g == b.m_g && a.m_b == b.m_b && a.m_a == b.m_a;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        // A 0..1 component to a byte, clamped and rounded to the nearest.
        private static byte ToByte(float value)
        {
            return (byte)(MathHelper.Clamp(value, 0f, 1f) * 255f + 0.5f);
        }

        /// <summary>
        /// Only these named colors are defined here, while XNA's Color has the full set of web
        /// color names, Transparent included.
        /// </summary>
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Brown { get { return new Color(165, 42, 42); } }
        public static Color BurlyWood { get { return new Color(222, 184, 135); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
        public static Color DarkGreen { get { return new Color(0, 100, 0); } }
        public static Color Gold { get { return new Color(255, 215, 0); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color LawnGreen { get { return new Color(124, 252, 0); } }
        public static Color LightGreen { get { return new Color(144, 238, 144); } }
        public static Color LightPink { get { return new Color(255, 182, 193); } }
        public static Color LightYellow { get { return new Color(255, 255, 224); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Violet { get { return new Color(238, 130, 238); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color WhiteSmoke { get { return new Color(245, 245, 245); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
    }
}
