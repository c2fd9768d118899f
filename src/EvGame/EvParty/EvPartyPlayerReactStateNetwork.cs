/*
 * Handles the moment after a player throws a ball in a networked game, acting only once the
 * current player has reacted. With fewer than three jack throws, play moves to the next player; at
 * the end of a mene the server shows the score while clients report ready and wait. With three or
 * more, the server waits for an A press and announces that the team missed the jack three times.
 * It then waits for every client to acknowledge, while each client applies the result on receipt
 * and replies.
 */
using Evolution;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Evolution.EvGame.EvParty
{
    class EvPartyPlayerReactStateNetwork : EvPartyPlayerReactState
    {
        /// <summary>
        /// Guards the server's single send of the missed-jack message; once it is set, the server
        /// only polls for client acknowledgments.
        /// </summary>
        bool m_team_missed_jack_3_times_msg_sent;
        /// <summary>
        /// Guards the client's single ready message for this state; cleared in Start.
        /// </summary>
        bool m_client_has_reacted_msg_sent;

        public EvPartyPlayerReactStateNetwork(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager)
        {}

        public override void Start()
        {
            m_team_missed_jack_3_times_msg_sent = false;
            m_client_has_reacted_msg_sent       = false;

            base.Start();
        }

        public override void Update()
        {
            if (m_party.CurrentPlayer.HasReactedAfterThrowingBall)
            {
                if (!m_party.CurrentPlayer.HasReactedAfterThrowingBall)
                {
                    m_party.CurrentPlayer.StartStandAnimation();
                    m_party.CurrentPlayer.HasReactedAfterThrowingBall = true;
                }
                // Below three throws play continues normally; a JackThrowCount of 3 or more takes
                // the missed-jack path.
                if (m_party.JackThrowCount < 3)
                {
                    // client and server wait until everybody is ready to go
                    if ((m_state_manager.IsServer && m_state_manager.AreAllClientsReady()) || (!m_state_manager.IsServer))
                    {
                        // if it isn't the end of the mene, get a new player and wait
                        if (!m_party.IsEndOfMene())
                        {
                            // A client gets here at once, while the server waits until every
                            // client reports ready, so the server computes the new current player
                            // only after that wait.
                            m_party.CalculateNewCurrentPlayer();
                            // the client send a message to the server and wait for a new state
                            if (!m_state_manager.IsServer && !m_client_has_reacted_msg_sent)
                            {
                                m_state_manager.SendClientReadyMsg();
                                m_client_has_reacted_msg_sent = true;
                            }
                            // set next state
                            m_state_manager.SetWaitForPlayerState();
                        }
                        // end of the mene: the client reports ready, the server goes to score
                        else
                        {
                            // At the end of the mene a client sends ready once and stays in this
                            // state; only the server moves on to the score display.
                            if (!m_state_manager.IsServer)
                            {
                                if (!m_client_has_reacted_msg_sent)
                                {
                                    m_state_manager.SendClientReadyMsg();
                                    m_client_has_reacted_msg_sent = true;
                                }
                            }
                            else
                            {
                                m_state_manager.SetDisplayScoreState();
                            }
                        }
                    }
                }
                // current player team threw the jack three times without success
                else
                {
                    m_party.Draw3TimesMissedJackThrowHUD();
                    if (m_state_manager.IsServer)
                    {
                        if (!m_team_missed_jack_3_times_msg_sent)
                        {
                            if (m_party.IsAButtonPushed())
                            {
                                m_state_manager.SendTeamMissedJack3TimesMsg();
                                m_team_missed_jack_3_times_msg_sent = true;
                            }
                        }
                        else
                        {
                            // The server applies the missed-jack result only after every client
                            // confirms it received the message.
                            if (m_state_manager.ClientsReceivedTeamMissedJack3TimesMsg())
                            {
                                m_party.TeamMissedJackThrow3Times();
                                m_state_manager.SetWaitForPlayerState();
                            }
                        }
                    }
                    else // it's a client
                    {
                        if (m_state_manager.TeamMissedJack3TimesMsgReceived())
                        {   
                            // A client applies the result before acknowledging, so by the time the
                            // server applies it, each client has already done so.
                            m_party.TeamMissedJackThrow3Times();
                            m_state_manager.SendClientReceivedTeamMissedJack3TimesMsg();
                            m_state_manager.SetWaitForPlayerState();
                        }
                    }
                }
            }
            // Runs every frame, including frames where this state is still waiting for input or
            // messages.
            UpdateBase();
        }
    }
}
