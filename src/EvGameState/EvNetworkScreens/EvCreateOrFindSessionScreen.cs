/*
 * Runs the menu for hosting, searching for and joining a network session. Choosing to host or find
 * a customized session records the player's role in the shared party settings and opens the game
 * type selection screen. Finding a session starts an asynchronous search, joins the first result,
 * and wraps the joined session in an EvBaseNetworkSession with connect, disconnect and message
 * callbacks. When a client later receives the server's game type message, the next XBOX-network
 * update loads the networked character select screen. Two flags, m_client_is_connecting and
 * m_party_game_type_msg_received, are shared by the handlers and the update, and they stop the
 * base menu update while a connection or a game type hand-off is pending.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;

using Evolution.EvNetwork;
using Evolution.EvGameState.EvGameScreens;
using Evolution.EvGame.EvParty;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvGameState.EvGameScreens.EvPPScreen;

namespace Evolution.EvGameState.EvNetworkScreens
{
    /// <summary>
    /// Menu gives the user a list of ways to find an existing session and join it, or host a new one.
    /// </summary>
    class EvCreateOrFindSessionScreen : EvMenuScreen
    {
        public const string PP_SERVER_NAME = "PPServer";

        /// <summary>
        /// Session type passed to BeginFind when searching; only the first constructor sets it.
        /// </summary>
        private NetworkSessionType m_session_type;
        /// <summary>
        /// Wrapper around the joined or supplied session. UpdateXBOXNetwork checks it for null,
        /// because it stays null until a join succeeds or the partner constructor builds it.
        /// </summary>
        private EvBaseNetworkSession m_windows_net_session;

        /// <summary>
        /// Set by ClientReceivedGameType and cleared again once the character select screen is
        /// loaded, so that screen loads only once per message.
        /// </summary>
        private bool m_party_game_type_msg_received;
        /// <summary>
        /// True from the start of a search until the find or join finishes, fails, the session
        /// ends, or the game type arrives. While it is true on XBOX network types, the base menu
        /// update is skipped.
        /// </summary>
        private bool m_client_is_connecting;
        /// <summary>
        /// Holds the search results while a join started from them is still running, so they can be
        /// disposed when that join ends.
        /// </summary>
        private AvailableNetworkSessionCollection m_available_sessions;

        /// <summary>
        /// Constructor.
        /// </summary>
        public EvCreateOrFindSessionScreen(NetworkSessionType a_session_type)
            : base(GetMenuTitle(a_session_type))
        {
            m_session_type = a_session_type;
            m_party_game_type_msg_received = false;
            m_client_is_connecting = false;

            // Create our menu entries.
            EvMenuEntry create_session_menu_entry = new EvMenuEntry(Resource.CreateSession, null);
            EvMenuEntry find_session_menu_entry = new EvMenuEntry(Resource.FindSessions, null);
            EvMenuEntry find_customized_session_menu_entry = new EvMenuEntry(Resource.FindCustomizedSession, null);

            // Hook up menu event handlers.
            create_session_menu_entry.m_on_selected_event += OnCreateSession;
            find_session_menu_entry.m_on_selected_event += OnFindSession;
            find_customized_session_menu_entry.m_on_selected_event += OnFindCustomizedSession;

            // Add entries to the menu.
            MenuEntries.Add(create_session_menu_entry);
            MenuEntries.Add(find_session_menu_entry);

            // The customized search entry is offered only on the two XBOX network types; the other
            // entries are always added.
            if (   (Evolution.ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link)
                || (Evolution.ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live))
            {
                MenuEntries.Add(find_customized_session_menu_entry);
            }
        }

        /// <summary>
        /// Partner extended Constructor (we already have screen manager, shouldn't whipe it out)
        /// </summary>
        public EvCreateOrFindSessionScreen(NetworkSession a_network_session, EvScreenManager a_screen_manager)
            : base(GetMenuTitle(NetworkSessionType.PlayerMatch))
        {
            // Wraps an existing session instead of searching. Network and privilege errors push an
            // error screen instead of escaping, so the screen is still constructed, with
            // m_windows_net_session left null if wrapping failed.
            try
            {
                ScreenManager = a_screen_manager;
                m_party_game_type_msg_received = false;
                m_client_is_connecting = false;

                // Registers the same callbacks as OnJoinSessionOperationCompleted, so both ways of
                // getting a session feed the same message and status handling.
                m_windows_net_session = new EvBaseNetworkSession(a_screen_manager, EvNetworkSession.CreateOld(a_screen_manager, a_network_session));
                m_windows_net_session.SetOnClientConnected(OnClientConnectedStatus);
                m_windows_net_session.SetOnClientDisconnected(OnClientDisconnectedStatus);
                m_windows_net_session.HandleClientMsg = HandleClientNetworkingMessage;
            }
            catch (NetworkException exc)
            {
                a_screen_manager.AddScreen(new EvNetworkErrorScreen(exc));
            }
            catch (GamerPrivilegeException exc)
            {
                a_screen_manager.AddScreen(new EvNetworkErrorScreen(exc));
            }
            finally
            {
                // The flags are cleared whether or not wrapping succeeded.
                m_party_game_type_msg_received = false;
                m_client_is_connecting = false;
            }
        }


        /// <summary>
        /// Helper chooses the menutitle text based on the session type.
        /// </summary>
        static string GetMenuTitle(NetworkSessionType session_type)
        {
            // Runs inside the base constructor call, so any type other than PlayerMatch or
            // SystemLink makes construction throw NotSupportedException.
            switch (session_type)
            {
                case NetworkSessionType.PlayerMatch:
                    return Resource.PlayerMatch;

                case NetworkSessionType.SystemLink:
                    return Resource.SystemLink;

                default:
                    throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Event handler for when the Create Session menu entry is selected.
        /// </summary>
        void OnCreateSession(object sender, EventArgs e)
        {
            // The host role is stored in the shared party settings before the selection screen
            // opens, so later screens can read it.
            ScreenManager.PartyGlobal.m_player_type = EvPartyGlobal.EvPartyPlayerType.Host;
            ScreenManager.AddScreen(new EvGameTypeSelection(ScreenManager));
        }


        /// <summary>
        /// customized
        /// </summary>
        void OnFindCustomizedSession(object sender, EventArgs e)
        {
            // Same selection screen as hosting, but with the client role recorded.
            ScreenManager.PartyGlobal.m_player_type = EvPartyGlobal.EvPartyPlayerType.Client;
            ScreenManager.AddScreen(new EvGameTypeSelection(ScreenManager));
        }

        /// <summary>
        /// Event handler for when our network create operation completes.
        /// </summary>
        void OnCreateSessionOperationCompleted(object sender, EvOperationCompletedEventArgs e)
        {
            try
            {
                // Errors from the asynchronous create are raised here by EndCreate and are shown
                // on an error screen.
                NetworkSession networkSession = NetworkSession.EndCreate(e.AsyncResult);
                EvNetworkSession net_session = EvNetworkSession.CreateOld(ScreenManager, networkSession);

                ScreenManager.AddScreen(new EvLobbyScreen(networkSession));
            }
            catch (NetworkException exc)
            {
                ScreenManager.AddScreen(new EvNetworkErrorScreen(exc));
            }
            catch (GamerPrivilegeException exc)
            {
                ScreenManager.AddScreen(new EvNetworkErrorScreen(exc));
            }
        }


        /// <summary>
        /// Event handler for when the Find Session menu entry is selected.
        /// </summary>
        void OnFindSession(object sender, EventArgs e)
        {
            try
            {
                // Search for sessions.
                m_client_is_connecting = true;
                // Searches for sessions of this screen's type with one local gamer and no search
                // properties. The busy screen raises OnFindSessionOperationCompleted with this
                // result.
                IAsyncResult asyncResult = NetworkSession.BeginFind(m_session_type,
                                                                    1,//;  signed in gamers on this pc
                                                                    null, null, null);
                                                
                EvNetworkBusyScreen busyScreen = new EvNetworkBusyScreen(asyncResult);

                busyScreen.m_operation_completed_event += OnFindSessionOperationCompleted;
                ScreenManager.AddScreen(busyScreen);
            }
            catch (NetworkException exc)
            {
                // Clearing the flag lets the base menu update run again after a failed start.
                m_client_is_connecting = false;
                ScreenManager.AddScreen(new EvNetworkErrorScreen(exc));
            }
            catch (GamerPrivilegeException exc)
            {
                m_client_is_connecting = false;
                ScreenManager.AddScreen(new EvNetworkErrorScreen(exc));
            }
        }


        /// <summary>
        /// Event handler for when our network find operation completes.
        /// </summary>
        void OnFindSessionOperationCompleted(object sender, EvOperationCompletedEventArgs e)
        {
            try
            {
                AvailableNetworkSessionCollection availableSessions = NetworkSession.EndFind(e.AsyncResult);

                // An empty result is disposed at once, because nothing will be joined from it. The
                // connecting flag is then cleared and a message box is shown instead.
                if (availableSessions.Count == 0)
                {
                    availableSessions.Dispose();
                    m_client_is_connecting = false;
                    ScreenManager.AddScreen(new EvMessageBoxScreen(Resource.NoSessionsFound, true));
                }
                else
                {
                    // Join the first available session.
                    JoinFirstAvailableSession(availableSessions);
                }
            }
            catch (NetworkException exc)
            {
                m_client_is_connecting = false;
                ScreenManager.AddScreen(new EvNetworkErrorScreen(exc));
            }
            catch (GamerPrivilegeException exc)
            {
                m_client_is_connecting = false;
                ScreenManager.AddScreen(new EvNetworkErrorScreen(exc));
            }
        }


        /// <summary>
        /// The client wants to join the first server
        /// </summary>
        void JoinFirstAvailableSession(AvailableNetworkSessionCollection availableSessions)
        {
            // Callers only pass a collection with at least one entry, so index 0 exists. The
            // collection is kept until the join completes because the join still uses one of its sessions.
            AvailableNetworkSession availableSession = availableSessions[0];
            // Stored so that DisposeAvailableSessions can release it after the join completes or
            // fails.
            m_available_sessions = availableSessions;

            try
            {
                // The join runs asynchronously, and the busy screen calls
                // OnJoinSessionOperationCompleted when it ends.
                IAsyncResult asyncResult = NetworkSession.BeginJoin(availableSession, null, null);
                EvNetworkBusyScreen busyScreen = new EvNetworkBusyScreen(asyncResult);

                busyScreen.m_operation_completed_event += OnJoinSessionOperationCompleted;
                ScreenManager.AddScreen(busyScreen);
            }
            catch (NetworkException exc)
            {
                m_client_is_connecting = false;
                // A failed start disposes the stored results here, because no completion handler
                // will run to do it.
                DisposeAvailableSessions();
                ScreenManager.AddScreen(new EvNetworkErrorScreen(exc));
            }
            catch (GamerPrivilegeException exc)
            {
                m_client_is_connecting = false;
                DisposeAvailableSessions();
                ScreenManager.AddScreen(new EvNetworkErrorScreen(exc));
            }
        }

        /// <summary>
        /// Can be called more than once: the field is set to null after disposing, so a later call
        /// does nothing.
        /// </summary>
        private void DisposeAvailableSessions()
        {
            if (m_available_sessions != null)
            {
                m_available_sessions.Dispose();
                m_available_sessions = null;
            }
        }

        
        #region network

        /// <summary>
        /// A gamer joining clears any pending game type flag, so the screen waits for a fresh game
        /// type message.
        /// </summary>
        private void OnClientConnectedStatus(object sender, GamerJoinedEventArgs e)
        {
            m_party_game_type_msg_received = false;
        }


        /// <summary>
        /// When the session ends, connecting stops and the wrapper is shut down with the end
        /// reason's name. The callbacks stay registered until UpdateXBOXNetwork removes them.
        /// </summary>
        private void OnClientDisconnectedStatus(object sender, NetworkSessionEndedEventArgs e)
        {
            m_client_is_connecting = false;

            if (m_windows_net_session != null)
            {
                m_windows_net_session.ShutDown(e.EndReason.ToString());
            }
        }

        #endregion


        #region Update and Draw

        /// <summary>
        /// Updates the state of this event.
        /// </summary>
        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            // XBOX network handling only runs on the XBOX network types. On any other network
            // type only the base screen update runs each frame.
            if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link
            || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live)
            {
                UpdateXBOXNetwork(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);
            }
            else
            {
                base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);
            }
        }

        /// <summary>
        /// The check for a received game type runs before the menu update. Otherwise the same frame
        /// could both load the next screen and process menu input.
        /// </summary>
        private void UpdateXBOXNetwork(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            // if the game type messages arrives(xna update is automatic)
            if ((m_windows_net_session != null) && m_windows_net_session.XBOXSessionValid && !m_windows_net_session.IsHost && m_party_game_type_msg_received)
            {
                // Cleared first so the loading branch fires only once. It also lets the base
                // update below run this frame, because m_client_is_connecting was already cleared
                // when the message arrived.
                m_party_game_type_msg_received = false;
                // Remove the callbacks for this sesison
                m_windows_net_session.RemoveOnClientDisconnected(OnClientDisconnectedStatus);
                // After both callbacks are removed, later gamer or session events no longer reach
                // this screen once the session is handed to the character select screen.
                m_windows_net_session.RemoveOnClientConnected(OnClientConnectedStatus);

                // Load the play screen
                EvLoadingScreen.Load(ScreenManager, true,
                                    new EvPPCharacterSelectScreenNetwork("persoBG", m_windows_net_session));
            }

            // Just update game component networking
            if (!m_party_game_type_msg_received && !m_client_is_connecting)
            {
                // The base menu update is skipped while a search or join is pending or a game type
                // is waiting, so menu entries can't be selected again.
                base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);
            }
        }

        /// <summary>
        /// Draws the event screen.
        /// </summary>
        public override void Draw(GameTime a_game_time)
        {
            base.Draw(a_game_time);
        }


        /// <summary>
        /// Event handler for when our network join operation completes.
        /// </summary>
        void OnJoinSessionOperationCompleted(object a_sender, EvOperationCompletedEventArgs an_arg)
        {
            try
            {
                // EndJoin raises any error from the asynchronous join, and the catch blocks below
                // turn it into an error screen.
                NetworkSession networkSession = NetworkSession.EndJoin(an_arg.AsyncResult);

                // Wraps the joined session and routes its client messages to
                // HandleClientNetworkingMessage, which is how the game type message reaches this
                // screen.
                m_windows_net_session = new EvBaseNetworkSession(ScreenManager, EvNetworkSession.CreateOld(ScreenManager, networkSession));
                m_windows_net_session.SetOnClientConnected(OnClientConnectedStatus);
                m_windows_net_session.SetOnClientDisconnected(OnClientDisconnectedStatus);
                m_windows_net_session.HandleClientMsg = HandleClientNetworkingMessage;
            }
            catch (NetworkException exc)
            {
                ScreenManager.AddScreen(new EvNetworkErrorScreen(exc));
            }
            catch (GamerPrivilegeException exc)
            {
                ScreenManager.AddScreen(new EvNetworkErrorScreen(exc));
            }
            finally
            {
                // Runs on success and failure alike. It clears both flags and releases the search
                // results, which the joined session no longer needs.
                m_party_game_type_msg_received = false;
                m_client_is_connecting = false;
                DisposeAvailableSessions();
            }
        }
        #endregion


        #region networking
        /// <summary>
        /// Reads an int message type first. Only SERVER_SEND_GAME_TYPE is handled; any other type
        /// is ignored and the rest of the message is left unread.
        /// </summary>
        public void HandleClientNetworkingMessage(EvNetMessage msg)
        {
            EvPPCharacterSelectScreenNetwork.EvPartyNetworkMessage type = (EvPPCharacterSelectScreenNetwork.EvPartyNetworkMessage)msg.ReadInt();
            switch (type)
            {
                // the client received the game type
                case EvPPCharacterSelectScreenNetwork.EvPartyNetworkMessage.SERVER_SEND_GAME_TYPE:
                    ClientReceivedGameType(msg);
                    break;
            }
        }



        private void ClientReceivedGameType(EvNetMessage msg)
        {
            // The payload is read in order as the game type int, then the difficulty int, so the
            // sender must write them in the same order.
            EvPartyGlobal.EvPartyGameType game_type = (EvPartyGlobal.EvPartyGameType)msg.ReadInt();
            EvPartyGlobal.EvPartyDifficultyLevel difficulty_level = (EvPartyGlobal.EvPartyDifficultyLevel)msg.ReadInt();
            
            ScreenManager.PartyGlobal.m_game_type = game_type;
            ScreenManager.PartyGlobal.m_difficulty_level = difficulty_level;

            // set the game type received flag true
            m_party_game_type_msg_received = true;
            // Clearing connecting along with setting the received flag lets the next
            // UpdateXBOXNetwork load the character select screen, provided this side is a valid
            // non-host session.
            m_client_is_connecting = false;
        }
        #endregion
    }
}
