/*
 * Holds tunable values for a glow pass: a threshold, a Gaussian theta, and intensity and
 * saturation for both the glow and the base image. USE_WHITE_EFFECT defaults to false and
 * BASE_SATURATION to zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evolution.EvSettings
{
    //  http://xbox.create.msdn.com/en-us/education/catalog/sample/hdr
    public class EvGlowEffectSettings : EvSettings
    {
        //SceneIllumination Settings
        public bool USE_WHITE_EFFECT;

        public float THRESHOLD = 0.25f;
        public float GAUSSIAN_THETA = 4.0f;
        public float GLOW_INTENSITY = 2.0f;

        public float BASE_INTENSITY = 1.0f;
        public float BASE_SATURATION;

        public float GLOW_SATURATION = 2.0f;
    }
}
