/*
 * Runs one player's throw. Start readies the current ball, the throw camera and the particles;
 * each Update then keeps the ball in hand until IsTimeToThrow is true and throws it once. After
 * the throw, the state waits for every ball to stop, removes invalid balls, and after a short
 * settling delay hands over to the player react state. Render stops drawing the current ball once
 * it is thrown.
 */
#region USING

using static global::Evolution.Evolution;
using Evolution.EvCameras;
using Evolution.EvSound;

#endregion

namespace Evolution.EvGame.EvParty
{

    class EvPartyThrowState : EvPartyState
    {
        /// <summary>
        /// Seconds counted only on frames where all balls are stopped; the counter is not reset if
        /// a ball moves again, so it sums the stopped frames.
        /// </summary>
        protected const float TIME_TO_WAIT = 0.2f;
        protected bool m_ball_has_been_thrown = false;
        protected float m_elapsed_time_since_ball_has_stopped = 0;


        public EvPartyThrowState(EvParty a_party, EvPartyStateManager a_state_manager): base(a_party, a_state_manager ) { }

        private void SetCamera()
        {
            m_party.SetBeginThrowCamera();
        }


        public override void Start()
        {
            base.Start();
            m_party.BeginThrowCurrentBall();
            m_elapsed_time_since_ball_has_stopped = 0;
            SetCamera();
            m_ball_has_been_thrown = false;
            m_party.StopBallPointParticles(true);
        }

        public override void Update()
        {
            UpdateBase();
            m_party.DrawThrowHUD();

            if (m_ball_has_been_thrown)
            {
                if (m_party.AreAllBallsStoped())
                {
                    m_elapsed_time_since_ball_has_stopped += (float)GameTimer.ElapsedGameTime.TotalSeconds;
                    m_party.RemoveInvalidBalls();
                    if (m_elapsed_time_since_ball_has_stopped > TIME_TO_WAIT)
                    {
                        m_state_manager.SetPlayerReactState();
                    }
                }
            }
            else
            {
                if (!m_party.IsTimeToThrow())
                {
                    m_party.UpdateCurrentBallAtHand();
                    return;
                }

                
                m_party.ThrowCurrentBall();
                m_ball_has_been_thrown = true;
            
            }

        }

        public override void Render()
        {
            m_party.RenderJack();
            if (!m_ball_has_been_thrown)
            {
                m_party.RenderCurrentBall();
            }
            m_party.RenderTeams();
            base.Render();
        }

    }
}
