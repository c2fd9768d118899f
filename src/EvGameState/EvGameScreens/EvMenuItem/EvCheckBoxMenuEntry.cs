using static global::Evolution.Evolution;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

using Evolution.EvHelpers;

namespace Evolution.EvGameState.EvGameScreens.EvMenuItem
{
    /// <summary>
    /// My custom menu entry that features a checkbox at the beginning of a line
    /// </summary>
    class EvCheckBoxMenuEntry : EvMenuEntry
    {
        #region Fields (2)

        private bool m_checked;

        #endregion

        #region Properties

        // Get or set the state of the checkbox
        public bool Checked
        {
            get { return m_checked; }
            set { m_checked = value; }
        }

        #endregion

        #region constants
        private float CHECK_SIZE = 1.0f;
        private float FONT_SIZE = 1.0f;
        #endregion

        #region Constructors (1)

        public EvCheckBoxMenuEntry(string a_text, string a_state_bar_text) : base(a_text, a_state_bar_text)
        {
            // Selecting the entry toggles the check, so one activation flips it once.
            m_on_selected_event += OnChangeCheck;
        }

        #endregion

        #region Methods

        protected override void CalculateClickable(float res_scale, int font_index)
        {
            Vector2 textSize;
            // Index 0 measures with the first screens font, any other index with the second font.
            if (0 == font_index)
                textSize = GlobalResourcesManager.ScreensFont.MeasureString(Text);
            else
                textSize = GlobalResourcesManager.ScreensSecondFont.MeasureString(Text);
          
            textSize *= FONT_SIZE;
            // Compute the clickable rectangle
            m_entry_rect = new Rectangle((int)Position.X, (int)Position.Y - GlobalResourcesManager.CheckOn.Height/8, (int)(GlobalResourcesManager.CheckOn.Width * CHECK_SIZE), (int)(GlobalResourcesManager.CheckOn.Height * CHECK_SIZE));

            // Layout is authored for 1280x720; at 1920x1080 both scales are 1.5.
            float xscale = Evolution.GameWidth / 1280.0f;
            float yscale = Evolution.GameHeight / 720.0f;
            // Compensate only the clickable rectangle that runs on the shader
            Matrix yScaleMat = Matrix.CreateScale(yscale, yscale, 1.0f);
            Vector2 rectSize = new Vector2(m_entry_rect.Width, m_entry_rect.Height);
            // The checkbox box is scaled by the vertical factor only, so it stays square whatever
            // the aspect ratio.
            rectSize = Vector2.Transform(rectSize, yScaleMat);
            // Compute scale at the cost of loosing the screen ratio
            yScaleMat = Matrix.CreateScale(xscale, yscale, 1.0f);
            // Compensate the clickable rect and the text that both run on the shader
            textSize = Vector2.Transform(textSize, yScaleMat);

            Vector2 uiTextPos = new Vector2(Position.X, Position.Y);
            EvMathHelper.GetPositionAccordingToResolution(ref uiTextPos);
            // The rectangle is moved left by the text width so it starts where the text begins and
            // spans both text and box.
            uiTextPos.X -= textSize.X;
            m_entry_rect.X = (int)uiTextPos.X;
            m_entry_rect.Y = (int)uiTextPos.Y;
            m_entry_rect.Width = (int)(rectSize.X + textSize.X);
            m_entry_rect.Height = (int)rectSize.Y;
        }

        // Draw the menu entry
        public override void Draw(EvMenuScreen a_screen, Vector2 a_position, bool an_is_selected, GameTime a_game_time)
        {
            // Draw text: If the menu is selected, we will paint it in another color
            Color color = (an_is_selected) ? SELECTED_ENTRY_COLOR : UNSELECTED_ENTRY_COLOR;
            // Alpha follows the screen transition so the entry fades in and out with its screen.
            color = new Color(color.R, color.G, color.B, a_screen.TransitionAlpha);
            float resScale = a_screen.ScreenManager.GraphicsDevice.Viewport.Height / 720.0f; ;

            // Draw string
            if (m_checked)
                global::Evolution.Evolution.FontManager.DrawString(GlobalResourcesManager.CheckOn, CHECK_SIZE, Text, Position, color, 1, FONT_SIZE, false);
            else
                global::Evolution.Evolution.FontManager.DrawString(GlobalResourcesManager.CheckOff, CHECK_SIZE, Text, Position, color, 1, FONT_SIZE, false);

            // Draw state sentence if selected
            Vector2 textPos;
            // Entries built without state bar text draw no state sentence.
            if (an_is_selected && null != m_state_bar_text)
            {
                textPos = Position;
                // The state sentence is centred horizontally on the game width.
                textPos.X = Evolution.GameWidth / 2.0f;
                DrawStateText(a_screen, ref textPos, ref color, resScale);
            }

            // Compute the entry's clickable rectangle for navigating with the mouse
            CalculateClickable(resScale, 1);
        }

        public void OnChangeCheck(object a_sender, EventArgs an_event_arg)
        {
            m_checked = !m_checked;
        }

        #endregion
    }
}
