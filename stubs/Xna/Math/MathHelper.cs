// Stand-in for XNA 3.1: MathHelper.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        /// <summary>
        /// Of XNA's MathHelper constants, only PiOver4 and TwoPi are here; Pi, PiOver2 and E are
        /// absent.
        /// </summary>
        public const float PiOver4 = (float)(Math.PI / 4.0);
        public const float TwoPi = (float)(Math.PI * 2.0);

        public static float Clamp(float value, float min, float max)
        {
            if (value > max)
            {
                value = max;
            }
            if (value < min)
            {
                value = min;
            }
            return value;
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        public static float Max(float value1, float value2)
        {
            return Math.Max(value1, value2);
        }

        public static float Min(float value1, float value2)
        {
            return Math.Min(value1, value2);
        }

        public static float SmoothStep(float value1, float value2, float amount)
        {
            float t = Clamp(amount, 0f, 1f);
            return Lerp(value1, value2, t * t * (3f - 2f * t));
        }

        public static float ToDegrees(float radians)
        {
            return (float)(radians * (180.0 / Math.PI));
        }

        public static float ToRadians(float degrees)
        {
            return (float)(degrees * (Math.PI / 180.0));
        }
    }
}
