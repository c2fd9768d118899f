/*
 * Pops up a "network busy" panel with a spinning icon over the current screen while an
 * asynchronous network operation runs. Each Update polls the IAsyncResult. When the operation
 * completes, the screen raises m_operation_completed_event with that result, starts exiting and
 * drops the reference, so the event fires only once. LoadContent must run before Draw, since Draw
 * measures and draws the loaded textures.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using System.IO;
using Evolution.EvHelpers;
using Evolution.EvNetwork;
using Evolution.EvGame.EvParty;
using Evolution.EvGraphics;

namespace Evolution.EvGameState.EvNetworkScreens
{
    /// <summary>
    /// Just an infinite indicator telling tha a network operation is running...
    /// </summary>
    class EvNetworkBusyScreen : EvGameScreen
    {
        private const string ROTATING_TEXTURE_NAME = "2D\\portraits\\pastille_green";

        private const string BACKGROUND_TEXTURE_NAME = "gradient";

        private const int HORIZONTAL_PAD = 32;

        private const int VERTICAL_PAD = 32;
        IAsyncResult m_async_result;
        private Texture2D m_background_texture;
        private Texture2D m_rotating_texture;

        /// <summary>
        /// Subscribers receive the completed IAsyncResult wrapped in event arguments. With no
        /// subscriber, the screen simply exits.
        /// </summary>
        public event EventHandler<EvOperationCompletedEventArgs> m_operation_completed_event;

        /// <summary>
        /// A null result never completes, so the screen stays up until something else removes it.
        /// </summary>
        public EvNetworkBusyScreen(IAsyncResult an_async_result): base()
        {
            m_async_result = an_async_result;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void Draw(GameTime a_game_time)
        {
            SpriteBatch sprite_batch = ScreenManager.ScreensSpriteBatch;
            SpriteFont font = Evolution.GlobalResourcesManager.ScreensFont;

            string message = Resource.NetworkBusy;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewport_size = new Vector2(viewport.Width, viewport.Height);

            Vector2 text_size = font.MeasureString(message);
            // Uses the texture width for both dimensions, so the icon is laid out as a square.
            Vector2 rotating_size = new Vector2(m_rotating_texture.Width);
            
            // The content block is the message stacked above the icon, with VERTICAL_PAD between
            // them. For example, 200×30 text and a 64-pixel icon give a 200×126 block, centred in
            // the viewport, with a background 32 pixels larger on every side.
            text_size.X = Math.Max(text_size.X, rotating_size.X);
            text_size.Y += rotating_size.Y + VERTICAL_PAD;


            Vector2 text_position = (viewport_size - text_size) / 2;

            Rectangle background_rectangle = new Rectangle((int)text_position.X - HORIZONTAL_PAD,
                (int)text_position.Y - VERTICAL_PAD,
                (int)text_size.X + HORIZONTAL_PAD * 2,
                (int)text_size.Y + VERTICAL_PAD * 2);


            Color color = new Color(255, 255, 255, TransitionAlpha);

            sprite_batch.Begin();

            sprite_batch.Draw(m_background_texture, background_rectangle, color);
            sprite_batch.DrawString(font, message, text_position, color);

            // Spins at 3 radians per second of total game time, so the angle stays continuous from
            // frame to frame.
            float rotation = (float)a_game_time.TotalGameTime.TotalSeconds * 3.0f;

            // Centred horizontally in the block and placed on its bottom row. Setting the origin
            // at the texture centre makes the icon rotate in place.
            Vector2 rotating_texture_position = new Vector2(text_position.X + text_size.X / 2,
                text_position.Y + text_size.Y - rotating_size.Y / 2);

            sprite_batch.Draw(m_rotating_texture, rotating_texture_position, null, color, rotation,
                rotating_size / 2, 1, SpriteEffects.None, 0);            

            sprite_batch.End();            
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            m_background_texture = content.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureDirectory, BACKGROUND_TEXTURE_NAME));
            m_rotating_texture = content.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureDirectory, ROTATING_TEXTURE_NAME));
        }

        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);


            if ((m_async_result != null) && (m_async_result.IsCompleted))
            {
                if (m_operation_completed_event != null)
                {
                    m_operation_completed_event(this, new EvOperationCompletedEventArgs(m_async_result));
                }
                ExitScreen();
                // Clearing the reference after ExitScreen makes later updates during the exit
                // transition skip this block.
                m_async_result = null;
            }
        }

       
    }
}
