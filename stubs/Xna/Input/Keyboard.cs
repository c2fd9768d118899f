// Stand-in for XNA 3.1: Keyboard and KeyboardState, fed by the input commands.
using System;
using Microsoft.Xna.Framework.StandIn;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        /// <summary>The keys held during the current frame (the same for every call in a frame).</summary>
        public static KeyboardState GetState()
        {
            return Commands.KeyboardState;
        }
    }

    public struct KeyboardState
    {
        private Keys[] m_pressed_keys;

        internal KeyboardState(Keys[] pressedKeys)
        {
            m_pressed_keys = pressedKeys;
        }

        public bool IsKeyDown(Keys key)
        {
            return m_pressed_keys != null && Array.IndexOf(m_pressed_keys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }

        public Keys[] GetPressedKeys()
        {
            return m_pressed_keys == null ? new Keys[0] : (Keys[])m_pressed_keys.Clone();
        }
    }
}
