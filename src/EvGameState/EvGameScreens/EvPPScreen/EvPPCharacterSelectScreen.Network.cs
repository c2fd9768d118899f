/*
 * Runs the networked character-select screen for both host and client, exchanging typed messages
 * over an EvBaseNetworkSession until every seat has a pick and the match loads. The host creates
 * the session, answers join and game-type requests, assigns client slots and relays each pick.
 * Once its own pick and every client pick are in, it broadcasts the party settings. Clients ask
 * for the game type, claim a free slot from a popup, send their pick, acknowledge the settings and
 * load the match. The host loads when all acknowledgements arrive. Per-seat bool arrays hold the
 * shared state, and Draw copies them onto the menus each frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Evolution.EvGame.EvParty;
using Evolution.EvInput;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvHelpers;
using Evolution.EvGraphics;
using Evolution.EvNetwork;
namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    /// <summary>
    /// Player index 0 is the host's seat in m_characters_list, m_ball_list and
    /// m_networked_player_name. Client seats are player indices 1..N-1 and sit at position index
    /// minus one in the m_clients_* arrays.
    /// </summary>
    class EvPPCharacterSelectScreenNetwork : EvPPCharacterSelectScreen  
    {
        /// <summary>
        /// The first int of every message is one of these members cast to int, so both peers must
        /// share this member order; inserting a member in the middle renumbers every later message.
        /// </summary>
        internal enum EvPartyNetworkMessage
        {
            /// <summary>
            /// Host to clients: the final settings plus every seat's pick, sent once and triggering
            /// the match load.
            /// </summary>
            PARTY_GLOBALS_MSG,
            /// <summary>
            /// Client acknowledgement carrying its player index; the host starts the match when
            /// every client seat has sent one.
            /// </summary>
            CLIENT_RECEIVED_PARTY_GLOBALS_MSG, 
            /// <summary>
            /// Client pick: player index, character, ball name, clothes ints, human flag as 0 or 1,
            /// difficulty.
            /// </summary>
            CLIENT_PLAYER_SELECTED,
            /// <summary>
            /// Sent once by a seatless client; the host answers with SERVER_SEND_GAME_TYPE.
            /// </summary>
            CLIENT_ASK_GAME_TYPE,
            SERVER_SEND_GAME_TYPE,
            /// <summary>
            /// Carries the zero-based client slot requested and the requester's display name.
            /// </summary>
            CLIENT_CONNECT_TO_SLOT,
            /// <summary>
            /// Sent to the requester only, with the granted slot and the host's name.
            /// </summary>
            SERVER_ACCEPT_CLIENT_CONNECT_TO_SLOT,
            /// <summary>
            /// Per client slot a connected bool, followed by a name only when it is true.
            /// </summary>
            SERVER_DECLINE_CLIENT_CONNECT_TO_SLOT,
            /// <summary>
            /// Relays a client pick plus that seat's name to other peers.
            /// </summary>
            SERVER_SEND_CLIENT_SELECTED_PLAYER,
            /// <summary>
            /// The host's own seat 0 pick, with no index.
            /// </summary>
            SERVER_SEND_SERVER_SELECTED_PLAYER,
            /// <summary>
            /// Player index of a seat whose gamer left.
            /// </summary>
            SERVER_SEND_CLIENT_DISCONNECTED,
            SERVER_SEND_SERVER_DESELECTED,
            CLIENT_DESELECTED_PLAYER,
            SERVER_SEND_CLIENT_DESELECTED_PLAYER
        }
        #region CONST
        /// <summary>
        /// Passed as the last DrawString argument for the server state text and for the player
        /// names.
        /// </summary>
        private const float SERVER_STATE_SIZE = 1.0f;
        private const float PLAYER_NAME_SIZE = 1.0f;
        #endregion
        /// <summary>
        /// Top-left positions for remote player names, indexed by the seat number from
        /// ConvertPlayerIndex minus one. Numbers 1, 3 and 5 sit on the y=350 row and 2, 4 and 6 on
        /// y=620, matching the team colours ConvertPlayerIndex returns.
        /// </summary>
        private readonly Vector2[] PLAYER_NAME_POS = new Vector2[]
        {
				new Vector2(320, 350),
                new Vector2(320, 620),
                new Vector2(560, 350),
                new Vector2(560, 620),
                new Vector2(800, 350),
                new Vector2(800, 620),
        };
        /// <summary>
        /// The same six seats spread wider horizontally; Draw uses them when Evolution.AspectRatio
        /// is below 1.6.
        /// </summary>
        private readonly Vector2[] PLAYER_NAME_POS_BAD_RATIO = new Vector2[]
        {
				new Vector2(300, 350),
                new Vector2(300, 620),
                new Vector2(580, 350),
                new Vector2(580, 620),
                new Vector2(850, 350),
                new Vector2(850, 620),
        };
        /// <summary>
        /// Slot popup shown to a client that has no seat yet. When it is null, Draw shows player
        /// names instead.
        /// </summary>
        private EvPPSelectPlayerSlotMenuScreen m_select_slot_menu;
        /// <summary>
        /// Built by CreateServerState and drawn top-middle aligned at SERVER_STATE_POS every frame.
        /// </summary>
        private string m_server_state;
        private readonly Vector2 SERVER_STATE_POS= new Vector2(640, 640);
        /// <summary>
        /// Passed in for a client; created in CreateWindowsSession for the host.
        /// </summary>
        EvBaseNetworkSession m_windows_net_session;
        /// <summary>
        /// Host guard so PARTY_GLOBALS_MSG goes out once, even though Update re-checks the ready
        /// condition every frame.
        /// </summary>
        private bool m_party_global_msg_sent;
        /// <summary>
        /// Host-only acknowledgement flags, indexed by client player index minus one.
        /// </summary>
        private bool[] m_clients_received_party_globals;
        /// <summary>
        /// Per client seat, whether its pick is locked in. Both roles keep it, and
        /// UpdateConnectedClientColor copies it onto the menus.
        /// </summary>
        private bool[] m_clients_player_selected;
        /// <summary>
        /// Host-only flag. It is true from the moment the host broadcasts its own pick until it
        /// deselects, and it gates the final send in Update.
        /// </summary>
        private bool m_server_ready_waiting;
        /// <summary>
        /// Client guard so CLIENT_PLAYER_SELECTED is sent once per ready state. UpdateInput calls
        /// the send every frame while the ball is ready, and a deselect clears the guard.
        /// </summary>
        private bool m_player_selected_msg_sent;
        /// <summary>
        /// The client's own player index. It stays 0 until the host accepts a slot, and 0 keeps the
        /// client in the slot-choosing flow.
        /// </summary>
        private int m_client_player_index;
        /// <summary>
        /// Makes CLIENT_ASK_GAME_TYPE go out only once; after that, Update watches for the session
        /// reaching Playing.
        /// </summary>
        private bool m_client_asked_player_count;
        /// <summary>
        /// Per client seat, whether a peer occupies it; indexed like m_clients_player_selected.
        /// </summary>
        private bool []m_clients_connected;
        /// <summary>
        /// True between requesting a slot and the host's accept or decline. It blocks popup input
        /// and stops Update from driving the seatless flow.
        /// </summary>
        private bool m_wait_for_connection_approval;
        /// <summary>
        /// Client-side mirror of the host's ready state, set by SERVER_SEND_SERVER_SELECTED_PLAYER
        /// and cleared by SERVER_SEND_SERVER_DESELECTED.
        /// </summary>
        private bool m_server_is_ready;

        /// <summary>
        /// A null a_session makes this instance the host, because CreateNetworkSession builds a
        /// session only while the field is still null. The flags set here are reset again in
        /// CreateNetworkSession for the matching role.
        /// </summary>
        public EvPPCharacterSelectScreenNetwork(String a_texture_name, EvBaseNetworkSession a_session)
            : base(a_texture_name)
        {
            m_party_global_msg_sent = false;
            m_windows_net_session = a_session;
            m_player_selected_msg_sent = false;
            m_client_player_index = 0;
            m_client_asked_player_count = false;
        }

        /// <summary>
        /// Registered only for XBOX_link and XBOX_live clients. When the session ends, it loads the
        /// main menu over a musical background, until ClientReceivedPartyGlobalMsg unregisters it.
        /// </summary>
        void OnXBOXClientDisconnectedStatus(object sender, NetworkSessionEndedEventArgs e)
        {
            EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[]{new EvMusicalBackgroundScreen("MenuBG"), new EvPPMainMenuScreen(Evolution.ScreenManager)});
        }

        /// <summary>
        /// A newly joined gamer gets the game type and seat occupancy at once, sent only to that
        /// gamer's connection.
        /// </summary>
        void OnServerConnectedStatus(object sender, GamerJoinedEventArgs e)
        {
            ServerSendGameType(new EvNetConnection(e.Gamer));
        }

        /// <summary>
        /// RemovePlayerIndex returns the zero-based slot given earlier to AssignedPlayerIndex;
        /// negative results are skipped. Adding one gives the player index, so slot 1 becomes
        /// player 2. That name is cleared before all peers are told.
        /// </summary>
        void OnServerDisconnectedStatus(object sender, GamerLeftEventArgs e)
        {
            int lIndex = m_windows_net_session.RemovePlayerIndex(new EvNetConnection(e.Gamer));
            if(lIndex >= 0)
            {
                lIndex++;
                ScreenManager.PartyGlobal.m_networked_player_name[lIndex] = null ;
                ServerSendClientDisconnectedMessage(lIndex);
            }
        }

        /// <summary>
        /// Clears both host flags for the seat (array position is the index minus one) before
        /// broadcasting. The next Draw then resets that seat's menus, and the final-ready check in
        /// Update waits for a new pick.
        /// </summary>
        private void ServerSendClientDisconnectedMessage(int a_player_index)
        {
            m_clients_connected[a_player_index - 1] = false;
            m_clients_player_selected[a_player_index - 1] = false;
            
            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            lMessage.Write((int)EvPartyNetworkMessage.SERVER_SEND_CLIENT_DISCONNECTED);
            lMessage.Write(a_player_index);
            m_windows_net_session.SendOrderedMessage(lMessage);
        }

        /// <summary>
        /// Validates a player index read from the network before it indexes any array. It must be
        /// at least 1, no larger than the client-seat count, and inside both menu lists. With three
        /// client seats and four menus, 1..3 pass, while 0 (the host) and 4 fail.
        /// </summary>
        private bool IsClientPlayerIndex(int a_player_index)
        {
            return a_player_index >= 1 && a_player_index <= m_clients_player_selected.Length
                && a_player_index < m_characters_list.Count && a_player_index < m_ball_list.Count;
        }

        /// <summary>
        /// True when every client seat has a locked pick; with zero client seats the loop never
        /// runs and the result is true.
        /// </summary>
        bool AreAllClientsPlayerSelected()
        {
            for(int i = 0; i < m_clients_player_selected.Length ; ++i)
            {
                if( m_clients_player_selected[i] == false )
                    return false;
            }
            return true;
        }



        /// <summary>
        /// Builds one character menu and one ball menu per seat, first the even seat numbers and
        /// then the odd ones. For six players the second constructor argument runs 0,2,4,1,3,5
        /// across list positions 0..5, so the first half of the list is what ConvertPlayerIndex
        /// colours as team 0. Integer division drops the last seat of an odd a_player_count.
        /// </summary>
        protected override void CreatePlayers(int a_player_count)
        {
            string lName = Resource.ServerName;
            int i;
            for (i = 0; i < a_player_count/2; ++i)
            {
                EvPPCharacterSelectMenuScreen lcharacter_select_screen = new EvPPCharacterSelectMenuScreen(
                    lName, i * 2, this.m_content, this.ScreenManager);
                lcharacter_select_screen.LoadContent();

                this.m_characters_list.Add(lcharacter_select_screen);

                EvBallSelectMenuScreen lball_select_screen = new EvBallSelectMenuScreen(
                    i * 2, this.m_content, this.ScreenManager);
                lball_select_screen.LoadContent();

                this.m_ball_list.Add(lball_select_screen);
            }
            for (i = 0; i < a_player_count/2; ++i)
            {
                EvPPCharacterSelectMenuScreen lcharacter_select_screen = new EvPPCharacterSelectMenuScreen(
                    lName, i * 2 + 1, this.m_content, this.ScreenManager);
                lcharacter_select_screen.LoadContent();

                this.m_characters_list.Add(lcharacter_select_screen);

                EvBallSelectMenuScreen lball_select_screen = new EvBallSelectMenuScreen(
                    i * 2 + 1, this.m_content, this.ScreenManager);
                lball_select_screen.LoadContent();

                this.m_ball_list.Add(lball_select_screen);
            }

            // Index 0 holds the host's name and index k the name of player k. Null marks an empty
            // seat, which Draw skips.
            ScreenManager.PartyGlobal.m_networked_player_name = new string[a_player_count];

            for (i = 0; i < ScreenManager.PartyGlobal.m_networked_player_name.Length; ++i)
            {
                ScreenManager.PartyGlobal.m_networked_player_name[i] = null;
            }

            // Reads the party settings, so it relies on them being set before players are created.
            this.CreateServerState();
        }

        /// <summary>
        /// Appends the game length, game mode and level texts, each after a space. A value with no
        /// matching case adds nothing. If the length has no case, the mode and level parts follow a
        /// leading space. Example: Single7, Lottery and level 0 give the Single7 text, a space, the
        /// lottery text, a space and LEVEL_01_NAME.
        /// </summary>
        private void CreateServerState()
        {
            switch (Evolution.ScreenManager.PartyGlobal.m_game_length)
            {
                case EvPartyGlobal.EvPartyGameLength.Single7:
                    this.m_server_state = ResourcePetanque.Single7;
                    break;

                case EvPartyGlobal.EvPartyGameLength.Single13:
                    this.m_server_state = ResourcePetanque.Single13;
                    break;

                case EvPartyGlobal.EvPartyGameLength.BestOf313:
                    this.m_server_state = ResourcePetanque.BestOf13;
                    break;

                default:
                    break;
            }
            switch (Evolution.ScreenManager.PartyGlobal.m_game_mode)
            {
                case EvPartyGlobal.EvPartyGameMode.Lottery:
                    this.m_server_state += " " + ResourcePetanque.LotteryMode;
                    break;

                case EvPartyGlobal.EvPartyGameMode.PurePetanque:
                    this.m_server_state += " " + ResourcePetanque.PurePetanque;
                    break;

                case EvPartyGlobal.EvPartyGameMode.RealSize:
                    this.m_server_state += " " + ResourcePetanque.RealSize;
                    break;

                default:
                    break;
            }
            switch (Evolution.ScreenManager.PartyGlobal.m_choosen_level)
            {
                case 0:
                    this.m_server_state += " " + EvPPSelectLevelScreen.LEVEL_01_NAME;
                    break;

                case 1:
                    this.m_server_state += " " + EvPPSelectLevelScreen.LEVEL_02_NAME;
                    break;

                case 2:
                    this.m_server_state += " " + EvPPSelectLevelScreen.LEVEL_03_NAME;
                    break;

                case 3:
                    this.m_server_state += " " + EvPPSelectLevelScreen.LEVEL_04_NAME;
                    break;

                default:
                    break;
            }
        }



        /// <summary>
        /// Client handler for PARTY_GLOBALS_MSG. It reads fields in exactly the order
        /// SendPartyGlobalMsg writes them and overwrites the local party settings. The seat loop
        /// runs game type times two times, for example four seats for an integer game type of 2.
        /// Each entry's m_clothes_array must have the sender's length, because the count itself is
        /// not sent.
        /// </summary>
        public void ClientReceivedPartyGlobalMsg(EvNetMessage a_msg)
        {

            ScreenManager.PartyGlobal.m_game_type = (EvPartyGlobal.EvPartyGameType)a_msg.ReadInt();
            ScreenManager.PartyGlobal.m_game_mode = (EvPartyGlobal.EvPartyGameMode)a_msg.ReadInt();
            ScreenManager.PartyGlobal.m_game_length = (EvPartyGlobal.EvPartyGameLength)a_msg.ReadInt();
            ScreenManager.PartyGlobal.m_choosen_level = a_msg.ReadInt();
            
            for(int i = 0; i < (int)(ScreenManager.PartyGlobal.m_game_type)*2; ++i)
            {
                // A seat with no entry yet gets a fresh one before it is filled.
                if(ScreenManager.PartyGlobal.selected_character_array[i] == null)
                {
                    ScreenManager.PartyGlobal.selected_character_array[i] = new EvPartyGlobal.EvPartySelectedCharacterAndBall();
                }
                ScreenManager.PartyGlobal.selected_character_array[i].m_character_name = (EvSkinnedModelHelper.EvSkinnedModelName)a_msg.ReadInt();
                ScreenManager.PartyGlobal.selected_character_array[i].m_ball_name= a_msg.ReadString();
                for(int j = 0; j < ScreenManager.PartyGlobal.selected_character_array[i].m_clothes_array.Length; ++j)
                {
                    ScreenManager.PartyGlobal.selected_character_array[i].m_clothes_array[j] = a_msg.ReadInt();
                }
                // The human flag travels as 0 or 1; any nonzero value is read as human.
                int lValue = a_msg.ReadInt();

                if(lValue == 0)
                {
                    ScreenManager.PartyGlobal.selected_character_array[i].m_is_human = false;
                }
                else
                {
                    ScreenManager.PartyGlobal.selected_character_array[i].m_is_human = true;
                }

                ScreenManager.PartyGlobal.selected_character_array[i].m_is_normal_difficulty = (EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel)a_msg.ReadInt();       
            }
            // The acknowledgement is sent before switching screens, so the host can count this
            // client.
            ClientSendPartyGlobalReceivedMsg();
            // On XBOX types the session-ended handler is dropped, so from here on a session end no
            // longer sends this client back to the main menu.
            if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live)
            {
                m_windows_net_session.RemoveOnClientDisconnected(new EvNetworkSession.EvNetworkSessionEnded(this.OnXBOXClientDisconnectedStatus));
            }

            // Picks the tutorial screen loaded after gameplay: pad configuration when the default
            // player's gamepad is connected, mouse configuration otherwise. The _FR variant is
            // chosen when the current culture LCID is one of the six listed values. The host
            // repeats the same choice in ServerReceiveClientReceivedPartyGlobalMsg.
            if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected == true)
            {
                if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1036
                    || System.Globalization.CultureInfo.CurrentCulture.LCID == 5132
                     || System.Globalization.CultureInfo.CurrentCulture.LCID == 6156
                    || System.Globalization.CultureInfo.CurrentCulture.LCID == 4108
                     || System.Globalization.CultureInfo.CurrentCulture.LCID == 2060
                    || System.Globalization.CultureInfo.CurrentCulture.LCID == 3084)
                {
                    EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[]{new EvPPGamePlayScreen(null, m_windows_net_session), new EvPPIntermediateLoadingScreen("TutPadConfig_FR", m_windows_net_session)});
                }
                else
                {
                    EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[]{new EvPPGamePlayScreen(null, m_windows_net_session), new EvPPIntermediateLoadingScreen("TutPadConfig", m_windows_net_session)});
                }
            }
            else
            {
                if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1036
                    || System.Globalization.CultureInfo.CurrentCulture.LCID == 5132
                     || System.Globalization.CultureInfo.CurrentCulture.LCID == 6156
                    || System.Globalization.CultureInfo.CurrentCulture.LCID == 4108
                     || System.Globalization.CultureInfo.CurrentCulture.LCID == 2060
                    || System.Globalization.CultureInfo.CurrentCulture.LCID == 3084)
                {
                    EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[]{new EvPPGamePlayScreen(null, m_windows_net_session), new EvPPIntermediateLoadingScreen("TutMouseConfig_FR", m_windows_net_session)});
                }
                else
                {
                    EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[]{new EvPPGamePlayScreen(null, m_windows_net_session), new EvPPIntermediateLoadingScreen("TutMouseConfig", m_windows_net_session)});
                }
            }
        }

        /// <summary>
        /// Carries this client's player index, which the host checks against 1..client count.
        /// </summary>
        private void ClientSendPartyGlobalReceivedMsg()
        {
            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            lMessage.Write((int)EvPartyNetworkMessage.CLIENT_RECEIVED_PARTY_GLOBALS_MSG);
            lMessage.Write(m_windows_net_session.PlayerIndex);
            m_windows_net_session.SendOrderedMessage(lMessage);
        }
            

        /// <summary>
        /// Host session setup for a_player_count client seats. It registers the join and leave
        /// handlers and routes incoming messages to HandleServerNetworkingMessage. Seat 0's name
        /// comes from the local profile on Windows types, and otherwise from the gamertag signed in
        /// as PlayerIndex.One; if no one is signed in, it stays unset.
        /// </summary>
        void CreateWindowsSession(int a_player_count)
        {
            m_windows_net_session = new EvBaseNetworkSession(ScreenManager, true, a_player_count, null);
            m_windows_net_session.SetOnServerConnected(new EvNetworkSession.EvNetworkEventGamerJoin(this.OnServerConnectedStatus));
            m_windows_net_session.SetOnServerDisconnected(new EvNetworkSession.EvNetworkEventGamerLeft(this.OnServerDisconnectedStatus));
            m_windows_net_session.HandleServerMsg = this.HandleServerNetworkingMessage;

            if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.Windows_local || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.Windows_web)
            {
                ScreenManager.PartyGlobal.m_networked_player_name[0] = ScreenManager.PartyGlobal.m_player_name;
            }
            else
            {
                if (Gamer.SignedInGamers[PlayerIndex.One] != null)
                {
                    ScreenManager.PartyGlobal.m_player_name = Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
                    ScreenManager.PartyGlobal.m_networked_player_name[0] = Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
                }
            }
        }
			
        public override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// Sets up state for the current role. There are game type times two minus one client
        /// seats, for example 3 when the integer game type is 2. With no session yet, this instance
        /// hosts: it creates the session, clears the acknowledgement flags and titles menu 0 with
        /// its name. Given a session, it is a client: it routes messages to
        /// HandleClientNetworkingMessage and restarts the slot-choosing flow.
        /// </summary>
        private void CreateNetworkSession()
        {
            int lNbClient = (int)ScreenManager.PartyGlobal.m_game_type * 2 - 1;
            
            if (m_windows_net_session == null)
            {
                this.CreateWindowsSession( lNbClient );
                m_clients_received_party_globals = new bool[lNbClient];
                for(int i = 0; i < m_clients_received_party_globals.Length; ++i )
                {
                    m_clients_received_party_globals[i] = false;
                }
                m_party_global_msg_sent = false;
                if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.Windows_local || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.Windows_web)
                {
                    // For Windows types the title is set only if the new session reports itself as
                    // host.
                    if(m_windows_net_session != null && m_windows_net_session.IsHost == true)
                    {
                        m_characters_list[0].MenuTitle = Resource.ServerName + ScreenManager.PartyGlobal.m_player_name;
                    }
                }
                else
                {
                    if (Gamer.SignedInGamers[PlayerIndex.One] != null)
                    {
                        m_characters_list[0].MenuTitle = Resource.ServerName + Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
                    }
                }
            }
            else
            {
                m_windows_net_session.HandleClientMsg = this.HandleClientNetworkingMessage;

                if( ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live )
                {
                    // Only XBOX clients watch for the session ending on this screen.
                    m_windows_net_session.SetOnClientDisconnected(new EvNetworkSession.EvNetworkSessionEnded(this.OnXBOXClientDisconnectedStatus));
                }
                m_player_selected_msg_sent = false;
                m_client_player_index = 0 ;
                m_client_asked_player_count = false;
            }
            // Both roles start with every client seat empty and unselected; later messages fill
            // these arrays in.
            m_clients_connected = new bool[lNbClient];
            for (int i = 0; i < m_clients_connected.Length; ++i)
            {
                m_clients_connected[i] = false;
            }

            m_clients_player_selected = new bool[lNbClient];
            for (int i = 0; i < m_clients_player_selected.Length; ++i)
            {
                m_clients_player_selected[i] = false;
            }   
            
            DisableOrdiOption(true);
        }

        /// <summary>
        /// Only the host, or a client that owns a seat, drives its own menus. The local seat is the
        /// session's PlayerIndex, and input is ignored if that index is outside m_characters_list.
        /// </summary>
        public override void   UpdateInput(EvGameScreenInputState an_input_state)
        {
            if (m_windows_net_session.IsHost || m_client_player_index != 0)
            {
                int id = m_windows_net_session.PlayerIndex;
                if (m_characters_list.Count > id)
                {
                    // A cancel comes from the cancel input, from a cancel click on the character
                    // menu, or from a cancel click on the ball menu once the character is ready.
                    if (an_input_state.MenuCancel || m_characters_list[id].UpdateSelectCharacterMouseInput() == EvMenuItem.EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_CANCEL ||
                        (m_characters_list[id].Ready &&  m_ball_list[id].UpdateSelectBallMouseInput() ==  EvMenuItem.EvBallMenuEntry.EvBallMenuEntryClickable.CLICKABLE_CANCEL))
                    {
                        // With nothing chosen yet, cancelling asks whether to quit; accepting runs
                        // QuitScreen, which shuts the session down.
                        if (m_characters_list[id].Selected == false)
                        {
                            EvMessageBoxScreen lConfirmQuitMessageBox = new EvMessageBoxScreen(Resource.ConfirmQuitGame);

                            lConfirmQuitMessageBox.m_accepted_event += this.ConfirmQuitAccepted;

                            ScreenManager.AddScreen(lConfirmQuitMessageBox);
                        }
                        else
                        {
                            // A ready ball is unready first, and peers are told. Otherwise a
                            // ball-menu cancel click steps back one stage per press: character
                            // ready, then clothes, then the character selection itself. Any other
                            // cancel is passed to the character menu.
                            if (m_ball_list[id].Ready == true)
                            {
                                m_ball_list[id].Ready = false;

                                if (m_windows_net_session.IsHost == false)
                                {
                                    ClientSendPlayerDeselectedMsg();
                                }
                                else
                                {
                                    // The host retracts only if it had announced a pick;
                                    // ServerSendDeselectedServerPlayer clears the flag.
                                    if (m_server_ready_waiting == true)
                                    {
                                        ServerSendDeselectedServerPlayer();
                                    }

                                }

                            }
                            else if (m_ball_list[id].UpdateSelectBallMouseInput() == EvMenuItem.EvBallMenuEntry.EvBallMenuEntryClickable.CLICKABLE_CANCEL)
                            {
                                if (m_characters_list[id].Ready == false)
                                {
                                    if (m_characters_list[id].ClothesChoosen == false)
                                    {
                                        m_characters_list[id].Selected = false;
                                    }
                                    else
                                    {
                                        m_characters_list[id].ClothesChoosen = false;
                                    }

                                }
                                else
                                {
                                    m_characters_list[id].Ready = false;
                                }
                            }
                            else
                            {
                                m_characters_list[id].UpdateInput(an_input_state);
                            }
                            if (Evolution.SoundManager != null)
                            {
                                Evolution.SoundManager.Play2DCue("menuPressB");
                            }
                        }
                    }
                    else if (m_characters_list[id].Ready == false)
                    {
                        m_characters_list[id].UpdateInput(an_input_state);
                    }
                    else
                    {
                        m_ball_list[id].UpdateInput(an_input_state);

                        // This branch runs every frame while the ball stays ready. The client send
                        // is guarded by m_player_selected_msg_sent and the host send by
                        // m_server_ready_waiting, so each goes out once per ready state.
                        if (m_ball_list[id].Ready == true)
                        {

                            if (m_windows_net_session.IsHost == false)
                            {
                                ClientSendPlayerSelectedMsg();
                            }
                            else
                            {
                                if (m_server_ready_waiting == false)
                                {
                                    ServerSendSelectedServerPlayer();
                                }

                            }
                        }
                    }
                }
            }
            else if( m_select_slot_menu != null && !m_wait_for_connection_approval)
            {
                m_select_slot_menu.UpdateInput(an_input_state);                   
            }
        }

        /// <summary>
        /// Clearing m_server_ready_waiting stops Update from sending the final settings and lets
        /// the next ready state announce again.
        /// </summary>
        private void ServerSendDeselectedServerPlayer()
        {
            m_server_ready_waiting = false;
            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            lMessage.Write((int)EvPartyNetworkMessage.SERVER_SEND_SERVER_DESELECTED);
            m_windows_net_session.SendOrderedMessage(lMessage);
        }

        /// <summary>
        /// Clearing the send guard lets the next ready state resend the pick.
        /// </summary>
        private void ClientSendPlayerDeselectedMsg()
        {
            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            lMessage.Write((int)EvPartyNetworkMessage.CLIENT_DESELECTED_PLAYER);
            lMessage.Write(m_windows_net_session.PlayerIndex);
            m_windows_net_session.SendOrderedMessage(lMessage);
            m_player_selected_msg_sent = false;
        }
        

        /// <summary>
        /// Header-only request; the host answers with game type, difficulty and seat occupancy.
        /// </summary>
        private void ClientAskGameTypeMsg()
        {
            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            lMessage.Write((int)EvPartyNetworkMessage.CLIENT_ASK_GAME_TYPE);
            m_windows_net_session.SendOrderedMessage(lMessage);
        }

        /// <summary>
        /// Sends the local seat's pick once per ready state. The fields are index, character, ball
        /// name, each clothes int, 0 or 1 for human, then difficulty, and
        /// ServerReceiveClientPlayerSelectedMsg reads them in that order. The clothes count is not
        /// sent, so both sides need SelectedClothesArray of the same length.
        /// </summary>
        private void ClientSendPlayerSelectedMsg()
        {
            if (m_windows_net_session.IsHost == false )
            {
                if(m_player_selected_msg_sent == false)
                {
                    int lId = m_windows_net_session.PlayerIndex;
                    EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
                    lMessage.Write((int)EvPartyNetworkMessage.CLIENT_PLAYER_SELECTED);
                    lMessage.Write(lId);
                    lMessage.Write((int)m_characters_list[lId].SelectedCharacterName);
                    lMessage.Write(m_ball_list[lId].SelectedBallName);
                    for (int i = 0; i < m_characters_list[lId].SelectedClothesArray.Length; ++i)
                    {
                        lMessage.Write(m_characters_list[lId].SelectedClothesArray[i]);
                    }

                    if (m_characters_list[lId].SelectedHuman == false)
                    {
                        lMessage.Write(0);
                    }
                    else
                    {
                        lMessage.Write(1);
                    }
                    lMessage.Write((int)(m_characters_list[lId].SelectedDifficulty));
                    m_windows_net_session.SendOrderedMessage(lMessage);
                    m_player_selected_msg_sent = true;

                }
            }
        }

        /// <summary>
        /// Refreshes remote seat flags from the network arrays, then draws the base screen, then
        /// either the slot popup or the remote names, and last the server state text.
        /// </summary>
        public override void Draw(GameTime a_game_time)
        {
            UpdateConnectedClientColor();
            base.Draw(a_game_time);

            if (m_select_slot_menu != null)
            {
                m_select_slot_menu.Draw(a_game_time);
            }
            else
            {
                Color lColor = Color.Violet;
                // For name index i, ConvertPlayerIndex(i - 1) looks up list position i and returns
                // its seat number and team colour. In a Double game, name 1 gets number 3, so it
                // is drawn at (560,350) in team 0 colour at the normal ratio.
                for (int i = 0; i < ScreenManager.PartyGlobal.m_networked_player_name.Length;++i )
                {
                    int lId = ConvertPlayerIndex(i - 1, out lColor);
                    Vector2 lOffset = PLAYER_NAME_POS[lId - 1];

                    if (Evolution.AspectRatio < 1.6f)
                    {
                        lOffset = PLAYER_NAME_POS_BAD_RATIO[lId - 1];
                    }

                    // Empty seats and the local player's own name are skipped, and no names are
                    // drawn while the screen is inactive.
                    if( IsActive && ScreenManager.PartyGlobal.m_networked_player_name[i] != null && m_windows_net_session.PlayerIndex != i)
                    {
                        Evolution.FontManager.DrawString(ScreenManager.PartyGlobal.m_networked_player_name[i], lOffset, lColor, EvFont.EvFontAlignment.TopLeft, 1, PLAYER_NAME_SIZE);
                    }	
                }
            }

            Evolution.FontManager.DrawString(m_server_state, SERVER_STATE_POS, Color.White, EvFont.EvFontAlignment.TopMiddle, 1, SERVER_STATE_SIZE);

        }
        
        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);

            // The host sends the final settings once its own pick is announced and every client
            // seat has a pick; ServerSendPartyGlobalsMsg keeps it to a single send.
            if ( (m_server_ready_waiting == true) && (this.AreAllClientsPlayerSelected() == true) )
            {
                this.ServerSendPartyGlobalsMsg();
            }

            // This is a seatless client that is not waiting for a slot reply.
            if (m_wait_for_connection_approval == false && m_windows_net_session.IsHost == false && this.m_client_player_index == 0)
            {
                if (m_select_slot_menu == null)
                {
                    // It asks for the game type once. If the session reaches Playing before any
                    // popup appears, the client leaves this screen.
                    if (m_client_asked_player_count == false)
                    {
                        ClientAskGameTypeMsg();
                        m_client_asked_player_count = true;
                    }
                    else
                    {
                        if (m_windows_net_session.GetSessionState() == NetworkSessionState.Playing)
                        {
                            this.QuitScreen();
                        }
                    }
                }
                else
                {
                    // While the popup exists, it is updated here rather than by the screen
                    // manager.
                    m_select_slot_menu.Update(a_game_time, false, false);
                }
            }
        }

        /// <summary>
        /// Runs every Draw and overwrites remote seats' menu flags from m_clients_connected and
        /// m_clients_player_selected, so those arrays are what the screen shows. The host maps
        /// array entry i to list position i + 1. A client sets seat 0 from m_server_is_ready and
        /// also updates the other client seats.
        /// </summary>
        private void UpdateConnectedClientColor()
        {
            if (m_windows_net_session.IsHost)
            {
                for (int i = 0; i < this.m_clients_connected.Length; ++i)
                {
                    if (this.m_clients_connected[i] == false)
                    {
                        // An empty seat is reset to fully unchosen.
                        this.m_characters_list[i + 1].IsClientConnected = false;
                        m_characters_list[i + 1].IsClientSelected = false;
                        m_characters_list[i + 1].Selected = false;
                        m_characters_list[i + 1].ClothesChoosen = false;
                        m_characters_list[i + 1].Ready = false;
                        m_ball_list[i + 1].Ready = false;
                    }
                    else
                    {
                        this.m_characters_list[i + 1].IsClientConnected = true;

                        // A connected remote seat is shown either fully chosen or fully unchosen;
                        // intermediate stages are not mirrored.
                        if (this.m_clients_player_selected[i] == true)
                        {		
                            m_characters_list[i + 1].IsClientSelected = true;
                            m_characters_list[i + 1].Selected = true;
                            m_characters_list[i + 1].ClothesChoosen = true;
                            m_characters_list[i + 1].Ready = true;
                            m_ball_list[i + 1].Ready = true;
                        }
                        else
                        {		
                            m_characters_list[i + 1].IsClientSelected = false;
                            m_characters_list[i + 1].IsClientSelected = false;
                            m_characters_list[i + 1].Selected = false;
                            m_characters_list[i + 1].ClothesChoosen = false;
                            m_characters_list[i + 1].Ready = false;
                            m_ball_list[i + 1].Ready = false;
                        }
                    }
                }
            }
            else
            {
                // On a client the host's seat 0 is shown as connected.
                this.m_characters_list[0].IsClientConnected = true;

                if (this.m_server_is_ready == true)
                {
                    m_characters_list[0].IsClientSelected = true;
                    m_characters_list[0].Selected = true;
                    m_characters_list[0].ClothesChoosen = true;
                    m_characters_list[0].Ready = true;
                    m_ball_list[0].Ready = true;
                }
                else
                {		
                    m_characters_list[0].IsClientSelected = false;
                    m_characters_list[0].Selected = false;
                    m_characters_list[0].ClothesChoosen = false;
                    m_characters_list[0].Ready = false;
                    m_ball_list[0].Ready = false;
                }

                for (int i = 0; i < this.m_clients_player_selected.Length; ++i)
                {
                    // The client skips its own seat, where i + 1 equals its player index, so its
                    // local menu progress is not overwritten.
                    if (i + 1 != m_windows_net_session.PlayerIndex)
                    {
                        if (this.m_clients_connected[i] == false)
                        {
                            this.m_characters_list[i + 1].IsClientConnected = false;
                            m_characters_list[i + 1].IsClientSelected = false;
                            m_characters_list[i + 1].Selected = false;
                            m_characters_list[i + 1].ClothesChoosen = false;
                            m_characters_list[i + 1].Ready = false;
                            m_ball_list[i + 1].Ready = false;
                        }
                        else
                        {
                            this.m_characters_list[i + 1].IsClientConnected = true;

                            if (this.m_clients_player_selected[i] == true)
                            {		
                                m_characters_list[i + 1].IsClientSelected = true;
                                m_characters_list[i + 1].Selected = true;
                                m_characters_list[i + 1].ClothesChoosen = true;
                                m_characters_list[i + 1].Ready = true;
                                m_ball_list[i + 1].Ready = true;
                            }
                            else
                            {		
                                m_characters_list[i + 1].IsClientSelected = false;
                                m_characters_list[i + 1].IsClientSelected = false;
                                m_characters_list[i + 1].Selected = false;
                                m_characters_list[i + 1].ClothesChoosen = false;
                                m_characters_list[i + 1].Ready = false;
                                m_ball_list[i + 1].Ready = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Host-only wrapper that sends PARTY_GLOBALS_MSG once; Update calls it every frame while
        /// the ready condition holds.
        /// </summary>
        private void ServerSendPartyGlobalsMsg()
        {
            if (m_windows_net_session.IsHost == true && m_party_global_msg_sent == false)
            {
                this.SendPartyGlobalMsg();
                m_party_global_msg_sent = true;
            }
        }

        /// <summary>
        /// Writes game type, mode, length and level, then for each of game type times two seats the
        /// character, ball name, clothes ints, 0 or 1 for human, and difficulty. This matches
        /// ClientReceivedPartyGlobalMsg field for field. FillInCharactersAndBallsArray runs first,
        /// and every selected_character_array entry read here must be non-null.
        /// </summary>
        public void SendPartyGlobalMsg()
        {
            FillInCharactersAndBallsArray();

            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            lMessage.Write((int)EvPartyNetworkMessage.PARTY_GLOBALS_MSG);
            lMessage.Write((int)ScreenManager.PartyGlobal.m_game_type);
            lMessage.Write((int)ScreenManager.PartyGlobal.m_game_mode);
            lMessage.Write((int)ScreenManager.PartyGlobal.m_game_length);
            lMessage.Write(ScreenManager.PartyGlobal.m_choosen_level);
            for (int i = 0; i < (int)(ScreenManager.PartyGlobal.m_game_type) * 2; ++i)
            {
                lMessage.Write((int)ScreenManager.PartyGlobal.selected_character_array[i].m_character_name);
                lMessage.Write(ScreenManager.PartyGlobal.selected_character_array[i].m_ball_name);
                for(int j = 0; j < ScreenManager.PartyGlobal.selected_character_array[i].m_clothes_array.Length; ++j)
                {
                    lMessage.Write(ScreenManager.PartyGlobal.selected_character_array[i].m_clothes_array[j]);
                }

                if (ScreenManager.PartyGlobal.selected_character_array[i].m_is_human == false)
                {
                    lMessage.Write(0);
                }
                else
                {
                    lMessage.Write(1);
                }
                lMessage.Write((int)(ScreenManager.PartyGlobal.selected_character_array[i].m_is_normal_difficulty));
            }
            m_windows_net_session.SendOrderedMessage(lMessage);
        }


        /// <summary>
        /// The leading int selects a handler, and that handler reads the rest of the message.
        /// Unknown types are ignored.
        /// </summary>
        public void HandleServerNetworkingMessage(EvNetMessage msg)
        {
            EvPartyNetworkMessage lType = (EvPartyNetworkMessage)msg.ReadInt();
            switch (lType)
            {
                case EvPartyNetworkMessage.CLIENT_RECEIVED_PARTY_GLOBALS_MSG:
                    this.ServerReceiveClientReceivedPartyGlobalMsg(msg);
                    break;

                case EvPartyNetworkMessage.CLIENT_PLAYER_SELECTED:
                    this.ServerReceiveClientPlayerSelectedMsg(msg);
                    break;

                case EvPartyNetworkMessage.CLIENT_DESELECTED_PLAYER:
                    this.ServerReceiveClientDeselectedMsg(msg);
                    break;

                case EvPartyNetworkMessage.CLIENT_ASK_GAME_TYPE:
                    this.ServerReceiveClientAskPlayerCount();
                    break;

                case EvPartyNetworkMessage.CLIENT_CONNECT_TO_SLOT:
                    this.ServerReceiveClientConnectToSlotMsg(msg);
                    break;

                case EvPartyNetworkMessage.SERVER_SEND_GAME_TYPE:
                    // not supposed to happen as server is already set !
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// An invalid index is dropped with no reply. Otherwise the seat's flag is cleared and the
        /// deselection is broadcast, so clients clear their copy too.
        /// </summary>
        private void ServerReceiveClientDeselectedMsg(EvNetMessage a_msg)
        {
            int lIndex = a_msg.ReadInt();
            if (!IsClientPlayerIndex(lIndex))
            {
                return;
            }
            m_clients_player_selected[lIndex - 1] = false;
            EvNetMessage lMessage;

            lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            lMessage.Write((int)EvPartyNetworkMessage.SERVER_SEND_CLIENT_DESELECTED_PLAYER);
            lMessage.Write(lIndex);
            m_windows_net_session.SendOrderedMessage(lMessage);
        }

        /// <summary>
        /// Handles a slot request from a seatless client; a slot outside the client range is
        /// ignored. A free slot is granted: the requester's name is stored at player index slot +
        /// 1, and the reply carries the slot and the host's name. A taken slot gets a decline
        /// listing the current occupancy. Either way, ServerReceiveClientAskPlayerCount then
        /// broadcasts occupancy and replays current picks.
        /// </summary>
        private void ServerReceiveClientConnectToSlotMsg(EvNetMessage a_msg)
        {
            EvNetMessage lMessage;
            int lIndex = a_msg.ReadInt();
            if (lIndex < 0 || lIndex >= m_clients_connected.Length)
            {
                return;
            }
            if (m_clients_connected[lIndex] == false)
            {
                EvNetConnection lConnection = null;
                // On XBOX types the sender becomes both the connection recorded by
                // AssignedPlayerIndex and the reply target.
                if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live)
                {
                    lConnection = new EvNetConnection(a_msg.XBoxSender);
                }
                m_clients_connected[lIndex] = true;
                m_windows_net_session.AssignedPlayerIndex(lIndex, lConnection);
                ScreenManager.PartyGlobal.m_networked_player_name[lIndex + 1] = a_msg.ReadString();
                lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
                lMessage.Write((int)EvPartyNetworkMessage.SERVER_ACCEPT_CLIENT_CONNECT_TO_SLOT);
                lMessage.Write(lIndex);
                lMessage.Write(ScreenManager.PartyGlobal.m_player_name);
                m_windows_net_session.SendOrderedMessage(lMessage, lConnection);
            }
            else
            {
                lMessage  = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);

                lMessage.Write((int)EvPartyNetworkMessage.SERVER_DECLINE_CLIENT_CONNECT_TO_SLOT);
                // The layout matches CreateSlotMenu's reader: per slot a bool, followed by a
                // string only when it is true.
                for (int i = 0; i < m_clients_connected.Length; ++i)
                {
                    lMessage.Write(m_clients_connected[i]);
                    if (m_clients_connected[i] == true)
                    {
                        lMessage.Write(ScreenManager.PartyGlobal.m_player_name);
                    }
                }

                EvNetConnection lConnection = null;

                if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live)
                {
                    lConnection = new EvNetConnection(a_msg.XBoxSender);
                }

                m_windows_net_session.SendOrderedMessage(lMessage, lConnection);
            }
            ServerReceiveClientAskPlayerCount();
        }


        /// <summary>
        /// Broadcast form of ServerSendGameType: game type, difficulty, then per client slot a
        /// connected bool and, when true, the name at player index slot + 1. It then resends every
        /// locked client pick and, if announced, the host's own pick, so a newly seated peer sees
        /// the current choices.
        /// </summary>
        private void ServerReceiveClientAskPlayerCount()
        {
            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            int lcount  = (int)(ScreenManager.PartyGlobal.m_game_type);
            lMessage.Write((int)EvPartyNetworkMessage.SERVER_SEND_GAME_TYPE);
            lMessage.Write(lcount);
            lMessage.Write((int)ScreenManager.PartyGlobal.m_difficulty_level);
            for (int i = 0; i < m_clients_connected.Length; ++i)
            {
                lMessage.Write(m_clients_connected[i]);
                if (m_clients_connected[i] == true)
                {
                    lMessage.Write(ScreenManager.PartyGlobal.m_networked_player_name[i + 1]);
                }
            }
            m_windows_net_session.SendOrderedMessage(lMessage);

            for (int i = 0; i < m_clients_player_selected.Length; ++i)
            {
                if (m_clients_player_selected[i] == true)
                {
                    this.ServerSendClientSelectedPlayer(i + 1, null);
                }
            }
            if (m_server_ready_waiting == true)
            {
                this.ServerSendSelectedServerPlayer();
            }
        }

        //send right number of client ( which are connected)
        private void ServerSendGameType(EvNetConnection a_connection)
        {
            // Same payload as ServerReceiveClientAskPlayerCount, but sent only to a_connection and
            // with no pick replay.
            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            int lcount  = (int)(ScreenManager.PartyGlobal.m_game_type);
            lMessage.Write((int)EvPartyNetworkMessage.SERVER_SEND_GAME_TYPE);
            lMessage.Write(lcount);
            lMessage.Write((int)ScreenManager.PartyGlobal.m_difficulty_level);
            for (int i = 0; i < m_clients_connected.Length; ++i)
            {
                lMessage.Write(m_clients_connected[i]);
                if (m_clients_connected[i] == true)
                {
                    lMessage.Write(ScreenManager.PartyGlobal.m_networked_player_name[i + 1]);
                }
            }
            m_windows_net_session.SendOrderedMessage(lMessage,a_connection);
        }

        /// <summary>
        /// Stores a client's pick on its seat's menus, reading fields in the order
        /// ClientSendPlayerSelectedMsg writes them. The clothes ints are applied through
        /// InitializeClothes on the currently selected character entry. Marking the seat selected
        /// lets Update's final-ready check pass once every seat is in.
        /// </summary>
        private void ServerReceiveClientPlayerSelectedMsg(EvNetMessage msg)
        {
            int lIndex = msg.ReadInt();
            if (!IsClientPlayerIndex(lIndex))
            {
                return;
            }
            m_characters_list[lIndex].SelectedCharacterName = (EvSkinnedModelHelper.EvSkinnedModelName)msg.ReadInt();
            m_ball_list[lIndex].SelectedBallName = msg.ReadString();
            int[] lTempArray = new int[this.m_characters_list[lIndex].SelectedClothesArray.Length];
            for (int i = 0; i < this.m_characters_list[lIndex].SelectedClothesArray.Length; ++i)
            {
                lTempArray[i] = msg.ReadInt();

            }
            EvMenuItem.EvCharacterMenuEntry lCharMenuItem = (this.m_characters_list[lIndex].MenuEntries[this.m_characters_list[lIndex].SelectedEntryIndex] as EvMenuItem.EvCharacterMenuEntry);
            lCharMenuItem.InitializeClothes(lTempArray);
            int lValue = msg.ReadInt();

            if (lValue == 0)
            {
                m_characters_list[lIndex].SelectedHuman = false;
            }
            else
            {
                m_characters_list[lIndex].SelectedHuman = true;
            }

            m_characters_list[lIndex].SelectedDifficulty = (EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel)msg.ReadInt();
            m_clients_player_selected[lIndex - 1] = true;
           

            // On XBOX types the pick is relayed to every peer except its sender. The host also
            // re-announces its own pick when it has one.
            if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live)
            {
                ServerSendClientSelectedPlayer(lIndex, new EvNetConnection(msg.XBoxSender));
            }

            if (m_server_ready_waiting == true)
            {
                this.ServerSendSelectedServerPlayer();
            }
        }

        /// <summary>
        /// Relays the pick stored on a seat's menus plus that seat's name, in the order
        /// ClientReceivedPlayerSelected reads them. a_connection is passed to
        /// SendOrderedMessageExceptTo; the replay loop passes null.
        /// </summary>
        private void ServerSendClientSelectedPlayer(int player_index, EvNetConnection a_connection )
        {
            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            lMessage.Write((int)EvPartyNetworkMessage.SERVER_SEND_CLIENT_SELECTED_PLAYER);
            lMessage.Write(player_index);
            lMessage.Write((int)m_characters_list[player_index].SelectedCharacterName);
            lMessage.Write(m_ball_list[player_index].SelectedBallName);
            for (int i = 0; i < m_characters_list[player_index].SelectedClothesArray.Length; ++i)
            {
                lMessage.Write(m_characters_list[player_index].SelectedClothesArray[i]);
            }

            if (m_characters_list[player_index].SelectedHuman == false)
            {
                lMessage.Write(0);
            }
            else
            {
                lMessage.Write(1);
            }

            lMessage.Write((int)(m_characters_list[player_index].SelectedDifficulty));
            lMessage.Write(ScreenManager.PartyGlobal.m_networked_player_name[player_index]);
            m_windows_net_session.SendOrderedMessageExceptTo(lMessage, a_connection);
        }

        /// <summary>
        /// Marks the host ready and announces the seat 0 pick, with fields in the order
        /// ClientReceivedServerSelected reads them.
        /// </summary>
        private void ServerSendSelectedServerPlayer()
        {
            m_server_ready_waiting = true;
            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            lMessage.Write((int)EvPartyNetworkMessage.SERVER_SEND_SERVER_SELECTED_PLAYER);
            lMessage.Write((int)m_characters_list[0].SelectedCharacterName);
            lMessage.Write(m_ball_list[0].SelectedBallName);
            for (int i = 0; i < m_characters_list[0].SelectedClothesArray.Length; ++i)
            {
                lMessage.Write(m_characters_list[0].SelectedClothesArray[i]);
            }

            if (m_characters_list[0].SelectedHuman == false)
            {
                lMessage.Write(0);
            }
            else
            {
                lMessage.Write(1);
            }

            lMessage.Write((int)(m_characters_list[0].SelectedDifficulty));
            m_windows_net_session.SendOrderedMessage(lMessage);
        }

        /// <summary>
        /// Records a client's acknowledgement of PARTY_GLOBALS_MSG, ignoring indices outside
        /// 1..client count. When every acknowledgement has arrived, XBOX types unregister the join
        /// and leave handlers. The host then loads the match with the same tutorial choice the
        /// clients make.
        /// </summary>
        private void ServerReceiveClientReceivedPartyGlobalMsg(EvNetMessage msg)
        {
            int lWhichClient = msg.ReadInt();
            if (lWhichClient < 1 || lWhichClient > m_clients_received_party_globals.Length)
            {
                return;
            }
            m_clients_received_party_globals[lWhichClient - 1] = true;
            if( HaveAllClientsReceivedPartyGlobalMsg() == true)
            {
                if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link)
                {
                    m_windows_net_session.RemoveOnServerConnected(new EvNetworkSession.EvNetworkEventGamerJoin(this.OnServerConnectedStatus));
                    m_windows_net_session.RemoveOnServerDisconnected(new EvNetworkSession.EvNetworkEventGamerLeft(this.OnServerDisconnectedStatus));
                }

                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected == true)
                {
                    if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1036
                        || System.Globalization.CultureInfo.CurrentCulture.LCID == 5132
                         || System.Globalization.CultureInfo.CurrentCulture.LCID == 6156
                        || System.Globalization.CultureInfo.CurrentCulture.LCID == 4108
                         || System.Globalization.CultureInfo.CurrentCulture.LCID == 2060
                        || System.Globalization.CultureInfo.CurrentCulture.LCID == 3084)
                    {
                        EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] { new EvPPGamePlayScreen(null, m_windows_net_session), new EvPPIntermediateLoadingScreen("TutPadConfig_FR", m_windows_net_session) });
                    }
                    else
                    {
                        EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] { new EvPPGamePlayScreen(null, m_windows_net_session), new EvPPIntermediateLoadingScreen("TutPadConfig", m_windows_net_session) });
                    }
                }
                else
                {
                    if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1036
                        || System.Globalization.CultureInfo.CurrentCulture.LCID == 5132
                         || System.Globalization.CultureInfo.CurrentCulture.LCID == 6156
                        || System.Globalization.CultureInfo.CurrentCulture.LCID == 4108
                         || System.Globalization.CultureInfo.CurrentCulture.LCID == 2060
                        || System.Globalization.CultureInfo.CurrentCulture.LCID == 3084)
                    {
                        EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] { new EvPPGamePlayScreen(null, m_windows_net_session), new EvPPIntermediateLoadingScreen("TutMouseConfig_FR", m_windows_net_session) });
                    }
                    else
                    {
                        EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] { new EvPPGamePlayScreen(null, m_windows_net_session), new EvPPIntermediateLoadingScreen("TutMouseConfig", m_windows_net_session) });
                    }
                }
            }
        }
        /// <summary>
        /// With zero client seats it returns true at once.
        /// </summary>
        private bool HaveAllClientsReceivedPartyGlobalMsg()
        {
            for(int i = 0; i < m_clients_received_party_globals.Length; ++i )
            {
                if(m_clients_received_party_globals[i] == false)
                {
                    return false;
                }
            }
            return true;
        }
		
        /// <summary>
        /// Mirrors HandleServerNetworkingMessage: the leading int picks the handler, and unknown
        /// types are ignored.
        /// </summary>
        public void HandleClientNetworkingMessage(EvNetMessage msg)
        {
            EvPartyNetworkMessage lType = (EvPartyNetworkMessage)msg.ReadInt();
            switch (lType)
            {
                case EvPartyNetworkMessage.PARTY_GLOBALS_MSG:
                    this.ClientReceivedPartyGlobalMsg(msg);
                    break;

                case EvPartyNetworkMessage.SERVER_SEND_GAME_TYPE:
                    this.ClientReceivedGameType(msg);
                    break;

                case EvPartyNetworkMessage.SERVER_ACCEPT_CLIENT_CONNECT_TO_SLOT:
                    this.ClientReceivedSlotAcceptedMsg(msg);
                    break;

                case EvPartyNetworkMessage.SERVER_DECLINE_CLIENT_CONNECT_TO_SLOT:
                    this.ClientReceivedSlotDeclinedMsg(msg);
                    break;

                case EvPartyNetworkMessage.SERVER_SEND_CLIENT_SELECTED_PLAYER:
                    this.ClientReceivedPlayerSelected(msg);
                    break;

                case EvPartyNetworkMessage.SERVER_SEND_SERVER_SELECTED_PLAYER:
                    this.ClientReceivedServerSelected(msg);
                    break;

                case EvPartyNetworkMessage.SERVER_SEND_CLIENT_DISCONNECTED:
                    this.ClientReceivedPlayerDisconnected(msg);
                    break;

                case EvPartyNetworkMessage.SERVER_SEND_SERVER_DESELECTED:
                    this.ClientReceivedServerDeselected();
                    break;

                case EvPartyNetworkMessage.SERVER_SEND_CLIENT_DESELECTED_PLAYER:
                    this.ClientReceivedPlayerDeselected(msg);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Clears the mirrored pick of a seat the host reported as deselected; invalid indices are
        /// ignored.
        /// </summary>
        private void ClientReceivedPlayerDeselected(EvNetMessage a_msg)
        {
            int lPlayerIndex = a_msg.ReadInt();
            if (!IsClientPlayerIndex(lPlayerIndex))
            {
                return;
            }
            m_clients_player_selected[lPlayerIndex - 1 ] = false;
        }

        /// <summary>
        /// Draw then shows seat 0 as unchosen.
        /// </summary>
        private void ClientReceivedServerDeselected()
        {
            m_server_is_ready = false;
        }

        /// <summary>
        /// Clears a departed seat's name and flags. The extra bound check keeps the name array
        /// access in range. An open popup is rebuilt from m_clients_connected with no message, so
        /// the freed slot becomes selectable.
        /// </summary>
        private void ClientReceivedPlayerDisconnected(EvNetMessage msg)
        {
            int lPlayerIndex = msg.ReadInt();
            if (!IsClientPlayerIndex(lPlayerIndex) || lPlayerIndex >= ScreenManager.PartyGlobal.m_networked_player_name.Length)
            {
                return;
            }
            ScreenManager.PartyGlobal.m_networked_player_name[lPlayerIndex] = null;
            m_clients_player_selected[lPlayerIndex - 1] = false;
            m_clients_connected[lPlayerIndex - 1] = false;

            if (m_select_slot_menu != null)
            {
                this.CreateSlotMenu(null);
            }
        }

        /// <summary>
        /// Applies the host's pick to seat 0 in the order ServerSendSelectedServerPlayer writes it,
        /// then marks the host ready for Draw.
        /// </summary>
        private void ClientReceivedServerSelected(EvNetMessage msg)
        {
            m_characters_list[0].SelectedCharacterName = (EvSkinnedModelHelper.EvSkinnedModelName)msg.ReadInt();
            m_ball_list[0].SelectedBallName = msg.ReadString();
            int[] lTempArray = new int[this.m_characters_list[0].SelectedClothesArray.Length];
            for (int i = 0; i < this.m_characters_list[0].SelectedClothesArray.Length; ++i)
            {
                lTempArray[i] = msg.ReadInt();

            }
            EvMenuItem.EvCharacterMenuEntry lCharMenuItem = (this.m_characters_list[0].MenuEntries[this.m_characters_list[0].SelectedEntryIndex] as EvMenuItem.EvCharacterMenuEntry);
            lCharMenuItem.InitializeClothes(lTempArray);
            int lValue = msg.ReadInt();

            if (lValue == 0)
            {
                m_characters_list[0].SelectedHuman = false;
            }
            else
            {
                m_characters_list[0].SelectedHuman = true;
            }

            m_characters_list[0].SelectedDifficulty = (EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel)msg.ReadInt();
            m_server_is_ready = true;
        }


        /// <summary>
        /// Applies another client's relayed pick and name to its seat and marks that seat connected
        /// and selected.
        /// </summary>
        private void ClientReceivedPlayerSelected(EvNetMessage msg)
        {
            int lFromServerIndex = msg.ReadInt();
            if (!IsClientPlayerIndex(lFromServerIndex) || lFromServerIndex >= ScreenManager.PartyGlobal.m_networked_player_name.Length)
            {
                return;
            }
            // For this client's own seat the body is skipped and the rest of the message is left
            // unread, so local choices stay as they are.
            if(lFromServerIndex != m_windows_net_session.PlayerIndex)
            {
            m_characters_list[lFromServerIndex].SelectedCharacterName = (EvSkinnedModelHelper.EvSkinnedModelName)msg.ReadInt();
            m_ball_list[lFromServerIndex].SelectedBallName = msg.ReadString();
            int[] lTempArray = new int[this.m_characters_list[lFromServerIndex].SelectedClothesArray.Length];
            for (int i = 0; i < this.m_characters_list[lFromServerIndex].SelectedClothesArray.Length; ++i)
            {
                lTempArray[i] = msg.ReadInt();
            }
            EvMenuItem.EvCharacterMenuEntry lCharMenuItem = (this.m_characters_list[lFromServerIndex].MenuEntries[this.m_characters_list[lFromServerIndex].SelectedEntryIndex] as EvMenuItem.EvCharacterMenuEntry);
            lCharMenuItem.InitializeClothes(lTempArray);
            int lValue = msg.ReadInt();

            if (lValue == 0)
            {
                m_characters_list[lFromServerIndex].SelectedHuman = false;
            }
            else
            {
                m_characters_list[lFromServerIndex].SelectedHuman = true;
            }

            m_characters_list[lFromServerIndex].SelectedDifficulty = (EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel)msg.ReadInt();
            ScreenManager.PartyGlobal.m_networked_player_name[lFromServerIndex] = msg.ReadString() ;
            m_clients_player_selected[lFromServerIndex - 1] = true;
            m_clients_connected[lFromServerIndex - 1] = true;
            }
        }

        /// <summary>
        /// Only a client still waiting for approval rebuilds the popup from the occupancy list. The
        /// wait ends either way, which re-enables popup input.
        /// </summary>
        private void ClientReceivedSlotDeclinedMsg(EvNetMessage msg)
        {
            if (m_wait_for_connection_approval == true)
            {
                CreateSlotMenu(msg);

            }
            m_wait_for_connection_approval = false;
        }

        /// <summary>
        /// Rebuilds the slot popup with one entry per free client slot, labelled with the seat
        /// number from ConvertPlayerIndex and coloured by team. In a Triple game, slot 0 is
        /// labelled 3 in team 0 colour and slot 2 is labelled 2 in team 1 colour. The slot count
        /// comes from m_game_type, so it must be set first.
        /// </summary>
        private void CreateSlotMenu(EvNetMessage msg)
        {
            int lPlayerCount = ((int)ScreenManager.PartyGlobal.m_game_type) * 2 - 1;
            m_select_slot_menu = null;
            m_select_slot_menu = new EvPPSelectPlayerSlotMenuScreen(ResourcePetanque.SelectPlayerSlot, this.ScreenManager, m_windows_net_session, this);
            m_select_slot_menu.LoadContent();
            m_select_slot_menu.ScreenState = EvScreenState.Active;
            m_select_slot_menu.IsPopup = true;
            m_select_slot_menu.ScreenState = EvScreenState.Active;
            Color lColor = Color.White;
            for (int i = 0; i < lPlayerCount; ++i)
            {
                if (msg != null)
                {
                    // With a message, each connected flag is read from it; with null, the current
                    // m_clients_connected values are used as they stand.
                    m_clients_connected[i] = msg.ReadBoolean();
                }

                if (m_clients_connected[i] == false)
                {
                    int lId = ConvertPlayerIndex(i, out lColor);
                    string lValue = string.Format(ResourcePetanque.PlayerTakeADecision, lId.ToString());
                    // The entry value i is the zero-based slot that OnSlotSelected sends back to
                    // the host.
                    EvNumberedMenuEntry lMenuEntry = new EvNumberedMenuEntry(lValue, i, lColor);
                    lMenuEntry.m_on_selected_event += new EventHandler<EventArgs>(OnSlotSelected);
                    m_select_slot_menu.AddEntry(lMenuEntry);
                }
                else if ( msg != null )
                {
                    msg.ReadString();   // position should be the same on client and on server
                }
            }
        }

        private void ClientReceivedSlotAcceptedMsg(EvNetMessage msg)
        {
            // The accepted zero-based slot plus one is this client's player index, stored locally
            // and on the session. Clearing the popup and the wait flag moves UpdateInput to normal
            // character selection.
            m_client_player_index = msg.ReadInt() + 1;
            m_windows_net_session.PlayerIndex = m_client_player_index;
            m_select_slot_menu = null;
            m_wait_for_connection_approval = false;
            // The host's name fills index 0 and seat 0's title, and the local name fills this
            // client's own index.
            ScreenManager.PartyGlobal.m_networked_player_name[0] = msg.ReadString();
            ScreenManager.PartyGlobal.m_networked_player_name[m_windows_net_session.PlayerIndex] = ScreenManager.PartyGlobal.m_player_name;
            m_characters_list[0].MenuTitle = Resource.ServerName + ScreenManager.PartyGlobal.m_networked_player_name[0];
        }

        /// <summary>
        /// Answers the game-type request; the same message is also broadcast after every slot
        /// request, and the difficulty is always applied. A seatless client adopts the game type
        /// and builds the popup from the occupancy that follows. A seated client only refreshes
        /// occupancy and names, still reading the game-type int to move past it.
        /// </summary>
        private void ClientReceivedGameType(EvNetMessage msg)
        {
            EvPartyGlobal.EvPartyGameType lGameType = (EvPartyGlobal.EvPartyGameType)msg.ReadInt();
            EvPartyGlobal.EvPartyDifficultyLevel lDifficultyLevel = (EvPartyGlobal.EvPartyDifficultyLevel)msg.ReadInt();
            ScreenManager.PartyGlobal.m_difficulty_level = lDifficultyLevel;
            if (m_client_player_index == 0)
            {
                ScreenManager.PartyGlobal.m_game_type = lGameType;
                 this.CreateSlotMenu(msg);
            }
            else
            {
                // A seated client takes the slot count from its stored game type.
                int lCount = (int)(ScreenManager.PartyGlobal.m_game_type) * 2 - 1;
                for (int i = 0; i < lCount; ++i)
                {
                    m_clients_connected[i] = msg.ReadBoolean();
                    if (m_clients_connected[i] == true)
                    {
                        ScreenManager.PartyGlobal.m_networked_player_name[i + 1] = msg.ReadString();
                    }
                }
            }
        }

        /// <summary>
        /// Turns a list position minus one into a seat number 1..6 and a team colour. The first
        /// half of the positions gets TEAM_0_COLOR and odd numbers, the second half TEAM_1_COLOR
        /// and even numbers. In a Double game, positions 0..3 give 1, 3, 2, 4. A position beyond
        /// the game's seats, or an unmatched game type, throws.
        /// </summary>
        private int ConvertPlayerIndex(int a_player_index, out Color a_color)
        {
            int lValue;
            switch(ScreenManager.PartyGlobal.m_game_type)
            {
                case EvPartyGlobal.EvPartyGameType.Single:
                    lValue = a_player_index + 1;
                    switch (lValue)
                    {
                        case 0:
                            a_color = EvPartyHud.TEAM_0_COLOR;
                            return 1;

                        case 1:
                            a_color = EvPartyHud.TEAM_1_COLOR;
                            return 2;

                        default:
                            break;

                    }
                break;

                case EvPartyGlobal.EvPartyGameType.Double:
                      lValue = a_player_index +1 ;
                      switch (lValue)
                      {
                          case 0:
                              a_color = EvPartyHud.TEAM_0_COLOR;
                              
                              return 1;

                          case 1:
                              a_color = EvPartyHud.TEAM_0_COLOR;
                              return 3;

                          case 2:
                              a_color = EvPartyHud.TEAM_1_COLOR;
                              return 2;

                          case 3:
                              a_color = EvPartyHud.TEAM_1_COLOR;
                              return 4;

                          default:
                              break;
                      }
                      
                    break;

                case EvPartyGlobal.EvPartyGameType.Triple:
                        lValue = a_player_index+1;
                        switch (lValue)
                        {
                            case 0:
                                a_color = EvPartyHud.TEAM_0_COLOR;
                                return 1;

                            case 1:
                                a_color = EvPartyHud.TEAM_0_COLOR;
                                return 3;

                             case 2:
                                a_color = EvPartyHud.TEAM_0_COLOR;
                                return 5;

                        case 3:
                                a_color = EvPartyHud.TEAM_1_COLOR;
                                return 2;

                        case 4:
                                a_color = EvPartyHud.TEAM_1_COLOR;
                                return 4;
                        case 5:
                                a_color = EvPartyHud.TEAM_1_COLOR;
                                return 6;
                            
                            default:
                                    break;
                        }
                        break;
            }
            throw new Exception("bad index");
        }

        /// <summary>
        /// The entry's Value is the zero-based slot. After sending, the wait flag freezes popup
        /// input until the host replies.
        /// </summary>
        void OnSlotSelected(object a_sender, EventArgs an_arg)
        {
            EvNumberedMenuEntry lMenuEntry = a_sender as EvNumberedMenuEntry;

            if (lMenuEntry != null)
            {
                int lValue = lMenuEntry.Value;
                ClientSendConnectToSlotMsg(lValue);
                m_wait_for_connection_approval = true;
            }
        }

        /// <summary>
        /// On XBOX types the local name is first refreshed from the PlayerIndex.One gamertag, so
        /// the host stores that gamertag. The message carries the slot, then the name.
        /// </summary>
        private void ClientSendConnectToSlotMsg(int value)
        {
            if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live)
            {
                if (Gamer.SignedInGamers[PlayerIndex.One] != null)
                {
                    ScreenManager.PartyGlobal.m_player_name = Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
                }
            }

            EvNetMessage lMessage = new EvNetMessage(ScreenManager.PartyGlobal.m_network_type);
            lMessage.Write((int)EvPartyNetworkMessage.CLIENT_CONNECT_TO_SLOT);
            lMessage.Write(value);
            lMessage.Write(ScreenManager.PartyGlobal.m_player_name);
            m_windows_net_session.SendOrderedMessage(lMessage);
        }

        /// <summary>
        /// The session is shut down with a message chosen by role before the base screen quits.
        /// </summary>
        public override void QuitScreen()
        {
            if(m_windows_net_session.IsHost)
            {
                m_windows_net_session.ShutDown(Resource.ErrorHostEndedSession);
            }
            else
            {
                m_windows_net_session.ShutDown(Resource.ErrorClientEndedSession);
            }
            base.QuitScreen();
        }

        /// <summary>
        /// CreateNetworkSession writes to m_characters_list[0] and m_networked_player_name[0], so
        /// both must exist when it runs after base.Initialize.
        /// </summary>
        public override void  Initialize()
        {
            base.Initialize();
            this.CreateNetworkSession();
        }


        /// <summary>
        /// Accepted handler of the quit confirmation box opened from UpdateInput.
        /// </summary>
        protected void ConfirmQuitAccepted(object a_sender, EventArgs an_arg)
        {
            this.QuitScreen();
        }
    }
}
