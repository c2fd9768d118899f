/*
 * Static keyboard helper that holds one snapshot per frame. Update first counts how long each
 * letter key A to Z has been held, using the snapshot it is about to replace. It then keeps that
 * snapshot's pressed keys as the previous frame and reads a fresh one. The just-pressed and
 * just-released checks compare those two.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Evolution.EvInput
{
    /** @class EvKeyboard
    * @brief manage the keyboard input
    *
    * Keeps the current keyboard state, the keys pressed during the previous frame
    * and how long each letter key has been held down.
    */
    internal class EvKeyboard
    {
        private const int KEYS_COUNT = 26;

        //A -> Z = 26 => ATTRIBUTES
        static private KeyboardState m_current_state = Keyboard.GetState();
        private static List<Keys> keysPressedLastFrame = new List<Keys>();
        static private float[] m_pressed_time = new float[KEYS_COUNT];

        internal static KeyboardState CurrentState
        {
            get { return m_current_state; }
        }

        public static float GetPressedTime(Keys a_key)
        {
            // Keys.A is 65 in XNA's Keys enum, so A maps to index 0 and Z to 25. Only letter keys
            // give an index inside the array.
            int key_index = (int)a_key - 65;
            return m_pressed_time[key_index];
        }

        public static bool IsPressed(Keys a_key)
        {
            return m_current_state.IsKeyDown(a_key);
        }

        public static bool IsJustPressed(Keys a_key)
        {
            return (m_current_state.IsKeyDown(a_key) && !keysPressedLastFrame.Contains(a_key));
        }

        public static bool IsJustPressedWithCtrlLeft(Keys a_key)
        {
            // Needs left Control held and the key newly down. Whether Control was already down
            // does not matter.
            return (m_current_state.IsKeyDown(Keys.LeftControl) && m_current_state.IsKeyDown(a_key) && !keysPressedLastFrame.Contains(a_key));
        }

        public static bool IsJustReleased(Keys a_key)
        {
            return (m_current_state.IsKeyUp(a_key) && keysPressedLastFrame.Contains(a_key));
        }

        /// <summary>
        /// The update completely refresh the input buffer
        /// </summary>
        /// <param name="gameTime"></param>
        public static void Update(GameTime gameTime)
        {
            for (int i = 0; i < KEYS_COUNT; i++)
            {
                if (m_current_state.IsKeyDown((Keys)(65 + i)))
                {
                    // Held time grows by the frame's seconds and drops to 0 on the first frame the
                    // key is up.
                    m_pressed_time[i] += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    m_pressed_time[i] = 0;
                }
            }

            keysPressedLastFrame = new List<Keys>(m_current_state.GetPressedKeys());

            m_current_state = Keyboard.GetState();
        }
    }
}
