/*
 * Title screen that shows a background and a pulsing prompt until any of the four gamepads presses
 * A, records that pad as the default player, then after about a second loads global resources,
 * adds the menu music and main menu screens and exits. While that loading runs on the update
 * thread, a worker thread redraws this screen every 200 ms and presents it itself, so the same
 * Draw serves both the screen loop and the worker. An event handle stops the worker and Join waits
 * for it before the screen exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Evolution.EvInput;
using Evolution.EvHelpers;
using Evolution.EvGameState;
using Evolution.EvGameState.EvGameScreens;
using Evolution.EvGameState.EvGameScreens.EvPPScreen;


namespace Evolution.EvGameState.EvGameScreens
{
    class EvSplashScreen : EvGameScreen
    {
        const float TIME_TO_WAIT = 1.0f;
        /// <summary>
        /// Fraction of the free vertical space (viewport height minus text height) that sits above
        /// the text.
        /// </summary>
        const float VERTICAL_TEXT_POSITON_NORMALIZE_COORDINATE = 0.61f;
        const string FONT_NAME = "koot";
        String m_texture_name = "splashscreen0";

        ContentManager m_content;
        Texture2D m_background_texture;
        float m_frame_counter;

        Thread m_background_thread;
        EventWaitHandle m_background_thread_exit;
        GameTime m_load_start_time;

        TimeSpan m_load_animation_timer = TimeSpan.Zero;
        SpriteFont m_sprite_font;
        /// <summary>
        /// Copied each Update so the worker thread has a device to draw on; the worker nulls it
        /// after a drawing failure.
        /// </summary>
        GraphicsDevice m_graphics_device;

        bool m_resources_loaded;
        /// <summary>
        /// Set by the first A press; switches Draw from the prompt to the loading text and lets
        /// Update start counting toward loading.
        /// </summary>
        bool m_can_start_now;

        #region LoadContent
        public override void LoadContent()
        {
            if (m_content == null)
                m_content = new ContentManager(ScreenManager.Game.Services, "Content");

            m_background_texture = m_content.Load<Texture2D>(Path.Combine(EvDirectories.ContentTexture2DDirectory,
                                                                          m_texture_name));
            m_sprite_font = m_content.Load<SpriteFont>(Path.Combine(EvDirectories.ContentFontDirectory, FONT_NAME));
            m_background_thread = new Thread(BackgroundWorkerThread);
            // Manual reset: once set it stays signalled, so the worker's wait returns true and its
            // loop ends.
            m_background_thread_exit = new ManualResetEvent(false);
        }

        #endregion

        #region Draw
        public override void Draw(GameTime a_game_time)
        {
            #region Variables Declaration

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            byte alpha = TransitionAlpha;

            SpriteBatch sprite_batch = ScreenManager.ScreensSpriteBatch;

            Rectangle viewport_rectangle = new Rectangle(0, 0, viewport.Width, viewport.Height);
            Rectangle source_rectangle = new Rectangle(0, 0, m_background_texture.Width, m_background_texture.Height);
            // The helper adjusts the source rectangle in place before the texture is stretched
            // over the whole viewport.
            EvMathHelper.CropSourceRectangleAccordingToRatio(ref source_rectangle);

            #endregion

            #region Calculate string to draw

            // loading animation
            m_load_animation_timer += a_game_time.ElapsedGameTime;

            string text_to_draw = Resource.Loading;

            float alpha_fraction = 1.0f;

            if (m_can_start_now == true)
            {
                // Five steps per second, wrapping after nine dots: at 1.4 s, (int)7.0 % 10 gives
                // seven dots; at 2.0 s the count is back to zero.
                int animation_step = ((int)(m_load_animation_timer.TotalSeconds * 5.0f)) % 10;
                text_to_draw += new string('.', animation_step);
            }
            else
            {
                // sin + 1 ranges from 0 to 2 and is clamped to 1, so the prompt stays fully lit
                // for half of each 2π-second cycle and fades to zero near 4.71 s.
                alpha_fraction = (float)Math.Sin(m_load_animation_timer.TotalSeconds);
                alpha_fraction += 1.0f;

                if (alpha_fraction > 1.0f) alpha_fraction = 1.0f;

                text_to_draw = "[A] " + ResourcePetanque.PressAToContinue;
            }

            // center text
            Vector2 viewport_size = new Vector2(viewport.Width, viewport.Height);
            Vector2 text_size = m_sprite_font.MeasureString(text_to_draw);

            Vector2 text_position = new Vector2();
            text_position.X = (viewport_size.X - text_size.X) / 2.0f;
            // Centred horizontally and placed at 61% of the leftover height, e.g. a 720-pixel
            // viewport and 40-pixel text give Y = 680 × 0.61 = 414.8.
            text_position.Y = viewport_size.Y - text_size.Y;
            text_position.Y *= VERTICAL_TEXT_POSITON_NORMALIZE_COORDINATE;

            // Green and blue follow the pulse, so the prompt shifts from yellow at full value
            // toward red as it fades; the loading text stays at full value.
            Color text_color = new Color(255, (byte)(255.0f * alpha_fraction),
                                          (byte)(  5.0f * alpha_fraction),
                                              TransitionAlpha);

            #endregion

            #region Rendering

            sprite_batch.Begin();

            sprite_batch.Draw(m_background_texture,
                              viewport_rectangle,
                              source_rectangle,
                              new Color(alpha, alpha, alpha));

            sprite_batch.DrawString(m_sprite_font,
                                    text_to_draw,
                                    text_position,
                                    text_color,
                                    0.0f,
                                    Vector2.Zero,
                                    1.0f,
                                    SpriteEffects.None,
                                    0.0f);

            sprite_batch.End();

            #endregion
        }

        #endregion

        #region UnloadContent

        public override void UnloadContent()
        {
            m_content.Unload();
            base.UnloadContent();
        }

        #endregion

        #region Update
        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            m_graphics_device = ScreenManager.GraphicsDevice;
            
            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);

            if (m_can_start_now == false)
            {
                // Pads are checked in order One to Four; the first with A pressed becomes the
                // default player index.
                if (EvGamePadsManager.GetGamePad(PlayerIndex.One).APressed)
                {
                    Evolution.m_default_player_index = PlayerIndex.One;
                    m_can_start_now = true;
                }
                else if (EvGamePadsManager.GetGamePad(PlayerIndex.Two).APressed)
                {
                    Evolution.m_default_player_index = PlayerIndex.Two;
                    m_can_start_now = true;
                }
                else if (EvGamePadsManager.GetGamePad(PlayerIndex.Three).APressed)
                {
                    Evolution.m_default_player_index = PlayerIndex.Three;
                    m_can_start_now = true;
                }
                else if (EvGamePadsManager.GetGamePad(PlayerIndex.Four).APressed)
                {
                    Evolution.m_default_player_index = PlayerIndex.Four;
                    m_can_start_now = true;
                }

                // don't create other screen until we can start playing
                return;
            }

            if (m_resources_loaded == false)
            {
                m_frame_counter += (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;

                if (m_frame_counter >= TIME_TO_WAIT)
                {
                    if (m_background_thread != null)
                    {
                        m_load_start_time = a_game_time;
                        // Start can be reached only once, because m_resources_loaded is set in the
                        // same block and this branch never runs again.
                        m_background_thread.Start();
                    }

                    // Loading and screen creation run here on the update thread while the worker
                    // keeps redrawing this screen.
                    Evolution.LoadGlobalResources();

                    Evolution.ScreenManager.AddScreen(new EvMusicalBackgroundScreen("MenuBG"));
                    EvPPMainMenuScreen pp_main_menu = new EvPPMainMenuScreen(Evolution.ScreenManager);
                    Evolution.ScreenManager.AddScreen(pp_main_menu);

                    if (m_background_thread != null)
                    {
                        m_background_thread_exit.Set();
                        // Signal first, then Join, so the worker leaves its loop and this thread
                        // waits for it before the screen exits.
                        m_background_thread.Join();
                    }

                    m_resources_loaded = true;
                    ExitScreen();
                }
            }
        }

        #endregion

        private void BackgroundWorkerThread()
        {
            long last_time = Stopwatch.GetTimestamp();

            // WaitOne returns false on its 200 ms timeout, giving about five redraws per second
            // until the exit event is set.
            while (m_background_thread_exit.WaitOne(200, false) == false)
            {
                GameTime game_time = GetGameTime(ref last_time);

                DrawLoadAnimation(game_time);
            }
        }

        private GameTime GetGameTime(ref long a_last_time)
        {
            long current_time = Stopwatch.GetTimestamp();
            long timestamp_delta = current_time - a_last_time;
            a_last_time = current_time;

            // Converts Stopwatch ticks to TimeSpan ticks (10 million per second): with a 3,000,000
            // Hz frequency, a delta of 600,000 gives 2,000,000 ticks, or 0.2 s.
            TimeSpan elapsed = TimeSpan.FromTicks((timestamp_delta * TimeSpan.TicksPerSecond) / Stopwatch.Frequency);

            return new GameTime(m_load_start_time.TotalRealTime + elapsed,
                                elapsed,
                                m_load_start_time.TotalGameTime + elapsed,
                                elapsed);
        }

        private void DrawLoadAnimation(GameTime a_game_time)
        {
            // Returns when no device has been captured yet, after an earlier failure, or once the
            // device is disposed.
            if (m_graphics_device == null || m_graphics_device.IsDisposed)
                return;

            try
            {
                m_graphics_device.Clear(Color.Black);

                this.Draw(a_game_time);

                m_graphics_device.Present();
            }
            catch (Exception)
            {
                // Any exception drops the device reference, so later loop passes return early and
                // drawing stops for the rest of loading.
                m_graphics_device = null;
            }
        }
    }
}
