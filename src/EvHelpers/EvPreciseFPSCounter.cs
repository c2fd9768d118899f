/*
 * Measures frame rate as a game component. Draw counts rendered frames, while Update turns elapsed
 * and total game time into current, average, best and worst figures and, when Visible, writes them
 * as text lines near the top left. Averages are measured from the last Reset, which clears the
 * extremes and records the reset moment. Keys reset the figures, toggle the display and tune a
 * sleep duration that is only exposed through SleepingTime.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using Evolution.EvInput;

namespace Evolution.EvHelpers {
    public class EvPreciseFPSCounter : DrawableGameComponent {
        int m_total_frames_count;
        double m_current_FPS;
        double m_average_FPS;
        double m_highest_FPS;
        /// <summary>
        /// Starts at the largest double so the first sample always becomes the minimum;
        /// m_best_frame_time uses the same seed.
        /// </summary>
        double m_lowest_FPS = double.MaxValue;
        double m_last_frame_time;
        double m_average_frame_time;
        double m_best_frame_time = double.MaxValue;
        double m_worst_frame_time;
        double m_reset_time_ms;
        double m_reset_time_s;
        /// <summary>
        /// Milliseconds adjusted with the Add and Subtract keys; Subtract never lets it fall below
        /// 1.
        /// </summary>
        int m_sleeping_time = 1;


        public EvPreciseFPSCounter(Game game)
            : base(game) {
        }

        public int SleepingTime {
            get { return m_sleeping_time; }
        }

        public override void Update(GameTime a_game_time) {
            // The first update, with zero total time, is skipped so no figures are computed from
            // an empty clock.
            if (a_game_time.TotalGameTime != TimeSpan.Zero) {
                CalculateFPS(a_game_time);
                if (this.Visible == true) {
                    float scale = .75f;
                    Vector2 position = new Vector2(100, 100);
                    string text = "Current FPS: " + m_current_FPS;
                    Evolution.FontManager.DrawString(text, position, 1, scale);
                    position.Y += scale * Evolution.FontManager.SecondHeight;

                    text = "Average FPS: " + m_average_FPS;
                    Evolution.FontManager.DrawString(text, position, 1, scale);
                    position.Y += scale * Evolution.FontManager.SecondHeight;
                    text = "Max FPS: " + m_highest_FPS + " Min FPS: " + m_lowest_FPS;
                    Evolution.FontManager.DrawString(text, position, 1, scale);
                    position.Y += scale * Evolution.FontManager.SecondHeight;
                    text = "Average Frame: " + m_average_frame_time;
                    Evolution.FontManager.DrawString(text, position, 1, scale);
                    position.Y += scale * Evolution.FontManager.SecondHeight;
                    text = "Best Frame: " + m_best_frame_time + "Worst Frame: " + m_worst_frame_time;
                    Evolution.FontManager.DrawString(text, position, 1, scale);
                    position.Y += scale * Evolution.FontManager.SecondHeight;
                    text = "Sleeping Time: " + m_sleeping_time + " ms";
                    Evolution.FontManager.DrawString(text, position, 1, scale);
                }

                // F alone resets; Ctrl with F toggles the display and restarts the figures when it
                // is turned on, so stale extremes are not shown.
                if (EvKeyboard.IsJustPressed(Keys.F)) {
                    Reset(a_game_time);
                }
                if (EvKeyboard.IsJustPressedWithCtrlLeft(Keys.F)) {
                    this.Visible = !this.Visible;
                    if (this.Visible) {
                        Reset(a_game_time);
                    }
                }
                if (EvKeyboard.IsJustPressed(Keys.Add)) {
                    m_sleeping_time++;
                }
                if (EvKeyboard.IsJustPressed(Keys.Subtract)) {
                    m_sleeping_time--;
                    if (m_sleeping_time <= 0) {
                        m_sleeping_time = 1;
                    }
                }
            }
            base.Update(a_game_time);
        }

        void CalculateFPS(GameTime a_game_time) {
            // Current rate is the inverse of this frame's elapsed time: 0.02 s gives 50 FPS. The
            // average divides frames drawn since the reset by seconds since the reset, e.g. 300
            // frames in 5 s gives 60.
            m_current_FPS = 1.0d / a_game_time.ElapsedGameTime.TotalSeconds;
            m_average_FPS = m_total_frames_count / (a_game_time.TotalGameTime.TotalSeconds - m_reset_time_s);

            // A zero elapsed time makes the rate infinite, and that value is kept out of the
            // maximum.
            if (m_current_FPS > m_highest_FPS && !double.IsInfinity(m_current_FPS)) {
                m_highest_FPS = m_current_FPS;
            }
            if (m_current_FPS < m_lowest_FPS) {
                m_lowest_FPS = m_current_FPS;
            }

            // Inverting again gives the frame's duration in milliseconds, 1000 / 50 = 20 ms; the
            // best time ignores zero durations.
            m_last_frame_time = (1000.0d / m_current_FPS);
            // With no frame drawn since a reset this divides by zero, which for doubles yields
            // infinity or NaN rather than an exception.
            m_average_frame_time = (a_game_time.TotalGameTime.TotalMilliseconds - m_reset_time_ms) / m_total_frames_count;
            if (m_last_frame_time < m_best_frame_time && m_last_frame_time != 0) {
                m_best_frame_time = m_last_frame_time;
            }
            if (m_last_frame_time > m_worst_frame_time) {
                m_worst_frame_time = m_last_frame_time;
            }
        }

        public override void Draw(GameTime a_game_time) {
            // Runs once per drawn frame, so the average counts frames actually rendered rather
            // than updates.
            m_total_frames_count++;
        }

        public void Reset(GameTime a_game_time) {
            m_total_frames_count = 0;
            m_average_FPS = 0.0d;
            m_highest_FPS = 0.0d;
            // Extremes restart at 999 here, not at double.MaxValue as the field initialisers use.
            m_lowest_FPS = 999;
            m_average_frame_time = 0;
            m_best_frame_time = 999;
            m_worst_frame_time = 0;
            // Adding the difference sets each mark to the current total time, so a reset at 12.5 s
            // stores 12500 ms and 12.5 s.
            m_reset_time_ms += a_game_time.TotalGameTime.TotalMilliseconds - m_reset_time_ms;
            m_reset_time_s += a_game_time.TotalGameTime.TotalSeconds - m_reset_time_s;
        }
    }
}
