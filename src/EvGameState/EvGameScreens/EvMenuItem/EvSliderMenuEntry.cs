/*
 * Draws a labelled horizontal slider in a menu and keeps a float value between a minimum and a
 * maximum. The value changes through a mouse release on the bar or through ten-percent steps. Draw
 * places the knob from the current value and then calls CalculateClickable, which rebuilds the hit
 * rectangles in screen pixels for the current resolution. OnChangeSlider, hooked to the base
 * entry's selection event, reads the slider rectangle left by the last Draw, so a click maps
 * correctly only after the entry has been drawn once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvGameState;
using Evolution.EvInput;
using Evolution.EvHelpers;

namespace Evolution.EvGameState.EvGameScreens.EvMenuItem
{
    internal class EvSliderMenuEntry : EvMenuEntry
    {
        private float SLIDER_SIZE = 1.0f;
        private float FONT_SIZE = 1.0f;

        private float m_max_value = 100f;
        private float m_min_value = 0f;
        /// <summary>
        /// Starting value; the CurrentValue setter stores any value as given, and clamping happens
        /// only in the change and step methods.
        /// </summary>
        private float m_current_value = 30f;

        private Rectangle m_slider_rectangle;

        public float CurrentValue
        {
            get { return m_current_value; }
            set { m_current_value = value; }
        }

        /// <summary>
        /// Setting a bound does not re-clamp the current value until the next change or step, and
        /// Min must stay below Max for the ratios in Draw and OnChangeSlider to be finite.
        /// </summary>
        public float MinValue
        {
            set { m_min_value = value; }
        }

        public float MaxValue
        {
            set { m_max_value = value; }
        }

        public EvSliderMenuEntry(string a_text, string a_state_bar_text)
            : base(a_text, a_state_bar_text)
        {
            m_on_selected_event += OnChangeSlider;
        }

        protected override void CalculateClickable(float res_scale, int font_index)
        {
            Vector2 size;
            if (font_index == 0)
            {
                size = Evolution.GlobalResourcesManager.ScreensFont.MeasureString(Text);
            }
            else
            {
                size = Evolution.GlobalResourcesManager.ScreensSecondFont.MeasureString(Text);
            }
            size *= FONT_SIZE;

            m_entry_rect = new Rectangle((int)Position.X, (int)Position.Y - (Evolution.GlobalResourcesManager.SliderBackground.Height / 8),
                                        (int)(Evolution.GlobalResourcesManager.SliderBackground.Width * SLIDER_SIZE), (int)size.Y);

            float res_scale_W = Evolution.GameWidth / 1280f;
            float res_scale_H = Evolution.GameHeight / 720f;

            Matrix res_matrix = Matrix.CreateScale(res_scale_H, res_scale_H, 1);

            // The slider width and the text height taken from the rectangle above are scaled by
            // the height factor alone, so the slider keeps its proportions on wide screens.
            Vector2 text_size = new Vector2(m_entry_rect.Width, m_entry_rect.Height);
            text_size = Vector2.Transform(text_size, res_matrix);

            Vector2 slider_size = new Vector2(Evolution.GlobalResourcesManager.SliderBackground.Width * SLIDER_SIZE,
                                             Evolution.GlobalResourcesManager.SliderBackground.Height * SLIDER_SIZE);
            slider_size = Vector2.Transform(slider_size, res_matrix);

            res_matrix = Matrix.CreateScale(res_scale_W, res_scale_H, 1);
            // The label measure instead scales per axis, by GameWidth/1280 and GameHeight/720; at
            // 1920x1080 both factors are 1.5.
            size = Vector2.Transform(size, res_matrix);

            Vector2 menu_item_pos = new Vector2(Position.X, Position.Y);
            EvMathHelper.GetPositionAccordingToResolution(ref menu_item_pos);

            // The label sits left of Position, so the hit rectangle starts one label width to the
            // left and spans label plus slider.
            menu_item_pos.X -= size.X;

            m_entry_rect.X = (int)(menu_item_pos.X);
            m_entry_rect.Y = (int)(menu_item_pos.Y);

            m_entry_rect.Width = (int)(text_size.X + size.X);

            m_entry_rect.Height = (int)(text_size.Y);

            Vector2 slider_pos = new Vector2(Position.X, Position.Y);
            EvMathHelper.GetPositionAccordingToResolution(ref slider_pos);

            // The slider rectangle starts at Position itself: a 200-pixel background at 1280x720
            // spans 200 pixels to its right.
            m_slider_rectangle = new Rectangle((int)(slider_pos.X), (int)(slider_pos.Y),
                                                (int)(slider_size.X), (int)(slider_size.Y));
        }

        public override void Draw(EvMenuScreen a_screen, Vector2 a_position, bool an_is_selected, GameTime a_game_time)
        {
            Color color = an_is_selected ? SELECTED_ENTRY_COLOR : UNSELECTED_ENTRY_COLOR;

            color = new Color(color.R, color.G, color.B, a_screen.TransitionAlpha);

            float res_scale = a_screen.ScreenManager.GraphicsDevice.Viewport.Height / 720f;

            Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.SliderBackground, SLIDER_SIZE, Text, Position,
                                    color, 1, FONT_SIZE, false);

            Vector2 slider_pos = new Vector2(Position.X, Position.Y);
            // Shifting left by half the knob width centres the knob on the value point.
            slider_pos.X -= Evolution.GlobalResourcesManager.SliderButton.Width / 2f;

            float step = Evolution.GlobalResourcesManager.SliderBackground.Width * SLIDER_SIZE;
            // With a 200-pixel bar, range 0 to 100 and value 30, step is 200 * 30 / 100 = 60.
            step = step * (m_current_value - m_min_value) / (m_max_value - m_min_value);

            float aspect_ratio = Evolution.AspectRatio;
            // Below a 1.6 aspect ratio the offset is multiplied by the ratio, so at 4:3 (about
            // 1.33) the 60 above becomes about 80.
            if (aspect_ratio < 1.6f)
            {
                step *= aspect_ratio;
            }

            slider_pos.X += step;

            Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.SliderButton, SLIDER_SIZE, "", slider_pos,
                                    color, 1, FONT_SIZE);

            // Rebuilt every frame so the hit areas follow the resolution, with the second font
            // measuring the label.
            CalculateClickable(res_scale, 1);
        }

        public void OnChangeSlider(object a_sender, EventArgs an_event_arg)
        {
            // Only a left-button release inside the bar counts; a bar at X 100, 200 wide, clicked
            // at X 150 gives 0.25, then 25 for range 0 to 100.
            if (EvMouse.LeftButtonJustReleased && m_slider_rectangle.Contains(EvMouse.MousePos))
            {
                m_current_value = (EvMouse.MousePos.X - m_slider_rectangle.X) / (float)m_slider_rectangle.Width;

                m_current_value *= m_max_value - m_min_value;
                m_current_value += m_min_value;

                if (Evolution.SoundManager != null)
                {
                    Evolution.SoundManager.Play2DCue("upAndDown");
                }
            }

            // Runs even without a click, pulling a value set out of range back inside.
            m_current_value = MathHelper.Clamp(m_current_value, m_min_value, m_max_value);
        }

        public void IncCurrentValue()
        {
            // A tenth of the range per step; from 95 in 0 to 100 this reaches 105 and the clamp
            // returns 100.
            m_current_value += ((m_max_value - m_min_value) * 0.1f);

            m_current_value = MathHelper.Clamp(m_current_value, m_min_value, m_max_value);
        }

        public void DecCurrentValue()
        {
            m_current_value -= ((m_max_value - m_min_value) * 0.1f);

            m_current_value = MathHelper.Clamp(m_current_value, m_min_value, m_max_value);
        }
    }
}
