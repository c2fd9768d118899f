/*
 * Popup confirmation box that shows a message on a gradient background with Select and Back
 * prompts. Update recomputes the whole layout every frame: a scale from the viewport height,
 * centred text, a padded background, then the prompts, their clickable rectangles and a mouse
 * check on them. Accept or cancel comes from menu input in UpdateInput or from a left-button
 * release over a prompt. Either way the matching event is raised if anyone subscribed, then the
 * screen exits. Draw only fades the screen behind and draws the background and message; the
 * prompts are drawn from Update.
 */
using static global::Evolution.Evolution;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Evolution.EvInput;
using Evolution.EvHelpers;

namespace Evolution.EvGameState.EvGameScreens
{
    class EvMessageBoxScreen : EvGameScreen
    {
        #region Fields

        /// <summary>
        /// Pixels added on each side of the scaled text to size the background.
        /// </summary>
        private const int HORIZONTAL_PAD = 32;
        private const int VERTICAL_PAD = 32;

        private const string TEXTURE_NAME = "gradient";

        /// <summary>
        /// Used as the scale of the button sprite and also added to each prompt's measured width.
        /// </summary>
        private const float SPRITE_SIZE = 0.5f;

        private Rectangle m_background_rectangle;

        private static readonly Color FONT_COLOR = Color.WhiteSmoke;
        private string m_message;
        private Texture2D m_message_box_background; 
        /// <summary>
        /// Set in Update to viewport height / 720, so a 1080-pixel-high viewport gives 1.5.
        /// </summary>
        private float m_scale = 1.0f;

        private Vector2 m_text_position;

        private Rectangle m_select_clickable_rect;

        private Rectangle m_cancel_clickable_rect;
        #endregion

        #region Events

        /// <summary>
        /// Raised before the screen exits, for a select input or a click on the Select prompt.
        /// </summary>
        public event EventHandler<EventArgs> m_accepted_event;

        public event EventHandler<EventArgs> m_canceled_event;

        #endregion

        #region Initialization

        /// <summary>
        /// When true, Update makes the box two line spacings taller to leave room for the prompts.
        /// </summary>
        private bool m_use_default_message = true;
        /// <summary>
        /// Constructor automatically reserves room for the standard
        /// Select/Back usage prompt.
        /// </summary>
        public EvMessageBoxScreen(string a_message)
            : this(a_message, true){
        }


        /// <summary>
        /// Constructor lets the caller specify whether to reserve room for the
        /// standard Select/Back usage prompt.
        /// </summary>
        public EvMessageBoxScreen(string a_message, bool an_use_default_message)
        {
            //Screen specific
            if (an_use_default_message)
                m_message = a_message;
            else
                m_message = a_message;

            // Update reads this flag to decide whether to reserve that extra height.
            m_use_default_message = an_use_default_message;

            //Generic
            IsPopup = true;

            // The screen takes one second to appear and one second to leave.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void UpdateInput(EvGameScreenInputState an_input_state)
        {
            // Select is tested first, so if both inputs arrive in one frame only the accept event
            // fires.
            if (an_input_state.MenuSelect)
            {
                if (m_accepted_event != null)
                    m_accepted_event(this, EventArgs.Empty);
                ExitScreen();
            }
            else if (an_input_state.MenuCancel)
            {
                if (m_canceled_event != null)
                    m_canceled_event(this, EventArgs.Empty);
                ExitScreen();
            }
        } 
        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime a_game_time)
        {
            // Darkens the screen behind to two thirds of this screen's transition alpha, so the
            // backdrop fades along with the box.
            ScreenManager.FadeToBlack(TransitionAlpha * 2/3);

            // A white tint carrying the transition alpha, so the background and the text fade in
            // and out together.
            Color l_color = new Color(255, 255, 255, TransitionAlpha);

            ScreenManager.ScreensSpriteBatch.Begin();

            ScreenManager.ScreensSpriteBatch.Draw(m_message_box_background, m_background_rectangle, l_color);
            
            ScreenManager.ScreensSpriteBatch.DrawString(GlobalResourcesManager.ScreensSecondFont, m_message, m_text_position, l_color, 0, Vector2.Zero, m_scale, SpriteEffects.None, 0.0f);

            ScreenManager.ScreensSpriteBatch.End();
        } 
        #endregion
        #region Update

        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);

            m_scale = ScreenManager.GraphicsDevice.Viewport.Height / 720.0f;

            // Both sizes start equal: the box size may grow below, while the message size stays as
            // the text height for placing the prompts.
            Vector2 l_message_box_size = GlobalResourcesManager.ScreensSecondFont.MeasureString(m_message);
            Vector2 l_message_size = GlobalResourcesManager.ScreensSecondFont.MeasureString(m_message);

            // With a LineSpacing of 30, for example, the box grows by 60.
            if (m_use_default_message)
                l_message_box_size.Y += (GlobalResourcesManager.ScreensSecondFont.LineSpacing * 2);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // Centres the scaled box: a 1280x720 viewport, a 400x100 box and scale 1 put the text
            // at (440, 310).
            m_text_position = (viewportSize - l_message_box_size*m_scale) / 2;

            // The background reaches 32 pixels past the text on every side; the example above
            // gives (408, 278, 464, 164).
            m_background_rectangle = new Rectangle((int)m_text_position.X - HORIZONTAL_PAD,
                                                      (int)m_text_position.Y - VERTICAL_PAD,
                                                      (int)(l_message_box_size.X * m_scale) + HORIZONTAL_PAD*2,
                                                      (int)(l_message_box_size.Y * m_scale) + VERTICAL_PAD*2);

            //Draw Navigation Buttons
            Vector2 l_resolution = new Vector2(1280.0f, 720.0f);
            // The prompts are placed in a fixed 1280x720 layout using the unscaled box size, then
            // moved below the message text. A 400x160 box with a 100-high message gives (440,
            // 280), then Y = 380.
            Vector2 l_buttons_pos = (l_resolution - l_message_box_size) / 2;

            l_buttons_pos.Y += l_message_size.Y;

            DrawNavigationButtons(l_buttons_pos);
        }

        private void DrawNavigationButtons(Vector2 a_buttons_pos)
        {
            // Leaves one ScreensFont line spacing between the message and the prompts.
            a_buttons_pos.Y += GlobalResourcesManager.ScreensFont.LineSpacing;

            float l_select_button_width = GlobalResourcesManager.ScreensFont.MeasureString(ResourcePetanque.Select).X + SPRITE_SIZE;
            float l_cancel_button_width = GlobalResourcesManager.ScreensFont.MeasureString(ResourcePetanque.Back).X + SPRITE_SIZE;

            Color l_color = new Color(FONT_COLOR.R, FONT_COLOR.G, FONT_COLOR.B, TransitionAlpha);

            // With a connected pad the prompt shows the A button sprite; otherwise it shows the
            // Enter key sprite.
            if (EvGamePadsManager.GetGamePad(m_default_player_index).Connected == true)
                FontManager.DrawString(GlobalResourcesManager.AButton, SPRITE_SIZE, ResourcePetanque.Select, a_buttons_pos, l_color, 1, 1.0f);
            else
                FontManager.DrawString(GlobalResourcesManager.EnterKey, SPRITE_SIZE, ResourcePetanque.Select, a_buttons_pos, l_color, 1, 1.0f);

            // The click area is the prompt width by half the measured text height, then converted
            // in place by the resolution helper.
            m_select_clickable_rect = new Rectangle((int)a_buttons_pos.X, (int)a_buttons_pos.Y, (int)(l_select_button_width), (int)(SPRITE_SIZE * GlobalResourcesManager.ScreensFont.MeasureString(ResourcePetanque.Select).Y));
            EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution(ref m_select_clickable_rect, true);

            int l_game_width = GameWidth;
            // Moves the Back prompt right by the background width minus 1.2 or 1.5 times its
            // scaled width, with 1.5 at widths 1280 and 1920. At 1280, a 464-wide background and a
            // 60-wide prompt give +374.
            if (l_game_width != 1280 && l_game_width != 1920)
                a_buttons_pos.X += ((m_background_rectangle.Width  - 1.2f * l_cancel_button_width * l_game_width/1280.0f));
            else
                a_buttons_pos.X += ((m_background_rectangle.Width  - 1.5f * l_cancel_button_width * l_game_width/1280.0f));

            if (EvGamePadsManager.GetGamePad(m_default_player_index).Connected == true)
                FontManager.DrawString(GlobalResourcesManager.BButton, SPRITE_SIZE, ResourcePetanque.Back, a_buttons_pos, l_color, 1, 1.0f);
            else
                FontManager.DrawString(GlobalResourcesManager.EscKey, SPRITE_SIZE, ResourcePetanque.Back, a_buttons_pos, l_color, 1, 1.0f);

            m_cancel_clickable_rect = new Rectangle((int)a_buttons_pos.X, (int)a_buttons_pos.Y, (int)(l_cancel_button_width), (int)(SPRITE_SIZE * GlobalResourcesManager.ScreensFont.MeasureString(ResourcePetanque.Back).Y));
            EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution(ref m_cancel_clickable_rect, true);

            // Runs after both rectangles are rebuilt, so clicks are tested against this frame's
            // layout.
            UpdateMouseInputOnButtons();
        }

        public override void LoadContent()
        {
            ContentManager l_content = ScreenManager.Game.Content;

            string l_asset_path;
            l_asset_path = System.IO.Path.Combine(EvDirectories.ContentTextureDirectory, TEXTURE_NAME);
            // Loads the gradient texture from the content texture folder; Draw uses it as the box
            // background.
            m_message_box_background = l_content.Load<Texture2D>(l_asset_path);
        }

        #endregion

        private void UpdateMouseInputOnButtons()
        {
            // Clicks are ignored unless the screen is active.
            if (!IsActive)
                return;

            // Acts on release of the left button, and Select is tested before Back.
            if (m_select_clickable_rect.Contains(EvMouse.MousePos) && EvMouse.LeftButtonJustReleased)
            {
                if (m_accepted_event != null)
                    m_accepted_event(this, EventArgs.Empty);
                ExitScreen();
            }
            else if (m_cancel_clickable_rect.Contains(EvMouse.MousePos) && EvMouse.LeftButtonJustReleased)
            {
                if (m_canceled_event != null)
                    m_canceled_event(this, EventArgs.Empty);
                ExitScreen();
            }
        }
    }
}
