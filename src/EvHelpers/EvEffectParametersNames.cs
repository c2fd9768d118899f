/*
 * Holds, as shared read-only strings, eight effect parameter names for the transform matrices,
 * light direction, diffuse texture and ambient, diffuse and specular colours, so each name is
 * spelled in one place.
 */
namespace Evolution.EvHelpers
{
    internal class EvEffectParametersNames
    {
        public static readonly string WORLD_VIEW_PROJ = "worldViewProj";
        public static readonly string WORLD = "world";
        public static readonly string VIEW_INVERSE = "viewInverse";
        public static readonly string LIGHT_DIRECTION = "lightDir";
        public static readonly string DIFFUSE_TEXTURE = "diffuseTexture";
        public static readonly string AMBIENT_COLOR = "ambientColor";
        public static readonly string DIFFUSE_COLOR = "diffuseColor";
        public static readonly string SPECULAR_COLOR = "specularColor";
    }
}
