/*
 * Draws a text menu entry centred on its resolution-adjusted position, pulsing gently in size as
 * it is selected, and rebuilds the mouse hit rectangle from the same text measurement. Draw calls
 * CalculateClickable as its last step, so the hit rectangle follows the current text, position and
 * game height every frame.
 */
namespace Evolution.EvGameState.EvGameScreens.EvMenuItem
{
    using System;
    using System.Xml.Serialization;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using global::Evolution.EvHelpers;
    using global::Evolution.EvInput;

    internal class EvButtonMenuEntry : EvMenuEntry
    {
        /// <summary>
        /// Multiplier on the measured text size before resolution scaling; at 1 it leaves the
        /// measurement unchanged.
        /// </summary>
        private float FONT_SIZE = 1;

        public EvButtonMenuEntry(string a_text, string a_state_bar_text)
            : base(a_text, a_state_bar_text)
        {
        }

        /// <summary>
        /// Builds m_entry_rect from the text measured with the first or second screens font, scaled
        /// by GameHeight / 720 and centred on Position; at a height of 1080 a 200x40 measurement
        /// becomes 300x60, and a centre of (640,360) gives (490,330,300,60).
        /// </summary>
        protected override void CalculateClickable(float res_scale, int font_index)
        {
            Vector2 lRectSize;

            if (font_index == 0)
                lRectSize = Evolution.GlobalResourcesManager.ScreensFont.MeasureString(Text);
            else
                lRectSize = Evolution.GlobalResourcesManager.ScreensSecondFont.MeasureString(Text);

            lRectSize *= FONT_SIZE;

            float res_scale_y = Evolution.GameHeight / 720.0f;
            Matrix scaleMatrix = Matrix.CreateScale(res_scale_y, res_scale_y, 1.0f);
            lRectSize = Vector2.Transform(lRectSize, scaleMatrix);

            Vector2 lRectPos = new Vector2(Position.X, Position.Y);
            EvMathHelper.GetPositionAccordingToResolution(ref lRectPos);
            lRectPos.X -= lRectSize.X / 2;
            lRectPos.Y -= lRectSize.Y / 2;
            m_entry_rect.X = (int)lRectPos.X;
            m_entry_rect.Y = (int)lRectPos.Y;
            m_entry_rect.Width = (int)lRectSize.X;
            m_entry_rect.Height = (int)lRectSize.Y;
        }

        public override void Draw(EvMenuScreen a_screen, Vector2 a_position, bool an_is_selected, GameTime a_game_time)
        {
            Color l_color = (an_is_selected) ? EvMenuEntry.SELECTED_ENTRY_COLOR : UNSELECTED_ENTRY_COLOR;

            double time = a_game_time.TotalGameTime.TotalSeconds;

            // Ranges from 0 to 2, so with a full m_selection_fade the extra scale reaches 0.1; at
            // a viewport height of 720 the text swells from 1.0 to 1.1.
            float pulsate = (float)(Math.Sin(time * 6)) + 1;

            Viewport r_viewport = a_screen.ScreenManager.GraphicsDevice.Viewport;
            float scale = (r_viewport.Height / 720.0f);

            float fScale = scale + (pulsate * 0.05f) * m_selection_fade;

            // Keeps the entry colour but takes the alpha from the screen transition, so the text
            // fades with the screen.
            l_color = new Color(l_color.R, l_color.G, l_color.B, a_screen.TransitionAlpha);

            // Half the text width and half the line spacing put the string's centre on the drawing
            // position; a_position is used only for the state text.
            Vector2 origin = new Vector2(Evolution.GlobalResourcesManager.ScreensFont.MeasureString(Text).X / 2,
                Evolution.GlobalResourcesManager.ScreensFont.LineSpacing / 2);
            Vector2 lTrPos = Position;
            EvMathHelper.GetPositionAccordingToResolution(ref lTrPos);
            a_screen.ScreenManager.ScreensSpriteBatch.DrawString(Evolution.GlobalResourcesManager.ScreensFont, Text, lTrPos,
                l_color, 0, origin, fScale, SpriteEffects.None, 0);

            if (an_is_selected == true)
            {
                if (m_state_bar_text != null)
                {
                    DrawStateText(a_screen, ref a_position, ref l_color, scale);
                }
            }

            CalculateClickable(scale, 0);
        }
    }
}
