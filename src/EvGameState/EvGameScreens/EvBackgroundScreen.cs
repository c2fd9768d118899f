/*
 * Shows one texture as a full-screen background. The texture is loaded through the screen's own
 * content manager, and each draw stretches it over the whole viewport after cropping the source to
 * keep the image's proportions. The transition alpha feeds the colour channels with full opacity,
 * so fading darkens the image toward black instead of making it transparent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Evolution.EvHelpers;

namespace Evolution.EvGameState.EvGameScreens
{
    class EvBackgroundScreen : EvGameScreen
    {
        private Microsoft.Xna.Framework.Content.ContentManager m_content;
        protected Texture2D m_background_texture;
        private string m_texture_name;

        /// <summary>
        /// Create a new instance of background screen
        /// </summary>
        /// <param name="a_texture_name">Name of texture to use (without extension)</param>
        public EvBackgroundScreen(string a_texture_name)
        {
            // TransitionAlpha, used as the fade in Draw, follows these one-second on and off
            // times.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
            m_texture_name = a_texture_name;
        }


        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            if (m_content == null)
            {
                // Created once and kept across reloads, so UnloadContent releases only the assets
                // loaded through it.
                m_content = new Microsoft.Xna.Framework.Content.ContentManager(ScreenManager.Game.Services, "Content");
            }
            // Runs on every LoadContent; a content manager returns its cached asset when the same
            // name is loaded again.
            m_background_texture = m_content.Load<Texture2D>(System.IO.Path.Combine(EvDirectories.ContentTexture2DDirectory, m_texture_name));
        }

        public override void Update(Microsoft.Xna.Framework.GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            // Passes false for the covered flag whatever the caller gives, so the base update
            // never treats this screen as covered.
            base.Update(a_game_time, an_other_screen_has_focus, false);
        }

        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            m_content.Unload();
            base.UnloadContent();
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime a_game_time)
        {
            // Size of the viewport
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Crop the texture to keep it aspect ratio
            Rectangle source_rectangle = new Rectangle(0, 0, m_background_texture.Width, m_background_texture.Height);
            // Adjusted in place through ref; the destination rectangle below is always the full
            // viewport.
            EvMathHelper.CropSourceRectangleAccordingToRatio(ref source_rectangle);

            // Used for all three colour channels with alpha 255: 255 draws the texture as it is, 0
            // draws black, and 128 draws it at about half brightness.
            byte fade = TransitionAlpha;
            SpriteBatch sprite_batch = ScreenManager.ScreensSpriteBatch;

            sprite_batch.Begin();

            // Draw the texture
            sprite_batch.Draw(m_background_texture,
                new Rectangle(0, 0, viewport.Width, viewport.Height),
                source_rectangle,
                new Color(fade, fade, fade));

            sprite_batch.End();
        }
    }
}
