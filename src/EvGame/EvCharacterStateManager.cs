/*
 * Runs one character state at a time for a single player, chosen from a fixed set of eight state
 * objects that are all built in the constructor and reused. Update forwards each frame to
 * whichever state is current. Every switch follows the same order: End on the outgoing state, swap
 * the reference, then Start on the incoming one. The IsCurrentState checks compare references
 * against the cached instances.
 */
using Evolution.EvGraphics;
using Evolution.EvHelpers;
using Microsoft.Xna.Framework.Graphics;

namespace Evolution.EvGame
{
    class EvCharacterStateManager
    {
        /// <summary>
        /// Always refers to one of the eight state fields below. It is never null once the
        /// constructor has run, because the constructor assigns the stand state.
        /// </summary>
        private EvCharacterState m_current_state;

        private EvStandShotState m_stand_shot_state;
        private EvSitShotState m_sit_shot_state;
        private EvLooseState m_loose_state;
        private EvWinState m_win_state;
        private EvWinBallState m_win_ball_state;
        private EvLoseBallState m_lose_ball_state;
        private EvWaitForShotState m_wait_for_shot_state;
        private EvStandState m_stand_state;

        /// <summary>
        /// Each state is created once here and kept for the object's lifetime, so switching back to
        /// a state restarts the same instance instead of building a new one.
        /// </summary>
        public EvCharacterStateManager(EvPlayer a_player)
        {
            m_stand_shot_state = new EvStandShotState(a_player);
            m_sit_shot_state = new EvSitShotState(a_player);
            m_stand_state = new EvStandState(a_player);

            m_win_state = new EvWinState(a_player);
            m_win_ball_state = new EvWinBallState(a_player);
            m_lose_ball_state = new EvLoseBallState(a_player);
            m_wait_for_shot_state = new EvWaitForShotState(a_player);
            m_loose_state = new EvLooseState(a_player);

            // The stand state is the starting state. Start is called directly because there is no
            // previous state to End.
            m_current_state = m_stand_state;
            m_current_state.Start();
        }


        // standard frame update.
        public void Update()
        {
            m_current_state.Update();
        }


        public void SetStandShotState()
        {
            // If the stand shot state is already current, End and then Start run on the same
            // object, which restarts it. The other Set methods behave the same way.
            m_current_state.End();
            m_current_state = m_stand_shot_state;
            m_current_state.Start();
        }

        public void SetSitShotState()
        {
            m_current_state.End();
            m_current_state = m_sit_shot_state;
            m_current_state.Start();
        }

        public bool IsCurrentStateWinBall()
        {
            // This is a reference comparison with the single cached instance. It is true only
            // between SetWinBallState and the next switch.
            return m_current_state == m_win_ball_state;
        }

        internal bool IsCurrentStateLoseBall()
        {
            return m_current_state == m_lose_ball_state;
        }
        public void SetStandState()
        {
            m_current_state.End();
            m_current_state = m_stand_state;
            m_current_state.Start();
        }

        public void SetWinState()
        {
            m_current_state.End();
            m_current_state = m_win_state;
            m_current_state.Start();
        }

        public void SetWinBallState()
        {
            m_current_state.End();
            m_current_state = m_win_ball_state;
            m_current_state.Start();
        }

        public void SetLooseBallState()
        {
            m_current_state.End();
            m_current_state = m_lose_ball_state;
            m_current_state.Start();
        }

        public void SetLooseState()
        {
            m_current_state.End();
            m_current_state = m_loose_state;
            m_current_state.Start();
        }

        internal void SetWaitForShotState()
        {
            m_current_state.End();
            m_current_state = m_wait_for_shot_state;
            m_current_state.Start();
        }

    }
}
