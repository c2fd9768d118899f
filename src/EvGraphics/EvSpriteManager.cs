using System.Collections.Generic;
using Evolution.EvHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evolution.EvGraphics
{
    /// <summary>
    /// Handler for the sprites to be rendered onscreen
    /// </summary>
    /// <remarks>
    /// Creation Date: 30/06/2011
    /// </remarks>
    class EvSpriteManager : DrawableGameComponent
    {
        class EvSpriteToRender
        {
            public EvTexture m_texture;
            public Rectangle m_destination_rectangle;
            public Rectangle m_source_rectangle;
            public Color m_color;
            public SpriteBlendMode m_blend_mode;

            public EvSpriteToRender(EvTexture a_texture, Rectangle a_destination_rect, Rectangle a_source_rect, Color a_color, SpriteBlendMode a_blend_mode, bool a_IsRatioCorrect)
            {
                m_texture = a_texture;
                m_destination_rectangle = a_destination_rect;

                // The destination is converted to the current resolution once, when the sprite is
                // queued, not at draw time.
                EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution(ref m_destination_rectangle, a_IsRatioCorrect);

                m_source_rectangle = a_source_rect;
                m_color = a_color;
                m_blend_mode = a_blend_mode;
            }

            /// <summary>
            /// Draws a sprite
            /// </summary>
            /// <remarks>
            /// Creation Date: 07/07/2011
            /// </remarks>
            public void Render(SpriteBatch a_sprite_batch)
            {
                // Sprites with no texture, an unloaded texture or a fully transparent color are
                // skipped without error.
                if (m_texture != null && m_texture.XnaTexture != null && m_color.A != 0)
                {
                    // The stored blend mode is not passed here; it is applied by the Begin call
                    // in Draw, which every sprite is drawn with.
                    a_sprite_batch.Draw(
                        m_texture.XnaTexture,
                        m_destination_rectangle,
                        m_source_rectangle,
                        m_color);
                }
            }
        }

        private SpriteBatch m_sprite_batch = null;
        /// <summary>
        /// Sprites queued since the last Draw, drawn in insertion order so later ones land on top.
        /// </summary>
        private List<EvSpriteToRender> m_sprites_list = new List<EvSpriteToRender>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="a_game">Game</param>
        /// <remarks>
        /// Creation Date: 30/06/2011
        /// </remarks>
        public EvSpriteManager(Game a_game)
            : base(a_game)
        {
        }

        /// <summary>
        /// Initializes the content
        /// </summary>
        /// <remarks>
        /// Creation Date: 30/06/2011
        /// </remarks>
        protected override void LoadContent()
        {
            base.LoadContent();
            // The batch is created only once even if LoadContent runs again, so an existing batch
            // is not replaced or leaked.
            if (m_sprite_batch == null)
                m_sprite_batch = new SpriteBatch(this.Game.GraphicsDevice);
        }

        /// <summary>
        /// Unloads the content for the component
        /// </summary>
        /// <remarks>
        /// Creation Date: 30/06/2011
        /// </remarks>
        protected override void UnloadContent()
        {
            // Queued sprites may reference textures being unloaded, so the queue is emptied along
            // with the batch.
            m_sprites_list.Clear();
            if (m_sprite_batch != null)
            {
                m_sprite_batch.Dispose();
                m_sprite_batch = null;
            }
            base.UnloadContent();
        }

        /// <summary>
        /// Sprite manager's sprite batch
        /// </summary>
        /// <remarks>
        /// Creation Date: 30/06/2011
        /// </remarks>
        internal SpriteBatch SpriteManagerBatch { get { return m_sprite_batch; } }

        /// <summary>
        /// Clears the internal list
        /// </summary>
        /// <remarks>
        /// Creation Date: 06/07/2011
        /// </remarks>
        public void ClearList()
        {
            m_sprites_list.Clear();
        }

        /// <summary>
        /// Adds a sprite with full detail
        /// </summary>
        /// <param name="a_texture">Texture over which be drawn the sprite</param>
        /// <param name="a_destination_rect">Screen destination rectangle</param>
        /// <param name="a_source_rect">Source from the texture to draw</param>
        /// <param name="a_color">Drawing color</param>
        /// <param name="a_blend_mode">Blend mode to be used</param>
        /// <param name="a_IsRatioCorrect">Flag to endicate if the ratio should be kept</param>
        /// <remarks>
        /// Creation Date: 06/07/2011
        /// </remarks>
        public void AddSpriteToRender(EvTexture a_texture, Rectangle a_destination_rect, Rectangle a_source_rect, Color a_color, SpriteBlendMode a_blend_mode, bool a_IsRatioCorrect)
        {
            m_sprites_list.Add(new EvSpriteToRender(a_texture, a_destination_rect, a_source_rect, a_color, a_blend_mode, a_IsRatioCorrect));
        }

        /// <summary>
        /// Adds a sprite taking the full texture
        /// </summary>
        /// <param name="a_texture">Texture over which be drawn the sprite</param>
        /// <param name="a_dest_rect">Screen destination rectangle</param>
        /// <remarks>
        /// Creation Date: 06/07/2011
        /// </remarks>
        internal void AddSpriteToRender(EvTexture a_texture, Rectangle a_dest_rect, bool a_IsRatioCorrect)
        {
            // Draws the whole texture in white, which leaves its colors unchanged.
            m_sprites_list.Add(new EvSpriteToRender(a_texture, a_dest_rect, a_texture.TextureRectangle, Color.White, SpriteBlendMode.None, a_IsRatioCorrect));
        }

        /// <summary>
        /// Adds a sprite taking a colored texture
        /// </summary>
        /// <param name="a_texture">Texture over which be drawn the sprite</param>
        /// <param name="a_dest_rect">Screen destination rectangle</param>
        /// <param name="a_color">Color overlay</param>
        /// <remarks>
        /// Creation Date: 06/07/2011
        /// </remarks>
        internal void AddSpriteToRender(EvTexture a_texture, Rectangle a_dest_rect, Color a_color, SpriteBlendMode a_blend_mode, bool a_IsRatioCorrect)
        {
            m_sprites_list.Add(new EvSpriteToRender(a_texture, a_dest_rect, a_texture.TextureRectangle, a_color, a_blend_mode, a_IsRatioCorrect));
        }

        /// <remarks>
        /// Creation Date: 30/06/2011
        /// </remarks>
        protected override void Dispose(bool disposing)
        {

            // Dispose may run with the list already cleared or during finalization, so the list is
            // emptied regardless of the disposing flag.
            if (m_sprites_list != null)
                m_sprites_list.Clear();

            // The batch is a managed graphics object and is released only on explicit disposal.
            if (disposing)
            {
                if (m_sprite_batch != null)
                    m_sprite_batch.Dispose();

                m_sprite_batch = null;
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// Renders all the managed sprites onscreen
        /// </summary>
        /// <remarks>
        /// Creation Date: 30/06/2011
        /// </remarks>
        public override void Draw(GameTime gameTime)
        {
            // With nothing queued, Begin and End are skipped entirely; this also avoids touching
            // the batch when nothing was added.
            if (m_sprites_list.Count == 0)
                return;
            // Consecutive sprites sharing a blend mode share one Begin/End pair; a new pair starts
            // whenever the blend mode changes.
            SpriteBlendMode current_blend_mode = m_sprites_list[0].m_blend_mode;
            m_sprite_batch.Begin(current_blend_mode);
            for (int sprite_index = 0; sprite_index < m_sprites_list.Count; sprite_index++)
            {
                EvSpriteToRender to_render = m_sprites_list[sprite_index];
                if (to_render.m_blend_mode != current_blend_mode)
                {
                    m_sprite_batch.End();
                    current_blend_mode = to_render.m_blend_mode;
                    m_sprite_batch.Begin(current_blend_mode);
                }
                to_render.Render(m_sprite_batch);
            }
            m_sprite_batch.End();
            // Sprites are drawn once; callers must queue them again every frame to keep them on
            // screen.
            m_sprites_list.Clear();
        }
    }
}
