// Stand-in for XNA 3.1: Quaternion.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Only Identity is defined; XNA's Quaternion constructors and operations are absent.
    /// </summary>
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public static Quaternion Identity
        {
            get
            {
                Quaternion result;
                result.X = 0f;
                result.Y = 0f;
                result.Z = 0f;
                result.W = 1f;
                return result;
            }
        }
    }
}
