/*
 * Owns one EvGamePad per player index, all created once in the static constructor. Static calls
 * fetch a pad, poll all pads, set their sensitivity and stop their motors. Update is meant to run
 * each frame and skips polling while the XNA Guide overlay is shown.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;


namespace Evolution.EvInput
{
    public class EvGamePadsManager
    {
        private const int MAX_GAME_PAD_COUNT = 4;
        private static EvGamePad[] m_single_game_pads_array;
        private static float m_sensitivity = 1.0f;

        /// <summary>
        /// This static constructor initialize inner game pads array
        /// with EvGamePad class objects. The number of objects equals
        /// MAX_GAME_PAD_COUNT constant.
        /// </summary>
        static EvGamePadsManager()
        {
            // PlayerIndex One–Four cast to 0–3, so array slot i holds the pad for PlayerIndex i.
            m_single_game_pads_array = new EvGamePad[MAX_GAME_PAD_COUNT];

            for (int i = 0; i < MAX_GAME_PAD_COUNT; ++i)
            {
                m_single_game_pads_array[i] = new EvGamePad((PlayerIndex)i);
            }
        }

        /// <summary>
        /// This method returns EvGamePad object with specified PlayerIndex.
        /// </summary>
        /// <param name="a_player_index">PlayerIndex of required pad object.</param>
        /// <returns>EvGamePad object with specified player index.</returns>
        public static EvGamePad GetGamePad(PlayerIndex a_player_index)
        {
            // Indexes the array directly, so the same object is returned every time for a given
            // player.
            return m_single_game_pads_array[(int)a_player_index];
        }

        /// <summary>
        /// This method turns off all active vibration motors for each
        /// EvGamePad object contained in the inner array.
        /// </summary>
        public static void StopAllVibrations()
        {
            foreach (EvGamePad pad in m_single_game_pads_array)
            {
                pad.SetVibration(0, 0);
            }
        }

        /// <summary>
        /// This method is updating the state of EvGamePad objects, contained
        /// in the inner array, if XNA xbox guide overlay is not visible. 
        /// </summary>
        public static void Update()
        {
            // While the Guide is visible, no pad is updated, so each keeps the state from its last
            // update.
            if (Guide.IsVisible == false)
            {
                foreach (EvGamePad game_pad in m_single_game_pads_array)
                {
                    game_pad.Update();                 
                }
            }
        }

        /// <summary>
        /// This method sets sensitivity in percents for all EvGamePad
        /// objects in the inner array.
        /// </summary>
        /// <param name="a_value">New sensitivity for EvGamePad objects.</param>
        public static void SetSensitivity(float a_value)
        {
            // The new value is pushed to every existing pad at once, not only to pads fetched
            // later.
            m_sensitivity = a_value;
            foreach (EvGamePad pad in m_single_game_pads_array)
            {
                pad.Sensitivity = a_value;
            }
        }
    }
}
