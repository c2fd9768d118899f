/*
 * Moves and turns a free camera from one gamepad each frame. The left stick slides the camera
 * along its facing and sideways axes, the directional pad raises or lowers it, and the right stick
 * changes yaw and pitch. UpdateInternals then rebuilds those axes and the look target from the new
 * angles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Evolution.EvInput;

namespace Evolution.EvCameras
{
    /** @brief free camera moved with the gamepad sticks and the directional pad
     */
    public class EvFreeCamera : EvBaseCamera
    {
        protected override void UpdateCameraAccordingToInput(GameTime a_game_timer, PlayerIndex a_player_index)
        {
            EvGamePad gamepad = EvGamePadsManager.GetGamePad(a_player_index);

            // Movement is scaled by elapsed milliseconds, so a full stick moves one unit per
            // millisecond: a stick at 0.5 held for 16 ms moves the camera 8 units.
            m_position += m_front_vector * gamepad.StickLeftY * (float)(a_game_timer.ElapsedGameTime.TotalMilliseconds);
            m_position -= (m_right_vector * gamepad.StickLeftX) * (float)(a_game_timer.ElapsedGameTime.TotalMilliseconds);

            if (gamepad.UpPressed) {
                m_position += m_up_vector * 0.1f * (float)a_game_timer.ElapsedGameTime.TotalMilliseconds;
            }
            if (gamepad.DownPressed)
            {
                m_position -= m_up_vector * 0.1f * (float)a_game_timer.ElapsedGameTime.TotalMilliseconds;
            }

            float deltaX = 0f;
            // Turning is 0.1 per millisecond: a full right stick over 16 ms adds -1.6 to the yaw.
            deltaX -= gamepad.StickRightX * (float)a_game_timer.ElapsedGameTime.TotalMilliseconds * 0.1f;

            float deltaY = 0f;
            deltaY -= gamepad.StickRightY * (float)a_game_timer.ElapsedGameTime.TotalMilliseconds * 0.1f;

            Yaw += deltaX;
            Pitch += deltaY;

            UpdateInternals();
        }
        Vector3 m_front_vector;
        Vector3 m_right_vector;

        public override void UpdateInternals()
        {
            Matrix rotation_matrix = Matrix.CreateFromYawPitchRoll(m_yaw, m_pitch, 0);
            m_front_vector = rotation_matrix.Forward;
            // The right vector is up × front. The left-stick step subtracts it, which decides the
            // sideways direction a positive stick X moves toward.
            m_right_vector = Vector3.Cross(m_up_vector, m_front_vector);
            m_target_position = m_position + m_front_vector;
        }
    }
}
