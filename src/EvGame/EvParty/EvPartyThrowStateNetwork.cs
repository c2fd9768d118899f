/*
 * Network variant of the throw state. Holding and throwing the ball work as in the base class, but
 * once the balls stop, the move to the react state also waits on network readiness, depending on
 * role. The server calls SynchNetBallsProperties once when it is not the current player, then
 * waits until its clients are ready. A client that is not the current player waits until the balls
 * are ready to synchronise and applies them once. The throwing client waits for the server to be
 * ready. A client that is not the current player also sends a target-position message right after
 * its local throw.
 */
#region USING



#endregion

using static global::Evolution.Evolution;
namespace Evolution.EvGame.EvParty
{
    class EvPartyThrowStateNetwork : EvPartyThrowState
    {
        /// <summary>
        /// Keeps SynchNetBallsProperties to one call per throw; it is public, so other code can
        /// read or set it.
        /// </summary>
        public bool m_ball_synchronised = false;

        public EvPartyThrowStateNetwork(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager) { }

        public override void Start()
        {
            // Cleared before base.Start so that every new throw synchronises again.
            m_ball_synchronised = false;
            base.Start();
        }

        public override void Update()
        {
            UpdateBase();
            m_party.DrawThrowHUD();

            if (m_ball_has_been_thrown)
            {
                if (m_party.AreAllBallsStoped())
                {
                    if (m_state_manager.IsServer)
                    {
                        if (m_state_manager.AreBallsReadyToSynchronised() && !m_state_manager.IsCurrentPlayer() && !m_ball_synchronised)
                        {
                            m_state_manager.SynchNetBallsProperties();
                            m_ball_synchronised = true;
                        }
                        // Unlike the client branches, the server counts settling time before its
                        // clients are ready, so the delay may already have passed when they become
                        // ready.
                        m_elapsed_time_since_ball_has_stopped += (float)GameTimer.ElapsedGameTime.TotalSeconds;
                        if (m_state_manager.AreClientsReadyToThrow())
                        {
                            m_party.RemoveInvalidBalls();
                            if (m_elapsed_time_since_ball_has_stopped > TIME_TO_WAIT)
                            {
                                m_state_manager.SetPlayerReactState();
                            }
                        }
                    }
                    else
                    {
                        if (!m_state_manager.IsCurrentPlayer())
                        {
                            if (m_state_manager.AreBallsReadyToSynchronised())
                            {
                                if (!m_ball_synchronised)
                                {
                                    m_state_manager.SynchNetBallsProperties();
                                    m_ball_synchronised = true;
                                }
                                m_party.RemoveInvalidBalls();
                                m_elapsed_time_since_ball_has_stopped += (float)GameTimer.ElapsedGameTime.TotalSeconds;
                                if (m_elapsed_time_since_ball_has_stopped > TIME_TO_WAIT)
                                {
                                    m_state_manager.SetPlayerReactState();
                                }
                            }
                        }
                        else
                        {
                            if (m_state_manager.IsServerReadyToThrow())
                            {
                                m_party.RemoveInvalidBalls();
                                m_elapsed_time_since_ball_has_stopped += (float)GameTimer.ElapsedGameTime.TotalSeconds;
                                if (m_elapsed_time_since_ball_has_stopped > TIME_TO_WAIT)
                                {
                                    m_state_manager.SetPlayerReactState();
                                }
                            }
                        }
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

                //Calculate last input before sending the shoot message
                m_party.ThrowCurrentBall();
                m_ball_has_been_thrown = true;
                // Only a client that is not the current player sends this message after its local
                // throw; the server and the current player send nothing here.
                if (!m_state_manager.IsServer)
                {
                    if (!m_state_manager.IsCurrentPlayer())
                    {
                        m_state_manager.SendClientReceiveTargetPosMsg();
                    }
                }
            }
            
        }
    }
}
