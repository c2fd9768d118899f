/*
 * Drives the party's state machine in a networked game, where one machine is the server and the
 * others are clients. The constructor builds the network variant of each state and starts the
 * start-game state. Each Set…State switches the local state, and several of them then broadcast
 * the new state as an EvNetworkState, on the server only. The throw and player-react transitions
 * instead exchange target positions or ball properties. Most other members pass straight through
 * to the EvPartyNetwork, so state code can query readiness flags and send handshake messages
 * through this manager.
 */
namespace Evolution.EvGame.EvParty
{
    class EvPartyStateManagerNetwork : EvPartyStateManager
    {
        /// <summary>
        /// Holds the same object as m_party, kept with its network type so network-only members can
        /// be called without casts.
        /// </summary>
        protected EvPartyNetwork m_party_network;

        /// <summary>
        /// Values carried by SendChangeStateMsg to tell clients which state the server entered.
        /// </summary>
        public enum EvNetworkState
        {
            START_GAME_STATE,
            AIM_GAME_STATE,
            END_OF_MENE_GAME_STATE,
            END_OF_GAME_GAME_STATE,
            WAIT_FOR_PLAYER_GAME_STATE_TO_CLIENT,
            LOTERY_GAME_STATE,
            DISPLAY_SCORE_GAME_STATE
        }

        public EvPartyStateManagerNetwork(EvPartyNetwork a_party)
        {
            m_party = a_party;
            m_party_network = a_party;

            // Each state receives both the party and this manager, so states can call back into
            // the Set…State and handshake members below.
            m_start_game_state       = new EvPartyStartGameStateNetwork(a_party, this);
            m_aim_game_state         = new EvPartyAimStateNetwork(a_party, this);
            m_throw_game_state       = new EvPartyThrowStateNetwork(a_party, this);
            m_player_react_game_state =  new EvPartyPlayerReactStateNetwork(a_party, this);
            m_end_of_mene_state      = new EvPartyEndOfMeneStateNetwork(a_party, this);
            m_end_of_game_state      = new EvPartyEndOfGameStateNetwork(a_party, this);
            m_debug_game_state       = new EvPartyDebugState(a_party, this);
            m_wait_for_player_state  = new EvPartyWaitForPlayerStateNetwork(a_party, this);
            m_lotery_state           = new EvPartyLoteryStateNetwork(a_party, this);
            m_display_score_state    = new EvPartyDisplayScoreStateNetwork(a_party, this);

            m_current_state = m_start_game_state;

            // The previous state begins equal to the start state, so it is never unset.
            m_previous_state = m_current_state;
           
            // The start state is assigned directly, not through SetState, and is started here by
            // hand.
            m_current_state.Start();
        }

        internal override void SetAimState()
        {
            // On the server, the local switch happens before the broadcast. On a client, only the
            // local state changes.
            SetState(m_aim_game_state);
            if (m_party_network.IsServer)
            {
                m_party_network.SendChangeStateMsg(EvNetworkState.AIM_GAME_STATE);
            }
        }

        /// <summary>
        /// On the server, the current player's target position is sent before the server enters the
        /// throw state, and other players' throws enter it without sending. On a client, only the
        /// current player enters the throw state at once and then reports its target position to
        /// the server. Other clients keep their current state here.
        /// </summary>
        internal override void SetThrowState()
        {
            if (m_party_network.IsServer)
            {
                if (m_party_network.IsCurrentPlayer())
                {
                    m_party_network.SendTargetPositionMessage();
                }

                SetState(m_throw_game_state);
            }
            else
            {
                if (m_party_network.IsCurrentPlayer())
                {
                    SetState(m_throw_game_state);
                    m_party_network.CurrentPlayerSendTargetPosToServerMsg();
                }
                // Do not SetState to Throw, must be Synchronised with the server
            }
        }

        /// <summary>
        /// No message is sent here. Entering the wait state is announced separately through
        /// SendWaitForPlayerStateToClients.
        /// </summary>
        internal override void SetWaitForPlayerState()
        {
            SetState(m_wait_for_player_state);
        }

        internal override void SetPlayerReactState()
        {
            // After entering the react state, the server sends ball properties. On a client, only
            // the current player sends its own.
            SetState(m_player_react_game_state);

            if (m_party_network.IsServer)
            {
                m_party_network.SendBallsPropertiesMsg();
            }
            else {
                if (m_party_network.IsCurrentPlayer())
                {
                    m_party_network.CurrentPlayerSendBallsPropertiesMsg();
                }
            }
        }

        internal override void SetEndOfMeneState()
        {
            SetState(m_end_of_mene_state);
            if (m_party_network.IsServer)
            {
                m_party_network.SendChangeStateMsg(EvNetworkState.END_OF_MENE_GAME_STATE);
            }
        }

        /// <summary>
        /// The lottery state is entered without a change message.
        /// </summary>
        internal override void SetLoteryState()
        {
            SetState(m_lotery_state);
        }

        internal override void SetStartGameState()
        {
            SetState(m_start_game_state);
            // Returning to the start state is also broadcast by the server.
            if (m_party_network.IsServer)
            {
                m_party_network.SendChangeStateMsg(EvNetworkState.START_GAME_STATE);
            }
        }

        /// <summary>
        /// The guard makes repeated calls harmless once the end-of-game state is current: there is
        /// no second broadcast and no second SetState. Unlike the other setters, the server
        /// broadcasts here before switching.
        /// </summary>
        internal override void SetEndOfGameState()
        {
            if (!(m_current_state is EvPartyEndOfGameState))
            {
                if (m_party_network.IsServer)
                {
                    m_party_network.SendChangeStateMsg(EvNetworkState.END_OF_GAME_GAME_STATE);
                }
                SetState(m_end_of_game_state);
            }
        }

        internal override void SetDisplayScoreState()
        {
            SetState(m_display_score_state);
            if (m_party_network.IsServer)
            {
                m_party_network.SendChangeStateMsg(EvNetworkState.DISPLAY_SCORE_GAME_STATE);
            }
        }

        /// <summary>
        /// Sends only when this machine is the server and does nothing on a client. The unguarded
        /// forwarders below have no such check.
        /// </summary>
        internal override void SendStopLotteryMessage()
        {
            if (m_party_network.IsServer)
            {
                m_party_network.SendStopLotteryMessage();
            }
        }

        internal override bool IsServer
        {
            // Read from the network party on each call, so it follows the current session role.
            get { return m_party_network.IsServer; }
        }

        internal override int LoterySeed
        {
            get { return m_party_network.LoterySeed; }
        }

        /// <summary>
        /// From here on, most members forward to EvPartyNetwork unchanged. The Are…, Is… and
        /// …Received queries return handshake flags kept there, and the Send… members send the
        /// matching messages.
        /// </summary>
        internal override bool IsLotteryEffectFinished()
        {
            return m_party_network.IsLotteryEffectFinished();
        }

        internal override void SendLotteryResult()
        {
            m_party_network.SendLotteryResultMsg();
        }

        /// <summary>
        /// Switches to the throw state without any of the role checks or messages in SetThrowState.
        /// </summary>
        internal override void SetClientThrowState()
        {
            SetState(m_throw_game_state);
        }

        internal override bool AreBallsReadyToSynchronised()
        {
            return m_party_network.AreBallsSynchronise();
        }

        internal override void SynchNetBallsProperties()
        {
            m_party_network.SynchNetBallsProperties();
        }

        internal override bool AreAllClientsReady()
        {
            return m_party_network.AreAllClientsReady();
        }

        internal override void SendClientReadyMsg()
        {
            m_party_network.SendClientReadyMsg();
        }

        internal override void SendLoterySeedToClients()
        {
            m_party_network.SendLoterySeedToClients();
        }

        internal override void SendServerLoaded()
        {
            m_party_network.SendServerLoaded();
        }

        internal override bool IsServerLoaded()
        {
            return m_party_network.IsServerLoaded();
        }

        internal override bool AreAllClientsLoaded()
        {
            return m_party_network.AreAllClientsLoaded();
        }

        internal override void SendClientLoadedMsg()
        {
            m_party_network.SendClientLoadedMsg();
        }

        internal override void SendAllClientsLoadedMsg()
        {
            m_party_network.SendAllClientsLoadedMsg();
        }

        internal override bool AreClientsReadyToThrow()
        {
            return m_party_network.AreClientsReadyToThrow();
        }

        internal override void SendClientReceiveTargetPosMsg()
        {
            m_party_network.SendClientReceiveTargetPosMsg();
        }

        internal override bool AreClientsPlayerChangedReady()
        {
            return m_party_network.AreClientsPlayerChangedReady();
        }

        internal override bool AreClientsInDisplayScoreState()
        {
            return m_party_network.AreClientsInDisplayScoreState();
        }

        internal override void SendClientInDisplayScoreStateMsg()
        {
            m_party_network.SendClientInDisplayScoreStateMsg();
        }

        internal override void SendClientInEndOfMeneState()
        {
            m_party_network.SendClientInEndOfMeneState();
        }

        internal override bool AreClientsInEndOfMeneState()
        {
            return m_party_network.AreClientsInEndOfMeneState();
        }

        internal override void SendClientsNewMeneMsg()
        {
            m_party_network.SendClientsNewMeneMsg();
        }

        internal override bool NewMeneMsgReceived()
        {
            return m_party_network.NewMeneMsgReceived();
        }

        internal override bool ClientsReceivedNewMeneMsg()
        {
            return m_party_network.ClientsReceivedNewMeneMsg();
        }

        internal override void SendClientReceivedNewMeneMsg()
        {
            m_party_network.SendClientReceivedNewMeneMsg();
        }

        internal override void SendUpdateSetScoreMsg()
        {
            m_party_network.SendUpdateSetScoreMsg();
        }

        internal override bool UpdateSetScoreMsgReceived()
        {
            return m_party_network.UpdateSetScoreMsgReceived();
        }

        internal override void SendClientSetScoreUpdated()
        {
            m_party_network.SendClientSetScoreUpdated();
        }

        internal override bool AreClientsSetScoreUpdated()
        {
            return m_party_network.AreClientsSetScoreUpdated();
        }

        internal override void SendClientIsAimStateReadyMsg()
        {
            m_party_network.SendClientIsAimStateReadyMsg();
        }

        internal override bool AreClientsAimStateReady()
        {
            return m_party_network.AreClientsAimStateReady();
        }

        internal override void SendTeamMissedJack3TimesMsg()
        {
            m_party_network.SendTeamMissedJack3TimesMsg();
        }

        internal override bool TeamMissedJack3TimesMsgReceived()
        {
            return m_party_network.TeamMissedJack3TimesMsgReceived();
        }

        internal override void SendClientReceivedTeamMissedJack3TimesMsg()
        {
            m_party_network.SendClientReceivedTeamMissedJack3TimesMsg();
        }

        internal override bool ClientsReceivedTeamMissedJack3TimesMsg()
        {
            return m_party_network.ClientsReceivedTeamMissedJack3TimesMsg();
        }

        internal override bool AreClientsMagicBallReady()
        {
            return m_party_network.AreClientsMagicBallReady();
        }

        internal override void SendWaitForPlayerStateToClients()
        {
            // Sends the change message whether or not this machine is the server.
            m_party_network.SendChangeStateMsg(EvNetworkState.WAIT_FOR_PLAYER_GAME_STATE_TO_CLIENT);
        }

        internal override bool IsCurrentPlayer()
        {
            return m_party_network.IsCurrentPlayer();
        }

        internal override bool IsServerReadyToThrow()
        {
            return m_party_network.IsServerReadyToThrow();
        }

        internal override bool CurrentPlayerAskedAimState()
        {
            return m_party_network.CurrentPlayerAskedAimState();
        }

        internal override void SendCurrentPlayerAskedAimState()
        {
            m_party_network.SendCurrentPlayerAskedAimState();
        }

        internal override void CurrentPlayerSendStopLotteryMsg()
        {
            m_party_network.CurrentPlayerSendStopLotteryMsg();
        }

        internal override void CurrentPlayerSendLotteryResult()
        {
            m_party_network.CurrentPlayerSendLotteryResult();
        }

        internal override void ShutDownSession()
        {
            m_party_network.ShutDownSession();
        }

        public override bool HasCurrentPlayerChanged()
        {
            // Reports the network party's flag for a change of current player.
            return m_party_network.CurrentPlayerHasChanged();
        }

    }
}
