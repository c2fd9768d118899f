/*
 * Orbits the camera around a target point on a sphere whose radius, yaw and pitch come from the
 * gamepad. UpdateCameraAccordingToInput turns stick deflection into changes of distance, yaw and
 * pitch. UpdateInternals then clamps the distance and places the camera around the target model's
 * position before handing over to the base camera.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvGraphics;
using System;
using Evolution.EvHelpers;
using Evolution.EvInput;
using Evolution.EvPhysics;
using Microsoft.Xna.Framework.Input;
using Evolution.EvGame;

namespace Evolution.EvCameras
{
    class EvLockCamera : EvBaseCamera
    {
        /// <summary>
        /// Optional; while it is null, the last stored target position stays the orbit centre.
        /// </summary>
        private EvModel m_target_model;

        public EvModel Target
        {
            set { m_target_model = value; }
        }

        /// <summary>
        /// Clamping happens here, so the distance may leave its range during input handling and is
        /// pulled back on the next update.
        /// </summary>
        public override void UpdateInternals()
        {
            //Update the camera depending of some parameters
            if (m_distance_to_target < m_min_distance)
            {
                m_distance_to_target = m_min_distance;
            }
            else if (m_distance_to_target > m_max_distance)
            {
                m_distance_to_target = m_max_distance;
            }

            // This is the spherical offset from the target, and pitch is negated, so positive
            // pitch puts the camera below it. Example: distance 10, yaw 0 and pitch 0 give (0, 0,
            // 10).
            m_position.X = (float)(m_distance_to_target * Math.Cos(-m_pitch) * Math.Sin(m_yaw));
            m_position.Z = (float)(m_distance_to_target * Math.Cos(-m_pitch) * Math.Cos(m_yaw));
            m_position.Y = (float)(m_distance_to_target * Math.Sin(-m_pitch));

            if (m_target_model != null)
            {
                m_target_position = m_target_model.Position;
            }

            m_position += m_target_position;

            base.UpdateInternals();
        }

        protected override void UpdateCameraAccordingToInput(GameTime a_game_timer, PlayerIndex a_player_index)
        {
            EvGamePad gp = EvGamePadsManager.GetGamePad(a_player_index);

            // Right stick Y is scaled by frame milliseconds, so full deflection over a 16 ms frame
            // moves the camera 16 units closer.
            DistanceToTarget = DistanceToTarget - gp.StickRightY * (float)Evolution.GameTimer.ElapsedGameTime.TotalMilliseconds;

            float yaw = 0, pitch = 0;

            // Yaw
            yaw += gp.StickLeftX * (float)Evolution.GameTimer.ElapsedGameTime.TotalMilliseconds * 0.1f;

            // Pitch
            pitch += gp.StickLeftY * (float)Evolution.GameTimer.ElapsedGameTime.TotalMilliseconds * 0.1f;

            // Full left-stick deflection over a 16 ms frame adds 1.6 to the angle.
            Yaw += yaw;

            // The shared inversion flag flips only the pitch direction.
            if (!EvCameraManager.m_axis_inverted)
            {
                Pitch += pitch;
            }
            else
            {
                Pitch -= pitch;
            }

            base.UpdateCameraAccordingToInput(a_game_timer, a_player_index);
        }
    }
}
