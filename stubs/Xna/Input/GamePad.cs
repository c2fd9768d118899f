// Stand-in for XNA 3.1: GamePad and its state types, fed by the input commands.
using Microsoft.Xna.Framework.StandIn;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Pad states come from Commands, not hardware; triggers read 0, and SetVibration drives no
    /// motor and only reports whether the pad is connected.
    /// </summary>
    public enum ButtonState
    {
        Released = 0,
        Pressed = 1,
    }

    public static class GamePad
    {
        /// <summary>The pad's state during the current frame (the same for every call in a frame).</summary>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            // Sticks are returned as the commands set them, with no dead zone, unlike XNA's
            // GetState, which applies one by default.
            return Commands.GetPadState(playerIndex);
        }

        /// <summary>No motor to drive: answers whether the pad is connected.</summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return Commands.GetPadState(playerIndex).IsConnected;
        }
    }

    public struct GamePadState
    {
        private bool m_connected;
        private GamePadButtons m_buttons;
        private GamePadDPad m_dpad;
        private GamePadThumbSticks m_thumb_sticks;

        internal GamePadState(bool connected, PadButton pressed, Vector2 leftStick, Vector2 rightStick)
        {
            m_connected = connected;
            m_buttons = new GamePadButtons(pressed);
            m_dpad = new GamePadDPad(pressed);
            m_thumb_sticks = new GamePadThumbSticks(leftStick, rightStick);
        }

        public bool IsConnected
        {
            get { return m_connected; }
        }

        public GamePadButtons Buttons
        {
            get { return m_buttons; }
        }

        public GamePadDPad DPad
        {
            get { return m_dpad; }
        }

        public GamePadThumbSticks ThumbSticks
        {
            get { return m_thumb_sticks; }
        }

        /// <summary>No command moves a trigger: both read 0.</summary>
        public GamePadTriggers Triggers
        {
            get { return new GamePadTriggers(); }
        }
    }

    public struct GamePadButtons
    {
        private PadButton m_pressed;

        internal GamePadButtons(PadButton pressed)
        {
            m_pressed = pressed;
        }

        public ButtonState A { get { return Commands.StateOf(m_pressed, PadButton.A); } }

        public ButtonState B { get { return Commands.StateOf(m_pressed, PadButton.B); } }

        public ButtonState X { get { return Commands.StateOf(m_pressed, PadButton.X); } }

        public ButtonState Y { get { return Commands.StateOf(m_pressed, PadButton.Y); } }

        public ButtonState Start { get { return Commands.StateOf(m_pressed, PadButton.Start); } }

        public ButtonState Back { get { return Commands.StateOf(m_pressed, PadButton.Back); } }

        public ButtonState LeftShoulder { get { return Commands.StateOf(m_pressed, PadButton.LeftShoulder); } }

        public ButtonState RightShoulder { get { return Commands.StateOf(m_pressed, PadButton.RightShoulder); } }
    }

    public struct GamePadDPad
    {
        private PadButton m_pressed;

        internal GamePadDPad(PadButton pressed)
        {
            m_pressed = pressed;
        }

        public ButtonState Up { get { return Commands.StateOf(m_pressed, PadButton.DPadUp); } }

        public ButtonState Down { get { return Commands.StateOf(m_pressed, PadButton.DPadDown); } }

        public ButtonState Left { get { return Commands.StateOf(m_pressed, PadButton.DPadLeft); } }

        public ButtonState Right { get { return Commands.StateOf(m_pressed, PadButton.DPadRight); } }
    }

    public struct GamePadThumbSticks
    {
        private Vector2 m_left;
        private Vector2 m_right;

        internal GamePadThumbSticks(Vector2 left, Vector2 right)
        {
            m_left = left;
            m_right = right;
        }

        public Vector2 Left
        {
            get { return m_left; }
        }

        public Vector2 Right
        {
            get { return m_right; }
        }
    }

    public struct GamePadTriggers
    {
        public float Left
        {
            get { return 0f; }
        }

        public float Right
        {
            get { return 0f; }
        }
    }
}
