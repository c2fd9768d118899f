using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Evolution.EvHelpers;
using System.IO;
using Microsoft.Xna.Framework.Storage;

namespace Evolution.EvGraphics
{
    /// <summary>
    /// Wraps a content-loaded Texture2D, caches its size and alpha flag, and registers itself with
    /// the engine's graphic content list when built.
    /// </summary>
    internal class EvTexture : IEvGraphicContent, IDisposable
    {
        #region Variables

        // The file name of the current asset
        protected string m_file_name = "";

        // The DX Texture
        protected Texture2D m_xna_texture;
        // The width
        protected int m_texture_width;
        // The height
        protected int m_texture_height;
        // A boolean to known if the texture has an alpha channel
        protected bool m_has_alpha;

        #endregion

        #region Accessors


        /// <summary>
        /// Get the texture of this object
        /// </summary>
        public virtual Texture2D XnaTexture { get { return m_xna_texture; } }

        /// <summary>
        /// Get the rectangle associated to the texture of the object : { 0, 0, texture_width, texture_height }
        /// </summary>
        public Rectangle TextureRectangle
        {
            get { return new Rectangle(0, 0, m_texture_width, m_texture_height); }
        }

        #endregion

        #region Constructor/Destructor

        public EvTexture(string a_file_name, ContentManager a_content_manager)
        {
            // Null and empty names are both rejected before any load is attempted.
            if (String.IsNullOrEmpty(a_file_name))
                throw new ArgumentNullException("a_file_name", "Unable to create texture without valid filename");

            m_file_name = a_file_name;

            // The texture is loaded before registering, so the registered object always has a
            // texture.
            Load(a_content_manager);

            Evolution.RegisterGraphicContent(this);
        }

        #endregion

        #region Public methods

        public void Load(ContentManager a_content_manager)
        {
            // The name is resolved under Content/Textures, not the 2D subfolder; callers include
            // any subfolder in the file name.
            string l_texture_name = Path.Combine(EvDirectories.ContentTextureDirectory, m_file_name);
            m_xna_texture = a_content_manager.Load<Texture2D>(l_texture_name);
            m_texture_height = m_xna_texture.Height;
            m_texture_width = m_xna_texture.Width;
            // DXT3, DXT5, or any format whose name starts with "A" counts as having alpha.
            m_has_alpha = m_xna_texture.Format == SurfaceFormat.Dxt5 || m_xna_texture.Format == SurfaceFormat.Dxt3 || m_xna_texture.Format.ToString().StartsWith("A");
        }

        /// <summary>
        /// Release the content of the texture in the memory
        /// </summary>
        public void Dispose()
        {
            // Disposal nulls the texture, so calling it twice is harmless; Load can reload it
            // afterwards.
            if (m_xna_texture != null) m_xna_texture.Dispose();
            m_xna_texture = null;
        }

        /// <summary>
        /// Render a texture on a screen at a given scale in a given rectangle
        /// </summary>
        /// <param name="a_destination">Rectangle destination on screen of the given rectangle</param>
        /// <param name="a_source">Texture rectangle to draw</param>
        /// <param name="a_color">Color</param>
        /// <param name="a_blend_mode">Blend Mode</param>
        /// <param name="a_IsRatioCorrect">The image is deported to center depending on the ratio, like the rest of the UI</param>
        public void RenderOnScreen(Rectangle a_destination, Rectangle a_source, Color a_color, SpriteBlendMode a_blend_mode, bool a_IsRatioCorrect)
        {
            // Sprites are queued in the sprite manager, not drawn immediately.
            Evolution.SpriteManager.AddSpriteToRender(this, a_destination, a_source, a_color, a_blend_mode, a_IsRatioCorrect);
        }

        /// <summary>
        /// Render a texture on a screen at a given scale in a given rectangle
        /// </summary>
        /// <param name="a_destination">Rectangle destination on screen of the given rectangle</param>
        /// <param name="a_color">Color</param>
        /// <param name="a_blend_mode">Blend Mode</param>
        /// <param name="a_IsRatioCorrect">The image is deported to center depending on the ratio, like the rest of the UI</param>
        public void RenderOnScreen(Rectangle a_destination, Color a_color, SpriteBlendMode a_blend_mode, bool a_IsRatioCorrect = true)
        {
            Evolution.SpriteManager.AddSpriteToRender(this, a_destination, a_color, a_blend_mode, a_IsRatioCorrect);
        }

        /// <summary>
        /// Render a texture on a screen at a given scale in a given rectangle
        /// </summary>
        /// <param name="a_destination">Rectangle destination on screen of the given rectangle</param>
        /// <param name="a_IsRatioCorrect">The image is deported to center depending on the ratio, like the rest of the UI</param>
        public void RenderOnScreen(Rectangle a_destination, bool a_IsRatioCorrect)
        {
            Evolution.SpriteManager.AddSpriteToRender(this, a_destination, a_IsRatioCorrect);
        }

        /// <summary>
        /// Render a texture on a screen at a given scale in a given rectangle
        /// </summary>
        /// <param name="a_destination">Rectangle destination on screen of the given rectangle</param>
        public void RenderOnScreen(Rectangle a_destination)
        {
            // Same as passing true for the ratio correction.
            Evolution.SpriteManager.AddSpriteToRender(this, a_destination, true);
        }

        /// <summary>
        /// Render a texture on a screen at a given scale at given position without resizing
        /// </summary>
        /// <param name="a_position">Where to draw the sprite on the screen.</param>
        public void RenderOnScreen(Point a_position)
        {
            // Drawn at the texture's native size from the cached width and height.
            Rectangle l_rectangle = new Rectangle(a_position.X, a_position.Y, m_texture_width, m_texture_height);
            Evolution.SpriteManager.AddSpriteToRender(this, l_rectangle, true);
        }
        #endregion
    }
}
