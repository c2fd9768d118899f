/*
 * Wraps XNA's GamePad polling for one player index and keeps both this frame's state and the
 * previous one. Update must run once per frame before any property is read: it shifts the current
 * state into the old slot and then polls a new one. The plain Pressed properties read only the
 * current state. The JustPressed properties compare the two states to report the single frame on
 * which a button, trigger or stick direction goes from released to pressed. Stick axis values are
 * multiplied by the sensitivity and read as zero while the pad is disconnected.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Evolution.EvInput
{
    public class EvGamePad
    {
        private GamePadState m_current_game_pad_state;
        /// <summary>
        /// Until the second Update this holds a default state, which reports every button released
        /// and every axis at zero; a button already held at start therefore reads as just pressed
        /// on the first frame.
        /// </summary>
        private GamePadState m_old_game_pad_state;
        protected PlayerIndex m_player_index;

        /// <summary>
        /// Threshold for treating a stick axis as a digital direction; it is compared with raw axis
        /// values, so Sensitivity does not move it.
        /// </summary>
        private float MAX_STICK = 0.5f;

        /// <summary>
        /// Multiplies only the four stick axis properties: 1 leaves them in XNA's -1 to 1 range,
        /// and 2 turns a half tilt of 0.5 into 1.0.
        /// </summary>
        private float m_game_pad_sensitivity = 1.0f;

        public EvGamePad(PlayerIndex a_player_index)
        {
            m_player_index = a_player_index;
        }

        public float Sensitivity 
        {
            set { m_game_pad_sensitivity = value; }
        }

        internal void Update()
        {
            // The copy must come before the poll; swapping these two lines would make both states
            // equal and every JustPressed property false.
            m_old_game_pad_state = m_current_game_pad_state;
            m_current_game_pad_state = GamePad.GetState(m_player_index);
        }

        /// <summary>
        /// XNA motor speeds run from 0 to 1, and vibration keeps going until it is set again, so
        /// callers pass zeros to stop it.
        /// </summary>
        public void SetVibration(float a_left_motor, float a_right_motor)
        {
            GamePad.SetVibration(m_player_index, a_left_motor, a_right_motor);
        }

        /*******************************************************
         * LAST       FRAME PROPERTIES                         *
         *******************************************************/

        #region Properties

        public float StickLeftX
        {
            get
            {
                float stick_x_axis = 0.0f;

                // A disconnected pad yields 0 whatever the sensitivity.
                if (m_current_game_pad_state.IsConnected)
                {
                    stick_x_axis = m_current_game_pad_state.ThumbSticks.Left.X;
                }

                return stick_x_axis * m_game_pad_sensitivity;
            }
        }

        public float StickLeftY
        {
            get
            {
                float stick_y_axis = 0.0f;

                if (m_current_game_pad_state.IsConnected)
                {
                    stick_y_axis = m_current_game_pad_state.ThumbSticks.Left.Y;
                }

                return stick_y_axis * m_game_pad_sensitivity;
            }
        }

        public float StickRightX
        {
            get
            {
                float stick_x_axis = 0.0f;

                if (m_current_game_pad_state.IsConnected)
                {
                    stick_x_axis = m_current_game_pad_state.ThumbSticks.Right.X;
                }

                return stick_x_axis * m_game_pad_sensitivity;
            }
        }

        public float StickRightY
        {
            get
            {
                float stick_y_axis = 0.0f;

                if (m_current_game_pad_state.IsConnected)
                {
                    stick_y_axis = m_current_game_pad_state.ThumbSticks.Right.Y;
                }

                return stick_y_axis * m_game_pad_sensitivity;
            }
        }

        /*******************************************************
         * LAST       FRAME PROPERTIES                         *
         *******************************************************/

        public bool StartPressed
        {
            // Unlike the stick axes, the button properties do not check IsConnected.
            get { return m_current_game_pad_state.Buttons.Start == ButtonState.Pressed; }
        }

        public bool APressed
        {
            get { return m_current_game_pad_state.Buttons.A == ButtonState.Pressed; }
        }

        public bool BPressed
        {
            get { return m_current_game_pad_state.Buttons.B == ButtonState.Pressed; }
        }

        public bool XPressed
        {
            get { return m_current_game_pad_state.Buttons.X == ButtonState.Pressed; }
        }

        public bool YPressed
        {
            get { return m_current_game_pad_state.Buttons.Y == ButtonState.Pressed; }
        }

        public bool LeftPressed
        {
            get { return m_current_game_pad_state.DPad.Left == ButtonState.Pressed; }
        }

        public bool RightPressed
        {
            get { return m_current_game_pad_state.DPad.Right == ButtonState.Pressed; }
        }

        /// <summary>
        /// Any trigger travel above zero counts as pressed, with no dead zone.
        /// </summary>
        public bool RightTriggerPressed
        {
            get { return m_current_game_pad_state.Triggers.Right > 0.0f; }
        }

        public bool LeftTriggerPressed
        {
            get { return m_current_game_pad_state.Triggers.Left > 0.0f; }
        }

        public bool LeftShoulderPressed
        {
            get { return m_current_game_pad_state.Buttons.LeftShoulder == ButtonState.Pressed; }
        }

        public bool RightShoulderPressed
        {
            get { return m_current_game_pad_state.Buttons.RightShoulder == ButtonState.Pressed; }
        }

        /// <summary>
        /// True only on the frame the D-pad left goes from released to pressed; holding it keeps
        /// this false afterwards.
        /// </summary>
        public bool LeftJustPressed
        {
            get
            {
                GamePadDPad pad = m_current_game_pad_state.DPad;
                return pad.Left == ButtonState.Pressed && m_old_game_pad_state.DPad.Left == ButtonState.Released;
            }
        }

        /// <summary>
        /// Fires once when the left stick's X axis crosses to -0.5 or beyond: moving from -0.3 to
        /// -0.6 gives true, and then -0.6 to -0.9 gives false. Moving back above -0.5 re-arms it.
        /// </summary>
        public bool LeftStickLeftJustPressed
        {
            get
            {
                GamePadThumbSticks pad = m_current_game_pad_state.ThumbSticks;
                return pad.Left.X <= -MAX_STICK && m_old_game_pad_state.ThumbSticks.Left.X > -MAX_STICK;
            }
        }

        public bool RightJustPressed
        {
            get
            {
                GamePadDPad pad = m_current_game_pad_state.DPad;
                return pad.Right == ButtonState.Pressed && m_old_game_pad_state.DPad.Right == ButtonState.Released;
            }
        }

        public bool LeftStickRightJustPressed
        {
            get
            {
                GamePadThumbSticks pad = m_current_game_pad_state.ThumbSticks;
                return pad.Left.X >= MAX_STICK && m_old_game_pad_state.ThumbSticks.Left.X < MAX_STICK;
            }
        }

        public bool UpJustPressed
        {
            get
            {
                GamePadDPad pad = m_current_game_pad_state.DPad;
                return pad.Up == ButtonState.Pressed && m_old_game_pad_state.DPad.Up == ButtonState.Released;
            }
        }

        /// <summary>
        /// XNA reports stick Y as positive when pushed up, so up uses the positive threshold and
        /// down uses the negative one.
        /// </summary>
        public bool LeftStickUpJustPressed
        {
            get
            {
                GamePadThumbSticks pad = m_current_game_pad_state.ThumbSticks;
                return pad.Left.Y >= MAX_STICK && m_old_game_pad_state.ThumbSticks.Left.Y < MAX_STICK;
            }
        }

        public bool DownJustPressed
        {
            get
            {
                GamePadDPad pad = m_current_game_pad_state.DPad;
                return pad.Down == ButtonState.Pressed && m_old_game_pad_state.DPad.Down == ButtonState.Released;
            }
        }

        public bool LeftStickDownJustPressed
        {
            get
            {
                GamePadThumbSticks pad = m_current_game_pad_state.ThumbSticks;
                return pad.Left.Y <= -MAX_STICK && m_old_game_pad_state.ThumbSticks.Left.Y > -MAX_STICK;
            }
        }

        public bool UpPressed
        {
            get { return m_current_game_pad_state.DPad.Up == ButtonState.Pressed; }
        }

        public bool DownPressed
        {
            get { return m_current_game_pad_state.DPad.Down == ButtonState.Pressed; }
        }
        #endregion


        /*******************************************************
         * LAST       FRAME PROPERTIES                         *
         *******************************************************/

        #region Properties

        public bool StartJustPressed
        {
            get
            {
                GamePadButtons buttons_pressed = m_current_game_pad_state.Buttons;
                return buttons_pressed.Start == ButtonState.Pressed && m_old_game_pad_state.Buttons.Start == ButtonState.Released;
            }
        }

        public bool AJustPressed
        {
            get
            {
                GamePadButtons buttons_pressed = m_current_game_pad_state.Buttons;
                return buttons_pressed.A == ButtonState.Pressed && m_old_game_pad_state.Buttons.A == ButtonState.Released;
            }
        }

        public bool BJustPressed
        {
            get
            {
                GamePadButtons buttons_pressed = m_current_game_pad_state.Buttons;
                return buttons_pressed.B == ButtonState.Pressed && m_old_game_pad_state.Buttons.B == ButtonState.Released;
            }
        }

        public bool XJustPressed
        {
            get
            {
                GamePadButtons buttons_pressed = m_current_game_pad_state.Buttons;
                return buttons_pressed.X == ButtonState.Pressed && m_old_game_pad_state.Buttons.X == ButtonState.Released;
            }
        }

        public bool YJustPressed
        {
            get
            {
                GamePadButtons buttons_pressed = m_current_game_pad_state.Buttons;
                return buttons_pressed.Y == ButtonState.Pressed && m_old_game_pad_state.Buttons.Y == ButtonState.Released;
            }
        }

        public bool BackJustPressed
        {
            get
            {
                GamePadButtons buttons_pressed = m_current_game_pad_state.Buttons;
                return buttons_pressed.Back == ButtonState.Pressed && m_old_game_pad_state.Buttons.Back == ButtonState.Released;
            }
        }

        /// <summary>
        /// The old value must be exactly zero, so a trigger resting slightly above zero reports no
        /// new press until it fully returns to zero.
        /// </summary>
        public bool RightTriggerJustPressed
        {
            get
            {
                GamePadTriggers triggers_pressed = m_current_game_pad_state.Triggers;
                return triggers_pressed.Right > 0.0f && m_old_game_pad_state.Triggers.Right == 0.0f;
            }
        }

        public bool LeftTriggerJustPressed
        {
            get
            {
                GamePadTriggers triggers_pressed = m_current_game_pad_state.Triggers;
                return triggers_pressed.Left > 0.0f && m_old_game_pad_state.Triggers.Left == 0.0f;
            }
        }

        public bool LeftShoulderJustPressed
        {
            get
            {
                GamePadButtons buttons_pressed = m_current_game_pad_state.Buttons;
                return buttons_pressed.LeftShoulder == ButtonState.Pressed && m_old_game_pad_state.Buttons.LeftShoulder == ButtonState.Released;
            }
        }

        public bool RightShoulderJustPressed
        {
            get
            {
                GamePadButtons buttons_pressed = m_current_game_pad_state.Buttons;
                return buttons_pressed.RightShoulder == ButtonState.Pressed && m_old_game_pad_state.Buttons.RightShoulder == ButtonState.Released;
            }
        }

        /// <summary>
        /// Reads the state polled at the last Update, not the live pad.
        /// </summary>
        public bool Connected
        {
            get { return m_current_game_pad_state.IsConnected; }
        }
        #endregion
    }
}
