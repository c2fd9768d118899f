/*
 * Owns one instance of each game-phase state of a party and forwards Update and Render to
 * whichever state is current. Every transition goes through SetState, which records the outgoing
 * state as previous, calls its End, and then calls Start on the new state, so SetPreviousState can
 * step back one state. The network region is a set of virtual hooks that states call during
 * multiplayer handshakes. A few of them do nothing or return offline defaults (not server, seed 0,
 * false), and the rest throw, so any state calling them needs a subclass that overrides them.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Evolution.EvGame.EvParty
{
    class EvPartyStateManager
    {
        /// <summary>
        /// The state that receives Update and Render; it stays null after the parameterless
        /// constructor.
        /// </summary>
        protected EvPartyState m_current_state;
        /// <summary>
        /// Set by SetState to the state being left; the constructor makes it equal to the current
        /// state.
        /// </summary>
        protected EvPartyState m_previous_state;
        protected EvParty m_party;
        /// <summary>
        /// One instance per phase, created once and reused; re-entering a phase calls Start again
        /// on the same object, so its fields carry over unless Start resets them.
        /// </summary>
        protected EvPartyStartGameState m_start_game_state;
        protected EvPartyAimState m_aim_game_state;
        protected EvPartyDebugState m_debug_game_state;
        protected EvPartyThrowState m_throw_game_state;
        protected EvPartyPlayerReactState m_player_react_game_state;
        protected EvPartyEndOfMeneState m_end_of_mene_state;
        protected EvPartyEndOfGameState m_end_of_game_state;
        protected EvPartyWaitForPlayerState m_wait_for_player_state;
        protected EvPartyDisplayScoreState m_display_score_state;
        protected EvPartyLoteryState m_lotery_state;

        /// <summary>
        /// Create a new instance of EvPartyStateManager
        /// </summary>
        /// <param name="a_party">The party</param>
        public EvPartyStateManager(EvParty a_party)
        {

            m_party = a_party;
            // Each state gets the party and this manager so it can call back, for example to
            // request the next state; the start state here is the base type, not the network one.
            m_start_game_state = new EvPartyStartGameState(a_party, this);
            m_aim_game_state = new EvPartyAimState(a_party, this);
            m_throw_game_state = new EvPartyThrowState(a_party, this);
            m_player_react_game_state = new EvPartyPlayerReactState(a_party, this);
            m_end_of_mene_state = new EvPartyEndOfMeneState(a_party, this);
            m_end_of_game_state = new EvPartyEndOfGameState(a_party, this);

            m_debug_game_state = new EvPartyDebugState(a_party, this);
            m_wait_for_player_state = new EvPartyWaitForPlayerState(a_party, this);
            m_lotery_state = new EvPartyLoteryState(a_party, this);
            m_display_score_state = new EvPartyDisplayScoreState(a_party, this);

            // Starts in the start-game state with previous equal to current, so an early
            // SetPreviousState ends and restarts that same state.
            m_current_state = m_start_game_state;
            m_previous_state = m_current_state;

            // Start is called directly because the first state is not entered through SetState.
            m_current_state.Start();
        }

        /// <summary>
        /// Create a new instance of EvPartyStateManager (do almost nothing special)
        /// </summary>
        public EvPartyStateManager()
        {

        }

        /// <summary>
        /// Indicate if the current state is the debug state
        /// </summary>
        public bool CurrentStateIsDebugState { get { return m_current_state == m_debug_game_state; } }

        /// <summary>
        /// Get the debug state
        /// </summary>
        public EvPartyState DebugState { get { return m_debug_game_state; } }


        /// <summary>
        /// The last state left through SetState, which SetPreviousState returns to.
        /// </summary>
        public EvPartyState PreviousState { get { return m_previous_state; } }

        /// <summary>
        /// Update the game
        /// </summary>
        public void Update()
        {
            // With the parameterless constructor m_current_state is null, so a subclass has to
            // assign it before Update or Render is called.
            m_current_state.Update();
        }

        /// <summary>
        /// Render the game
        /// </summary>
        public void Render()
        {
            m_current_state.Render();
        }

        /// <summary>
        /// Go to an other game state
        /// </summary>
        /// <param name="a_state">New state to goto</param>
        protected void SetState(EvPartyState a_state)
        {
            // Previous is captured before the switch, and End runs on the old state before Start
            // runs on the new one. Passing the current state ends and restarts it and makes
            // previous equal to it.
            m_previous_state = m_current_state;
            m_current_state.End();
            m_current_state = a_state;
            m_current_state.Start();
        }

        public void SetPreviousState()
        {
            // Toggles between two states: from Aim, SetDebugState gives current Debug and previous
            // Aim, SetPreviousState then gives current Aim and previous Debug, and a second call
            // goes back to Debug.
            SetState(PreviousState);
        }

        public void SetDebugState()
        {
            SetState(m_debug_game_state);
        }

        /// <summary>
        /// The transition methods are virtual so a subclass can replace or extend them; the base
        /// versions only call SetState.
        /// </summary>
        internal virtual void SetAimState()
        {
            SetState(m_aim_game_state);
        }

        internal virtual void SetThrowState()
        {
            SetState(m_throw_game_state);
        }

        internal virtual void SetWaitForPlayerState()
        {
            SetState(m_wait_for_player_state);
        }

        internal virtual void SetPlayerReactState()
        {
            SetState(m_player_react_game_state);
        }

        internal virtual void SetEndOfMeneState()
        {
            SetState(m_end_of_mene_state);
        }

        internal virtual void SetLoteryState()
        {
            SetState(m_lotery_state);
        }

        internal virtual void SetStartGameState()
        {
            SetState(m_start_game_state);
        }

        internal virtual void SetEndOfGameState()
        {
            SetState(m_end_of_game_state);
        }

        internal virtual void SetDisplayScoreState()
        {
            SetState(m_display_score_state);
        }

        #region Network
        /// <summary>
        /// These first few hooks do nothing or report not-server, seed 0 and false, so offline code
        /// can call them without throwing.
        /// </summary>
        internal virtual void SendStopLotteryMessage()
        {

        }

        /// <summary>
        /// The start-game network state branches on this; with the false default it takes the
        /// client path.
        /// </summary>
        internal virtual bool IsServer { get { return false; } }

        /// <summary>
        /// A seed of 0 means no seed yet: the start-game network state resends the seed while it
        /// reads 0, and a client waits for a non-zero value.
        /// </summary>
        internal virtual Int32 LoterySeed { get { return 0; } }

        internal virtual bool IsLotteryEffectFinished()
        {
            return false;
        }

        internal virtual void SendLotteryResult()
        {
        }

        internal virtual void SetClientThrowState()
        {
        }

        internal virtual bool AreBallsReadyToSynchronised()
        {
            return false;
        }

        /// <summary>
        /// From here on the base versions throw, so each must be overridden before any state calls
        /// it.
        /// </summary>
        internal virtual void SynchNetBallsProperties()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// On the server, holds back the lottery seed and the start screen until it returns true.
        /// </summary>
        internal virtual bool AreAllClientsReady()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Sent by a client once after all clients are loaded, and again once a non-zero seed has
        /// arrived.
        /// </summary>
        internal virtual void SendClientReadyMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Called by the server on every frame while LoterySeed is still 0.
        /// </summary>
        internal virtual void SendLoterySeedToClients()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Resent by the server every two seconds until AreAllClientsLoaded returns true.
        /// </summary>
        internal virtual void SendServerLoaded()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// A client sends no handshake message until this returns true.
        /// </summary>
        internal virtual bool IsServerLoaded()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Checked in both roles: the server waits on it, and a client waits on it before sending
        /// its ready message.
        /// </summary>
        internal virtual bool AreAllClientsLoaded()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Sent by a client once, on the first frame it sees the server loaded.
        /// </summary>
        internal virtual void SendClientLoadedMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Sent by the server once, on the first frame AreAllClientsLoaded returns true.
        /// </summary>
        internal virtual void SendAllClientsLoadedMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool AreClientsReadyToThrow()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendClientReceiveTargetPosMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool AreClientsPlayerChangedReady()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Not virtual and not a network call: it forwards only while the aim state is current and
        /// otherwise does nothing.
        /// </summary>
        internal void ResetCPUTimer()
        {
            if (m_current_state == m_aim_game_state)
            {
                m_aim_game_state.ResetCPUTimer();
            }
        }

        internal virtual bool AreClientsInDisplayScoreState()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendClientInDisplayScoreStateMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendClientInEndOfMeneState()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool AreClientsInEndOfMeneState()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendClientsNewMeneMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool NewMeneMsgReceived()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool ClientsReceivedNewMeneMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendClientReceivedNewMeneMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendUpdateSetScoreMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool UpdateSetScoreMsgReceived()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendClientSetScoreUpdated()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool AreClientsSetScoreUpdated()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendClientIsAimStateReadyMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool AreClientsAimStateReady()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendTeamMissedJack3TimesMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendClientReceivedTeamMissedJack3TimesMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool TeamMissedJack3TimesMsgReceived()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool ClientsReceivedTeamMissedJack3TimesMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool AreClientsMagicBallReady()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Sent by the server right after it has switched itself to the wait-for-player state.
        /// </summary>
        internal virtual void SendWaitForPlayerStateToClients()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool IsCurrentPlayer()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool IsServerReadyToThrow()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual bool CurrentPlayerAskedAimState()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void SendCurrentPlayerAskedAimState()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void CurrentPlayerSendStopLotteryMsg()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void CurrentPlayerSendLotteryResult()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal virtual void ShutDownSession()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Public, unlike the internal hooks; the base version throws like the others in this
        /// region.
        /// </summary>
        public virtual bool HasCurrentPlayerChanged()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
