using System.IO;
using Microsoft.Xna.Framework.Storage;

namespace Evolution.EvHelpers
{
    /// <summary>
    /// Static class for the main structures of our engine
    /// </summary>
    internal class EvDirectories
    {
        /// <summary>
        /// Get the location of our game in our file system
        /// </summary>
        public readonly static string m_game_directory = StorageContainer.TitleLocation;

        /// <summary>
        /// Get the directory of all game content
        /// </summary>
        public static string ContentDirectory
        {
            get { return Path.Combine(m_game_directory, "Content"); }
        }

        /// <summary>
        /// Get the directory of the content fonts
        /// </summary>
        public static string ContentFontDirectory
        {
            get { return Path.Combine(ContentDirectory, "Fonts"); }
        }

        /// <summary>
        /// Get the directory of the content textures
        /// </summary>
        public static string ContentTextureDirectory
        {
            get { return Path.Combine(ContentDirectory, "Textures"); }
        }

        /// <summary>
        /// Get the directory of the 2D content textures
        /// </summary>
        public static string ContentTexture2DDirectory
        {
            get { return Path.Combine(ContentTextureDirectory, "2D"); }
        }

        /// <summary>
        /// Get the directory of the buttons in the 2D content textures 
        /// </summary>
        public static string ContentTextureButtonsDirectory
        {
            get { return Path.Combine(ContentTexture2DDirectory, "Buttons"); }
        }

        /// <summary>
        /// Get the directory of the content shaders
        /// </summary>
        public static string ContentShaderDirectory
        {
            get { return Path.Combine(ContentDirectory, "Shaders"); }
        }

        /// <summary>
        /// Get the directory of the content sounds
        /// </summary>
        public static string ContentSoundDirectory
        {
            get { return Path.Combine(ContentDirectory, "Sound"); }
        }

        /// <summary>
        /// Get the directory of the meshes
        /// </summary>
        public static string ContentModelDirectory
        {
            get { return Path.Combine(ContentDirectory, "Models"); }
        }

        /// <summary>
        /// Get the directory of the particle textures
        /// </summary>
        public static string ContentParticlesDirectory
        {
            get { return Path.Combine(ContentDirectory, "particles"); }
        }

        /// <summary>
        /// Get the Animation directory od the meshes
        /// </summary>
        public static string ContentAnimationDirectory
        {
            get { return Path.Combine(ContentModelDirectory, "Anims"); }
        }

        /// <summary>
        /// Get the directory of the executation of the game
        /// </summary>
        public static string ExeDirectory
        {
            // A fixed relative path from the working directory, not built from m_game_directory
            // like the other paths.
            get { return ".\\..\\..\\..\\Content\\"; }
        }

        /// <summary>
        /// Get the particle executation content directory of the game
        /// </summary>
        public static string ExeContentParticlesDirectory
        {
            // Capital-P "Particles" here, while ContentParticlesDirectory uses lower-case
            // "particles"; these match only on a case-insensitive file system.
            get { return Path.Combine(ExeDirectory, "Particles"); }
        }
    }
}
