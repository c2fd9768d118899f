/*
 * Measures and shows the frame rate as a drawable game component: Update adds real elapsed time,
 * Draw counts frames, and once more than a second has passed the rate for that window is computed.
 * The counters, font, sprite batch and content manager are static, so all instances share them,
 * and the static FPS property returns the last result. LoadContent must run before Draw, which
 * uses the batch and font it creates.
 */
namespace Evolution.EvHelpers
{
    using System.IO;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    internal class EvFpsCounter : DrawableGameComponent
    {
        private const string FONT_NAME = "koot";
        private static int m_current_frame_count = 0;
        /// <summary>
        /// Reported until the first full window has elapsed.
        /// </summary>
        private static int m_last_fps = 60;

        private static float m_start_time = 0.0f;
        private static float m_total_time = 0.0f;

        private static SpriteFont m_fps_font = null;
        private static SpriteBatch m_fps_sprite_batch = null;
        private static ContentManager m_content_manager = null;

        public EvFpsCounter(Evolution game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            ComputeFPS(gameTime);

            base.Update(gameTime);
        }

        private void ComputeFPS(GameTime gameTime)
        {
            m_total_time += (float)(gameTime.ElapsedRealTime.TotalMilliseconds);

            // For example, 75 frames counted over 1250 ms give 75 * 1000 / 1250 = 60, and the
            // window then restarts from the current total.
            if (m_total_time - m_start_time > 1000)
            {
                m_last_fps = (int)((m_current_frame_count * 1000) / (m_total_time - m_start_time));
                m_current_frame_count = 0;
                m_start_time = m_total_time;
            }
        }

        public static int FPS
        {
            get
            {
                return m_last_fps;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            m_current_frame_count++;

            // SaveState makes the batch restore the device state after End, so the counter's
            // drawing leaves the state of other rendering unchanged.
            m_fps_sprite_batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred,
                SaveStateMode.SaveState);
            m_fps_sprite_batch.DrawString(m_fps_font, "FPS : " + m_last_fps.ToString(), new Vector2(64, 32), Color.White);
            m_fps_sprite_batch.End();

            base.Draw(gameTime);
        }

        protected override void LoadContent()
        {
            // The content manager is created once and kept across reloads, while the sprite batch
            // and font are recreated on every load.
            if (m_content_manager == null)
            {
                m_content_manager = new ContentManager(Game.Services);
            }

            m_fps_sprite_batch = new SpriteBatch(Game.GraphicsDevice);
            m_fps_font = m_content_manager.Load<SpriteFont>(Path.Combine(EvDirectories.ContentFontDirectory,
                FONT_NAME));
            m_fps_font.Spacing -= 5.0f;

            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            if (m_content_manager != null)
            {
                m_content_manager.Unload();
            }

            m_fps_sprite_batch.Dispose();

            base.UnloadContent();
        }
    }
}
