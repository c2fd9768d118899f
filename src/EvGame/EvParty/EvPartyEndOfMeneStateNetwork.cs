/*
 * Runs the networked end-of-round step on both host and remote sides, one Update call per frame.
 * Each frame it first lets the round score animate one step per period. It then runs a message
 * handshake whose shape depends on whether the set is over. Remote sides announce once that they
 * reached this state, and the host waits for that before advancing on an A press or after a
 * ten-second timeout. Each side resets only after the other confirms, and finished sets also swap
 * a set-score update and its acknowledgment.
 */
using static global::Evolution.Evolution;
namespace Evolution.EvGame.EvParty
{
    internal class EvPartyEndOfMeneStateNetwork : EvPartyEndOfMeneState
    {
        /// <summary>
        /// Remote side only: makes the arrival announcement go out once per entry into the state,
        /// since Start clears it for each new round.
        /// </summary>
        private bool m_client_in_end_of_mene_state_msg_sent;

        /// <summary>
        /// Host-side countdown in seconds: the host advances as if A were pressed once it drops
        /// below zero, then resets it to the full period. At about 60 frames a second, roughly 600
        /// frames pass before the automatic advance.
        /// </summary>
        private float m_remaining_auto_push = PUSH_A_TIMER;

        private static float PUSH_A_TIMER = 10f;


        public EvPartyEndOfMeneStateNetwork(
            EvParty a_party,
            EvPartyStateManager a_state_manager) : base (a_party, a_state_manager)
        {
        }

        public override void Start()
        {
            m_client_in_end_of_mene_state_msg_sent = false;

            base.Start();
        }

        public override void Update()
        {
            // Read once per frame and reused below for the set-score update and the HUD, so both
            // see the same values.
            int[] l_score = m_party.GetMeneScore(false);

            //  --- MENE section ---
            m_remaining_time -= (float)(GameTimer.ElapsedGameTime.TotalSeconds);

            //  animate score
            if (m_animated_remaing_score[0] > 0 || m_animated_remaing_score[1] > 0)
            {
                // wait for animation remaing time, then update score with 1 diff
                if (m_remaining_time <= 0)
                {
                    // Restarting the period paces the tally to one UpdateAnimatedScore call per
                    // period; no handshake branch below runs until both remaining values, updated
                    // through the ref array, reach zero.
                    m_remaining_time = SCORE_ANIMATION_PERIOD;

                    m_party.UpdateAnimatedScore(ref m_animated_remaing_score);
                }
            }
            else if (!m_party.IsEndOfSet())
            {
                if (m_state_manager.IsServer)
                {
                    // The host keeps prompting until clients report they got the new-round
                    // message; only then does it reset, so it never leaves this state before they
                    // have it.
                    if (!m_state_manager.ClientsReceivedNewMeneMsg())
                    {
                        if (m_state_manager.AreClientsInEndOfMeneState())
                        {
                            // The timeout check sees the value from before this frame's decrement,
                            // so the advance fires on the frame after the countdown crosses zero.
                            if (m_party.IsAButtonPushed(true) || m_remaining_auto_push < 0)
                            {
                                // confirm new mene and loop wait for player state
                                m_state_manager.SendClientsNewMeneMsg();

                                m_remaining_auto_push = PUSH_A_TIMER;
                            }

                            // Counts down only once clients are in this state, so waiting for slow
                            // clients does not use up the timeout.
                            m_remaining_auto_push -= (float)(GameTimer.ElapsedGameTime.TotalSeconds);
                        }
                    }
                    else
                    {
                        // both client have received new mene msg - calculate new team and loop to wait for player state

                        m_party.CalculateCurrentTeam();

                        m_party.ResetMene();

                        m_state_manager.SetWaitForPlayerState();
                    }
                }
                else
                {
                    // On the first frame the remote side only announces arrival; the new-round
                    // message is polled from the next frame on.
                    if (!m_client_in_end_of_mene_state_msg_sent)
                    {
                        m_client_in_end_of_mene_state_msg_sent = true;
                        m_state_manager.SendClientInEndOfMeneState();
                    }
                    else if (m_state_manager.NewMeneMsgReceived())
                    {
                        // server confirms new mene - reset mene and loop to wait for player state

                        m_party.CalculateCurrentTeam();

                        m_party.ResetMene();

                        // The acknowledgment goes out before the state switch; the host's
                        // ClientsReceivedNewMeneMsg check waits on it before resetting its own
                        // round.
                        m_state_manager.SendClientReceivedNewMeneMsg();

                        m_state_manager.SetWaitForPlayerState();
                    }
                }
            }
            //  --- END OF MENE section ---

            //  --- END OF SET section ---
            else
            {
                m_party.DrawEndOfSetHUD();

                // A one-set game goes straight to the end-of-game state from the host; the remote
                // side has no step in this branch.
                if (m_party.IsAOneSetParty())
                {
                    if (m_state_manager.IsServer)
                    {
                        if (m_party.IsAButtonPushed(true) || m_remaining_auto_push < 0)
                        {
                            m_state_manager.SetEndOfGameState();
                            m_remaining_auto_push = PUSH_A_TIMER;
                        }

                        m_remaining_auto_push -= (float)(GameTimer.ElapsedGameTime.TotalSeconds);
                    }
                }
                else
                {
                    // This flag makes the set-score update happen once per set; after it is set,
                    // later frames fall through to the won-set display.
                    if (!m_draw_won_set_message)
                    {
                        if (m_state_manager.IsServer)
                        {
                            // check clients are in end of mene state
                            if (m_state_manager.AreClientsInEndOfMeneState())
                            {
                                if (m_party.IsAButtonPushed(true) || m_remaining_auto_push < 0)
                                {
                                    // The host tells clients before tallying its own set score,
                                    // and each side passes its own frame's l_score to
                                    // UpdateSetScore.
                                    m_state_manager.SendUpdateSetScoreMsg();

                                    m_party.UpdateSetScore(l_score);

                                    m_draw_won_set_message = true;

                                    m_remaining_auto_push = PUSH_A_TIMER;
                                }

                                m_remaining_auto_push -= (float)(GameTimer.ElapsedGameTime.TotalSeconds);
                            }
                        }
                        else
                        {
                            // Same once-only arrival message as the round branch, needed because
                            // the host's AreClientsInEndOfMeneState check gates the set-score
                            // update.
                            if (!m_client_in_end_of_mene_state_msg_sent)
                            {
                                m_client_in_end_of_mene_state_msg_sent = true;
                                m_state_manager.SendClientInEndOfMeneState();
                            }
                            else if (m_state_manager.UpdateSetScoreMsgReceived())
                            {
                                m_party.UpdateSetScore(l_score);
                                m_draw_won_set_message = true;
                                // The host's AreClientsSetScoreUpdated checks wait on this
                                // acknowledgment before starting the next set or ending the game.
                                m_state_manager.SendClientSetScoreUpdated();
                            }
                        }

                    }
                    else
                    {
                        m_party.DrawWonSetHUD();

                        // check if its end of game
                        if (!m_party.IsEndOfGame())
                        {
                            if (m_state_manager.IsServer)
                            {
                                if (m_state_manager.AreClientsSetScoreUpdated())
                                {
                                    if (!m_state_manager.ClientsReceivedNewMeneMsg())
                                    {
                                        if (m_party.IsAButtonPushed(true) || m_remaining_auto_push < 0)
                                        {
                                            // confirm new mene and loop wait for player state
                                            m_state_manager.SendClientsNewMeneMsg();

                                            m_remaining_auto_push = PUSH_A_TIMER;
                                        }

                                        m_remaining_auto_push -= (float)(GameTimer.ElapsedGameTime.TotalSeconds);
                                    }
                                    else
                                    {
                                        // both client have received new mene msg - calculate new team and loop to wait for player state
                                        m_party.CalculateCurrentTeam();

                                        m_party.ResetMene();

                                        // Unlike the round branch, a finished set also calls
                                        // ResetScore before the next round.
                                        m_party.ResetScore();

                                        m_state_manager.SetWaitForPlayerState();
                                    }
                                }
                            }
                            else
                            {
                                // No arrival message here: it was already sent before the
                                // set-score update, so the remote side only waits for the host's
                                // new-round message.
                                if (m_state_manager.NewMeneMsgReceived())
                                {
                                    // server confirms new mene - reset mene and loop to wait for player state
                                    m_party.CalculateCurrentTeam();

                                    m_party.ResetMene();

                                    m_party.ResetScore();

                                    m_state_manager.SendClientReceivedNewMeneMsg();

                                    m_state_manager.SetWaitForPlayerState();
                                }
                            }
                        }
                        else
                        {
                            // end of game
                            if (m_state_manager.IsServer && m_state_manager.AreClientsSetScoreUpdated())
                            {
                                // Ending the game is host-driven and happens only after the
                                // clients' set-score acknowledgment, on A or timeout.
                                if (m_party.IsAButtonPushed(true) || m_remaining_auto_push < 0)
                                {
                                    m_state_manager.SetEndOfGameState();
                                    m_remaining_auto_push = PUSH_A_TIMER;
                                }

                                m_remaining_auto_push -= (float)(GameTimer.ElapsedGameTime.TotalSeconds);
                            }
                        }
                    }

                }
                //  --- END OF SET section ---
            }

            // Drawn every frame whatever branch ran; the flag is true only on the host once
            // clients report this state or the game has one set.
            m_party.DrawEndOfMeneHUD(l_score, m_state_manager.IsServer && (m_state_manager.AreClientsInEndOfMeneState() || m_party.IsAOneSetParty()));

            UpdateBase();

        }
    }

}
