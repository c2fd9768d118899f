#region Using Statements
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Evolution.EvInput;
using System.Globalization;
using Evolution.EvHelpers;
using Evolution.EvNetwork;
#endregion // end usings.

namespace Evolution.EvGameState.EvGameScreens
{
    /// <summary>
    /// Creates a loading screen for each scene (game instance).
    /// Each time a new scene (game) is created, this loading screen will appear to
    /// finalize the loading of each game dependency in a graphics context.
    /// </summary>
    internal class EvLoadingScreen : EvGameScreen
    {
        #region Fields

        /// <summary>
        /// Asset name picked in the constructor from the gamepad state and the culture LCID, loaded
        /// later in LoadContent.
        /// </summary>
        private string m_texture_name;

        /// <summary>
        /// Set by Load; when false no thread is created and Draw renders nothing.
        /// </summary>
        private bool m_loading_is_slow;
        private bool m_other_screens_are_gone;
        private EvGameScreen[] m_screens_to_load_array;

        //app resources
        private Texture2D m_background_texture;
        /// <summary>
        /// Fraction of the bottom-aligned text Y, e.g. 720-pixel viewport and 40-pixel text give
        /// (720-40)*0.59 = 401.
        /// </summary>
        private float VERTICAL_TEXT_POSITON_NORMALIZE_COORDINATE = 0.59f;

        //rending run along in parallel to the game load..
        private Thread m_background_thread;
        /// <summary>
        /// Manual reset so that once Set, every later WaitOne returns true and the worker loop
        /// ends.
        /// </summary>
        private EventWaitHandle m_background_thread_exit;

        //other stuff..
        private ContentManager m_content;
        private GraphicsDevice m_graphics_device;
        private NetworkSession m_network_session;        
        private EvBaseNetworkSession m_windows_net_session;
        private IEvMessageDisplay m_message_display;

        /// <summary>
        /// Captured on the update thread just before the worker starts; GetGameTime adds each
        /// tick's duration to its totals.
        /// </summary>
        private GameTime m_load_start_time;
        private TimeSpan m_load_animation_timer;

        private bool m_loading_has_finished = false;

        #endregion

        #region Initialization

        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private EvLoadingScreen(EvScreenManager a_screen_manager, bool a_slow_loading, EvGameScreen[] a_screens_to_load_array)
        {
            // Also decides whether the worker thread and its exit event exist at all.
            m_loading_is_slow = a_slow_loading;
            m_screens_to_load_array = a_screens_to_load_array;

            // A one second fade-in, during which TransitionAlpha drives both the background tint
            // and the text alpha.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);

            // Only slow loads get a worker thread; Update checks m_background_thread for null
            // before Start and Join.
            if (a_slow_loading)
            {
                m_background_thread =
                    new Thread(BackgroundWorkerThread);

                m_background_thread_exit =
                    new ManualResetEvent(false);
            }

            m_graphics_device = a_screen_manager.GraphicsDevice;

            IServiceProvider services = a_screen_manager.Game.Services;
            m_network_session = (NetworkSession)services.GetService(typeof(NetworkSession));
            m_message_display = (IEvMessageDisplay)services.GetService(typeof(IEvMessageDisplay));

            m_windows_net_session = Evolution.GetWindowsNetSession();

            // select the texture according to the input device and the culture
            if (EvInput.EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
            {
                // The same six LCIDs are tested in both branches, so a change to the French list
                // must be made twice.
                if (CultureInfo.CurrentCulture.LCID == 1036 ||
                    CultureInfo.CurrentCulture.LCID == 5132 ||
                    CultureInfo.CurrentCulture.LCID == 6156 ||
                    CultureInfo.CurrentCulture.LCID == 4108 ||
                    CultureInfo.CurrentCulture.LCID == 2060 ||
                    CultureInfo.CurrentCulture.LCID == 3084)
                    m_texture_name = "TutPadConfig_FR";
                else
                    m_texture_name = "TutPadConfig";
            }
            else
            {
                if (CultureInfo.CurrentCulture.LCID == 1036 ||
                    CultureInfo.CurrentCulture.LCID == 5132 ||
                    CultureInfo.CurrentCulture.LCID == 6156 ||
                    CultureInfo.CurrentCulture.LCID == 4108 ||
                    CultureInfo.CurrentCulture.LCID == 2060 ||
                    CultureInfo.CurrentCulture.LCID == 3084)
                    m_texture_name = "TutMouseConfig_FR";
                else
                    m_texture_name = "TutMouseConfig";

            }
        }


        // loop continuously until asked to stop.
        private void BackgroundWorkerThread()
        {
            // Starting point for the first elapsed interval; GetGameTime moves it forward on every
            // call.
            long current_time = Stopwatch.GetTimestamp();

            // Waits up to 200 ms per frame, giving about five redraws a second until Update sets
            // the exit event.
            while (!m_background_thread_exit.WaitOne(200, false))
            {
                //looper will generate  a nominal, real-time game time. 
                GameTime game_time = GetGameTime(ref current_time);

                // Draws and presents straight from this thread while the update thread is busy
                // adding the next screens.
                DrawLoadAnimation(game_time);
                UpdateWindowsNetworkSession();
            }
        }


        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime a_game_time)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((ScreenState == EvScreenState.Active) &&
                 (ScreenManager.GetScreens().Length == 1))
            {
                // Once set, this stays true; Update reads it to start the load.
                m_other_screens_are_gone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (m_loading_is_slow)
            {
                SpriteBatch sprite_batch = ScreenManager.ScreensSpriteBatch;
                SpriteFont font = Evolution.GlobalResourcesManager.ScreensFont;

                // Accumulates across both callers, the normal Draw and the worker loop, so dots
                // advance on either path.
                m_load_animation_timer += a_game_time.ElapsedGameTime;

                // Draw the loading message.
                string message = Resource.Loading;
                
                if (!m_loading_has_finished)
                {
                    // Five dots per second wrapping at ten, e.g. 1.4 s gives 7 dots and 2.2 s
                    // gives 1.
                    int dots = (int)(m_load_animation_timer.TotalSeconds * 5.0) % 10;
                    message = message + new String('.', dots);
                }
                else
                {
                    message = ResourcePetanque.PressAToContinue;
                }

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewport_size = new Vector2(viewport.Width, viewport.Height);

                Vector2 text_size = font.MeasureString(message);
                Vector2 text_position;

                // Centered horizontally and bottom-aligned, then scaled in Y toward the top.
                text_position = new Vector2((viewport_size.X - text_size.X) / 2f, viewport_size.Y - text_size.Y);
                text_position.Y = text_position.Y * VERTICAL_TEXT_POSITON_NORMALIZE_COORDINATE;

                Color color = new Color(255, 255, 255, TransitionAlpha);

                Rectangle dest_rectangle = new Rectangle(0, 0, viewport.Width, viewport.Height);

                Rectangle src_rectangle = new Rectangle(0, 0, m_background_texture.Width, m_background_texture.Height);
                // Crops the texture rectangle by ratio so the full-viewport destination does not
                // stretch the image.
                EvMathHelper.CropSourceRectangleAccordingToRatio(ref src_rectangle);

                sprite_batch.Begin();

                // Tinting RGB by TransitionAlpha fades the background in from black.
                sprite_batch.Draw(m_background_texture, dest_rectangle, src_rectangle, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
                sprite_batch.DrawString(font, message, text_position, color);
                

                sprite_batch.End();
            }
        }

        // the main purpose here is to allow for more graphic content to be loaded and displayed when the next screen 
        // is rendering its loading stuff.  
        private void DrawLoadAnimation(GameTime a_game_time)
        {
            // Becomes null after any drawing exception below, which stops all later frames from
            // the worker.
            if (m_graphics_device == null || m_graphics_device.IsDisposed)
            {
                return;
            }

            try
            {
                // Clear and Present are called here because this path runs outside the game's own
                // draw loop.
                m_graphics_device.Clear(Color.Black);

                Draw(a_game_time);
                if (m_message_display != null)
                {
                    m_message_display.Update(a_game_time);
                    m_message_display.Draw(a_game_time);
                }

                m_graphics_device.Present();
            }
            catch (Exception)
            {
                // Any failure permanently disables drawing from the worker instead of letting the
                // exception end the thread.
                m_graphics_device = null;
            }
        }

        private GameTime GetGameTime(ref Int64 a_last_time)
        {
            long current_time = Stopwatch.GetTimestamp();
            long elapsed_time = current_time - a_last_time;

            a_last_time = current_time;

            // Converts Stopwatch ticks to 100 ns TimeSpan ticks, e.g. 600000 ticks at 3,000,000 Hz
            // give 2,000,000 ticks, 0.2 s.
            TimeSpan duration = TimeSpan.FromTicks(elapsed_time * 10000000 / Stopwatch.Frequency);
            // Totals are start time plus only the latest interval, not a running sum; elapsed and
            // real elapsed are equal.
            GameTime game_time = new GameTime(m_load_start_time.TotalRealTime + duration, duration, m_load_start_time.TotalGameTime + duration, duration);

            return game_time;
        }

        /// <summary>
        /// Activates the loading screen.
        /// !Warning! : All screens will be removed from the screen manager.
        /// </summary>
        public static void Load(EvScreenManager a_screen_manager, bool a_slow_loading, params EvGameScreen[] a_screens_to_load_array)
        {
            // Tell all the current screens to transition off.
            foreach (EvGameScreen a_screen in (a_screen_manager.GetScreens()))
                a_screen.ExitScreen();

            // Create and activate the loading screen.
            EvLoadingScreen loading_screen = new EvLoadingScreen(a_screen_manager, a_slow_loading, a_screens_to_load_array);
            // Set here as well as by the field initializer, so Update's load branch runs once the
            // old screens leave.
            loading_screen.m_loading_has_finished = false;
            // Added after ExitScreen was called on the others, so it becomes the only screen once
            // their transitions finish.
            a_screen_manager.AddScreen(loading_screen);
        }

        #endregion

        /// <summary>
        /// ContentLoading the background is not associated with the global COntentManager.
        /// </summary>
        public override void LoadContent()
        {
            if (m_content == null)
            {
                // A private content manager, so UnloadContent frees only the tutorial texture.
                m_content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            m_background_texture = m_content.Load<Texture2D>(Path.Combine(EvDirectories.ContentTexture2DDirectory, this.m_texture_name));

            base.LoadContent();
        }

        // Unload the local loader.
        public override void UnloadContent()
        {
            // Throws if LoadContent never ran, since m_content is created there.
            m_content.Unload();
            base.UnloadContent();
        }


        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (!m_loading_has_finished)
            {
                if (m_other_screens_are_gone)
                {
                    if (m_background_thread != null)
                    {
                        // Stored before Start so the worker's first GetGameTime reads the real
                        // start time.
                        m_load_start_time = a_game_time;
                        m_background_thread.Start();
                    }

                    // Null entries are skipped, so callers may pass optional screens in place.
                    foreach (EvGameScreen a_screen in m_screens_to_load_array)
                    {
                        if (a_screen != null)
                        {
                            ScreenManager.AddScreen(a_screen);
                        }
                    }

                    // Set before the thread stops so any frame still drawing shows the continue
                    // prompt and not the dots.
                    m_loading_has_finished = true;

                    if (m_background_thread != null)
                    {
                        // Set and Join must follow the AddScreen loop; the worker keeps the screen
                        // animated until the load is done.
                        m_background_thread_exit.Set();
                        m_background_thread.Join();
                    }

                    // a more general way to force the garbage collector.
                    GC.Collect();

                    // yes, we start over again parallel to out next GameScreen.
                    ScreenManager.RemoveScreen(this);

                    // Keeps the long load from showing up as one huge elapsed-time step on the
                    // next frame.
                    ScreenManager.Game.ResetElapsedTime();

                }
            }
        }

        #region Private Methods

        // note that we want this subroutine to never crash.
        private void UpdateNetworkSession()
        {

            // Skipped once the session is playing; any exception drops the session so it is never
            // updated again.
            if (m_network_session == null || m_network_session.SessionState == NetworkSessionState.Playing)
                return;

            try
            {
                m_network_session.Update();
            }
            catch
            {
                m_network_session = null;
            }
        }

        private void UpdateWindowsNetworkSession()
        {
            if (m_windows_net_session == null)
                return;

            // An exception from the network update nulls the session, so the worker stops calling
            // it.
            try { m_windows_net_session.UpdateNetwork(); }
            catch { m_windows_net_session = null; }
        }

        #endregion
    }
}
