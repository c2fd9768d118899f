using System;
using Microsoft.Xna.Framework;

namespace Evolution.EvHelpers
{
    /// <summary>
    /// The process-wide random source. Integer upper bounds are exclusive; float and double
    /// ranges are uniform between min and max.
    /// </summary>
    public static class EvRandom
    {
        private static Random m_random = new Random();

        /// <summary>
        /// Replaces the generator with one seeded by a_seed, so machines given the same seed draw
        /// the same numbers.
        /// </summary>
        public static void GenerateNewRandomGenerator(int a_seed)
        {
            m_random = new Random(a_seed);
        }

        /// <summary>
        /// Returns 0 &lt;= r &lt; a_max.
        /// </summary>
        public static int GetRandomInt(int a_max)
        {
            return m_random.Next(a_max);
        }

        /// <summary>
        /// Returns a_min &lt;= r &lt; a_max.
        /// </summary>
        public static int GetRandomInt(int a_min, int a_max)
        {
            return m_random.Next(a_min, a_max);
        }

        public static float GetRandomFloat(float a_min, float a_max)
        {
            return a_min + (float)m_random.NextDouble() * (a_max - a_min);
        }

        public static double GetRandomDouble(double a_min, double a_max)
        {
            return a_min + m_random.NextDouble() * (a_max - a_min);
        }

        /// <summary>
        /// Returns 0 &lt;= r &lt; a_max.
        /// </summary>
        public static byte GetRandomByte(int a_max)
        {
            return (byte)m_random.Next(a_max);
        }

        /// <summary>
        /// Each component is drawn on its own between a_min and a_max.
        /// </summary>
        public static Vector3 GetRandomVector3(float a_min, float a_max)
        {
            return new Vector3(GetRandomFloat(a_min, a_max), GetRandomFloat(a_min, a_max), GetRandomFloat(a_min, a_max));
        }
    }
}
