using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Evolution.EvGameState;
using Evolution.EvNetwork;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Evolution.EvHelpers;

namespace Evolution.EvGame.EvParty
{
    class EvPartyNetwork : EvParty
    {
        // Messages between Clients and Server
        private enum EvPartyNetworkMessage
        {
            CHANGE_STATE_MSG, // Used to go to a new EvParty State (lottery, throw, end of mene, end of game)
            STOP_LOTTERY_MSG,
            LOTTERY_RESULT_MSG,
            TARGET_POSITION_MSG,
            BALLS_PROPERTIES_MSG,
            CLIENT_READY_MSG, // Check if all clients are ready (-> go to next State)
            SEND_LOTERY_SEED,
            SERVER_LOADED_MSG,
            CLIENT_LOADED_MSG, // Check if all clients are fully loaded
            ALL_CLIENT_LOADED_MSG,
            CLIENT_RECEIVED_TARGET_POS_MSG,
            SELECT_NEXT_MAGIC_BALL_MSG,
            CHANGE_CURRENT_PLAYER_MSG,
            CURRENT_PLAYER_CHANGED_MSG,
            CLIENT_IN_DISPLAY_SCORE_STATE_MSG,
            CLIENT_IN_END_OF_MENE_STATE_MSG,
            NEW_MENE_MSG,
            CLIENTS_RECEIVED_NEW_MENE_MSG,
            UPDATE_SET_SCORE_MSG,
            CLIENTS_RECEIVED_SET_SCORE_MSG,
            CLIENTS_AIM_STATE_READY_MSG,
            TEAM_MISSED_JACK_3_TIMES_MSG,
            CLIENTS_RECEIVED_TEAM_MISSED_JACK_3_TIMES_MSG,
            CLIENTS_RECEIVED_SELECT_NEXT_MAGIC_BALL_MSG,
            CURRENT_PLAYER_SEND_TARGET_POSITION_MSG,
            ALL_CLIENTS_ARE_AIM_STATE_READY_MSG,
            CURRENT_PLAYER_BALLS_PROPERTIES_MSG,
            CURRENT_PLAYER_ASK_AIM_STATE_MSG,
            CURRENT_PLAYER_ASK_NEXT_MAGIC_BALL_MSG,
            ALL_CLIENTS_ARE_NEXT_MAGIC_BALL_READY_MSG,
            CURRENT_PLAYER_STOP_LOTTERY_MSG,
            CURRENT_PLAYER_SEND_LOTTERY_RESULT_MSG,
            CURRENT_PLAYER_ASK_NEXT_PLAYER_MSG,
            ALL_CLIENTS_ARE_PLAYER_CHANGED_READY_MSG
        }
        private struct NetTargetPos
        {
            public float m_angle;
            public float m_initial_velocity;
            public Vector3 m_erratic_direction;
        }
        private NetTargetPos m_net_target_pos;
        private struct EvBallsNetProperties
        {
            public Vector3 m_pos;
            public EvMagicBallLotery.EvMagicBallType m_magic_ball_type;
        }
        private EvBaseNetworkSession m_windows_net_session;

        // Messages flags: 
        // Server: Is Server Loaded ?
        private bool m_server_loaded;
        private bool[] m_clients_loaded;
        // Clients: Are Clients Ready ?
        private bool[] m_clients_ready;
        private bool m_lottery_effect_finished;
        // Transfert Lotry Seed
        private int m_lotery_seed;
        // Clients: Is each client ready for aiming 
        private bool[] m_all_clients_are_aim_state_ready;
        private bool m_current_player_asked_aim_state;
        // Clients: Are Clients Ready ?
        private bool m_server_received_target_pos_msg;
        private bool[] m_all_clients_received_target_pos;
        // transfert Balls/Jack Properties (LoteryState)
        private EvBallsNetProperties[] m_balls_net_properties;
        private EvBallsNetProperties m_jack_net_properties;
        private bool m_balls_ready_to_synchronise;
        // Check if all clients are in EvPartyStateInterMeneDisplayScoreState
        private bool[] m_all_clients_in_display_score_state;
        // Check if all clients have updated set score
        private bool m_update_set_score_msg_received;
        private bool[] m_clients_received_update_set_score_msg;
        // Check if all clients have received the new mene message
        private bool[] m_all_clients_in_end_of_mene_state;
        private bool m_new_mene_msg_received;
        private bool[] m_all_clients_received_new_mene_msg;
        // Check if all clients have selected a new magic ball
        private bool[] m_all_clients_next_magic_ball_ready;
        // Check if all clients are checking all three jacks have not been caputred
        private bool m_missed_jack_3_times_msg_received;
        private bool[] m_all_clients_received_missed_jack_3_times_msg;

        private bool m_asked_for_player_changed;
        private bool[] m_player_changed_ready;

        private bool m_current_player_has_changed;

        public EvPartyNetwork(EvScreenManager a_screen_manager, EvBaseNetworkSession a_windows_net_session)
            : base(a_screen_manager)
        {
            m_windows_net_session = a_windows_net_session;
            // Enter loading state - wait all players are ready
            if (m_windows_net_session.IsHost)
            {
                m_server_loaded = false;
            }

            int l_nbr_of_clients = (int)a_screen_manager.PartyGlobal.m_game_type * 2;
            m_clients_loaded = new bool[l_nbr_of_clients];
            for (int i = 0; i < m_clients_loaded.Length; i++)
            {
                m_clients_loaded[i] = false;
            }
            m_clients_ready = new bool[l_nbr_of_clients];
            for (int i = 1; i < m_clients_ready.Length; i++)
            {
                m_clients_ready[i] = false;
            }
            m_clients_ready[0] = true;

            m_all_clients_are_aim_state_ready = new bool[l_nbr_of_clients];
            SetAllClientsNotReady();

            m_all_clients_received_target_pos = new bool[l_nbr_of_clients];
            SetAllsClientReceivedTargetPosNotReady();

            m_all_clients_in_display_score_state = new bool[l_nbr_of_clients];
            SetAllClientsInDisplayStateNotReady();

            m_clients_received_update_set_score_msg = new bool[l_nbr_of_clients];
            SetAllClientsUpdatedSetScoreNotReady();

            m_all_clients_in_end_of_mene_state = new bool[l_nbr_of_clients];
            SetAllClientsInEndOfMeneStateNotReady();

            m_all_clients_received_new_mene_msg = new bool[l_nbr_of_clients];
            SetAllClientsNotReceivedNewMeneMsg();

            m_all_clients_next_magic_ball_ready = new bool[l_nbr_of_clients];
            SetAllClientsMagicBallReady();

            m_all_clients_received_missed_jack_3_times_msg = new bool[l_nbr_of_clients];
            SetAllCientsReceived3JackThrowMsgNotReady();

            m_player_changed_ready = new bool[l_nbr_of_clients];
            SetAllClientsPlayerChangedReady();


            m_balls_net_properties = new EvBallsNetProperties[m_balls_on_field_array.Length];
            m_lotery_seed = 0;

#if WINDOWS
            if (Evolution.ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link ||
                    Evolution.ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live)
            {
                if (!m_windows_net_session.IsHost)
                {
                    m_windows_net_session.SetOnClientDisconnected(OnClientDisconnectedStatus);
                    m_windows_net_session.HandleClientMsg = HandleClientNetworkingMessage;
                }
                else
                {
                    m_windows_net_session.SetOnServerDisconnected(OnServerDisconnectedStatus);
                    m_windows_net_session.HandleServerMsg = HandleServerNetworkingMessage;

                }
            }
#endif
        }

        private void SetAllClientsPlayerChangedReady()
        {
            for (int i = 0; i < m_player_changed_ready.Length; i++)
            {
                m_player_changed_ready[i] = true;
            }
        }

        private void SetAllClientsPlayerChangedNotReady()
        {
            // Server does not receive any own msg
            for (int i = 1; i < m_player_changed_ready.Length; i++)
            {
                m_player_changed_ready[i] = false;
            }
            m_player_changed_ready[0] = true;
        }

        private void SetAllCientsReceived3JackThrowMsgNotReady()
        {
            // Server does not receive any own msg
            for (int i = 0; i < m_all_clients_received_missed_jack_3_times_msg.Length; i++)
            {
                m_all_clients_received_missed_jack_3_times_msg[i] = false;
            }
            m_all_clients_received_missed_jack_3_times_msg[0] = true;
        }

        // Server use this function to select automaticaly all clients magic ball
        private void SetAllClientsMagicBallReady()
        {
            for (int i = 0; i < m_all_clients_next_magic_ball_ready.Length; i++)
            {
                m_all_clients_next_magic_ball_ready[i] = true;
            }
        }

        private void SetAllClientsMagicBallNotReady()
        {
            for (int i = 0; i < m_all_clients_next_magic_ball_ready.Length; i++)
            {
                m_all_clients_next_magic_ball_ready[i] = false;
            }
            m_all_clients_next_magic_ball_ready[0] = true;
        }

        private void SetAllClientsUpdatedSetScoreNotReady()
        {
            for (int i = 0; i < m_clients_received_update_set_score_msg.Length; i++)
            {
                m_clients_received_update_set_score_msg[i] = false;
            }
            // Server does not receive any own msg
            m_clients_received_update_set_score_msg[0] = true;
        }

        private void SetAllClientsNotReceivedNewMeneMsg()
        {
            // Server does not receive any own msg
            for (int i = 1; i < m_all_clients_received_new_mene_msg.Length; i++)
            {
                m_all_clients_received_new_mene_msg[i] = false;
            }
            m_all_clients_received_new_mene_msg[0] = true;
        }

        private void SetAllClientsInEndOfMeneStateNotReady()
        {
            // Server does not receive any own msg
            for (int i = 1; i < m_all_clients_in_end_of_mene_state.Length; i++)
            {
                m_all_clients_in_end_of_mene_state[i] = false;
            }
            m_all_clients_in_end_of_mene_state[0] = true;
        }

        private void SetAllClientsInDisplayStateNotReady()
        {
            for (int i = 0; i < m_all_clients_in_display_score_state.Length; i++)
            {
                m_all_clients_in_display_score_state[i] = false;
            }
            m_all_clients_in_display_score_state[0] = true;
        }

        private void SetAllsClientReceivedTargetPosNotReady()
        {
            // Server does not receive any own msg
            for (int i = 1; i < m_all_clients_are_aim_state_ready.Length; i++)
            {
                m_all_clients_received_target_pos[i] = false;
            }
            m_all_clients_received_target_pos[0] = true;
        }

        private static bool IsClientIndexInRange(bool[] a_flags, int a_index)
        {
            return a_index >= 0 && a_index < a_flags.Length;
        }

        private void SetAllClientsNotReady()
        {
            // Server does not receive any own msg
            for (int i = 1; i < m_all_clients_are_aim_state_ready.Length; i++)
            {
                m_all_clients_are_aim_state_ready[i] = false;
            }
            m_all_clients_are_aim_state_ready[0] = true;
        }

        public bool IsServer
        {
            get { return m_windows_net_session.IsHost; }
        }

        public int LoterySeed
        {
            get { return m_lotery_seed; }
        }

        protected override void InitializeStateManager()
        {
            m_state_manager = new EvPartyStateManagerNetwork(this);  
        }

        public void SendChangeStateMsg(EvPartyStateManagerNetwork.EvNetworkState a_state)
        {
            for (int i = 1; i < m_clients_ready.Length; i++)
            {
                m_clients_ready[i] = false;
            }
            // Server does not receive any own msg
            m_clients_ready[0] = true;

            m_current_player_asked_aim_state = false;

            m_lottery_effect_finished = false;

            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_change_state = (int)EvPartyNetworkMessage.CHANGE_STATE_MSG;
            msg.Write(l_change_state);
            msg.Write((int)a_state);
            BroadcastMsg(msg);
        }

        private void BroadcastMsg(EvNetMessage msg)
        {
            m_windows_net_session.SendMessage(msg);          
        }

        private void ClientSendMsgToServer(EvNetMessage msg)
        {
            m_windows_net_session.SendMessage(msg);
        }
        

        public override void Update(byte a_transition_alpha, bool a_is_recovered)
        {
            base.Update(a_transition_alpha, a_is_recovered);
        }

        #region WINDOWS NETWORKING FUNCTIONS


        public void HandleClientNetworkingMessage(EvNetMessage msg)
        {
            ClientReceiveMsg(msg);
        }
        public void HandleServerNetworkingMessage(EvNetMessage msg)
        {
            ServerReceiveMsg(msg);
        }

        private void ServerReceiveMsg(EvNetMessage msg)
        {
            EvPartyNetworkMessage l_party_network_msg = (EvPartyNetworkMessage)msg.ReadInt();
            switch (l_party_network_msg)
            {
                case EvPartyNetworkMessage.CLIENT_READY_MSG:
                    ServerReceiveClientReadyMsg(msg);
                    break;
                case EvPartyNetworkMessage.CLIENT_LOADED_MSG:
                    ServerReceiveClientLoadedMsg(msg);
                    break;
                case EvPartyNetworkMessage.CLIENT_RECEIVED_TARGET_POS_MSG:
                    ServerReceiveClientTargetPosReceivedMsg(msg);
                    break;
                case EvPartyNetworkMessage.CURRENT_PLAYER_CHANGED_MSG:
                    ServerReceiveCurrentPlayerChangedMsg(msg);
                    break;
                case EvPartyNetworkMessage.CLIENT_IN_DISPLAY_SCORE_STATE_MSG:
                    ServerReceiveClientsInDisplayScoreMsg(msg);
                    break;
                case EvPartyNetworkMessage.CLIENT_IN_END_OF_MENE_STATE_MSG:
                    ServerReceiveClientsInEndOfMeneMsg(msg);
                    break;
                case EvPartyNetworkMessage.CLIENTS_RECEIVED_NEW_MENE_MSG:
                    ServerReceiveClientsReceivedNewMeneMsg(msg);
                    break;
                case EvPartyNetworkMessage.CLIENTS_RECEIVED_SET_SCORE_MSG:
                    ServerReceiveClientsReceivedSetScoreMsg(msg);
                    break;
                case EvPartyNetworkMessage.CLIENTS_AIM_STATE_READY_MSG:
                    ServerReceiveClientsAreAimStateReady(msg);
                    break;
                case EvPartyNetworkMessage.CLIENTS_RECEIVED_TEAM_MISSED_JACK_3_TIMES_MSG:
                    ServerReceiveClientsReceivedTeamMissedJack3TimesMsg(msg);
                    break;
                case EvPartyNetworkMessage.CLIENTS_RECEIVED_SELECT_NEXT_MAGIC_BALL_MSG:
                    ServerReceiveClientsReceivedSelectNextMagicBallMsg(msg);
                    break;
                case EvPartyNetworkMessage.CURRENT_PLAYER_SEND_TARGET_POSITION_MSG:
                    ServerReceiveCurrentPlayerSendTargetPosMsg(msg);
                    break;
                case EvPartyNetworkMessage.CURRENT_PLAYER_BALLS_PROPERTIES_MSG:
                    ServerReceiveCurrentPlayerSendBallsPropertiesMsg(msg);
                    break;
                case EvPartyNetworkMessage.CURRENT_PLAYER_ASK_AIM_STATE_MSG:
                    ServerReceiveCurrentPlayerAskedAimStateMsg();
                    break;
                case EvPartyNetworkMessage.CURRENT_PLAYER_ASK_NEXT_MAGIC_BALL_MSG:
                    ServerReceiveCurrentPlayerAskNextMagicBallMsg();
                    break;
                case EvPartyNetworkMessage.CURRENT_PLAYER_STOP_LOTTERY_MSG:
                    ServerReceiveCurrentPlayerStopLotteryMsg();
                    break;
                case EvPartyNetworkMessage.CURRENT_PLAYER_SEND_LOTTERY_RESULT_MSG:
                    ServerReceiveCurrentPlayerLotteryResultMsg(msg);
                    break;
                case EvPartyNetworkMessage.CURRENT_PLAYER_ASK_NEXT_PLAYER_MSG:
                    ServerReceiveCurrentPlayerAskNextPlayerMsg();
                    break;
            }
        }

        private void ServerReceiveCurrentPlayerAskNextPlayerMsg()
        {
            ChangeCurrentPlayer();
        }

        private void ServerReceiveCurrentPlayerLotteryResultMsg(EvNetMessage a_msg)
        {
            m_lottery_effect_finished = true;
            // Msg arrives only from current player
            // No need to check who has sent it
            MagicBallLotery.Result = a_msg.ReadInt();
            MagicBallLotery.ResultSecond = a_msg.ReadInt();

            //server Receives result, treat it the way he does
            GetLotteryResult();

            //server then sends it to everybody, including the sender, who will know on which case we were
            SendLotteryResultMsg();

            if (!LotteryStopped)
            {
                LotteryStopped = true;
            }
        }

        private void ServerReceiveCurrentPlayerStopLotteryMsg()
        {
            LotteryStopped = true;
            StopLottery();
            SendStopLotteryMessage();
        }

        private void ServerReceiveCurrentPlayerAskNextMagicBallMsg()
        {
            SelectNextMagicBall();
        }

        private void ServerReceiveCurrentPlayerAskedAimStateMsg()
        {
            m_current_player_asked_aim_state = true;
        }

        private void ServerReceiveCurrentPlayerSendBallsPropertiesMsg(EvNetMessage msg)
        {
            // Read Jack's Position
            Vector3 l_jack_pos = msg.ReadVector3();
            m_jack_net_properties.m_pos = l_jack_pos;
            int l_jack_magic_ball_type = msg.ReadInt32();
            m_jack_net_properties.m_magic_ball_type = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            // Read balls properties
            for (int i = 0; i < m_balls_on_field_array.Length; i++)
            {
                if (m_balls_on_field_array[i] != null)
                {
                    Vector3 l_ball_pos = msg.ReadVector3();
                    int l_ball_magic_ball_type = msg.ReadInt32();

                    m_balls_net_properties[i].m_pos = l_ball_pos;
                    m_balls_net_properties[i].m_magic_ball_type = (EvMagicBallLotery.EvMagicBallType)l_ball_magic_ball_type;
                }
            }

            m_balls_ready_to_synchronise = true;
        }

        private void ServerReceiveCurrentPlayerSendTargetPosMsg(EvNetMessage msg)
        {
            int l_current_player_index = msg.ReadInt();
            m_net_target_pos.m_angle = msg.ReadSingle();
            m_net_target_pos.m_initial_velocity = msg.ReadSingle();
            m_net_target_pos.m_erratic_direction = msg.ReadVector3();
            Teams[CurrentTeam].CurrentMagicBallIndex = msg.ReadInt();
            bool l_is_sit_play = msg.ReadBoolean();
            if (l_is_sit_play)
            {
                Sit();
            }
            else
            {
                StandUp();
            }
            int l_read_current_player_index = msg.ReadInt();
            if (Teams[CurrentTeam].CurrentPlayerIndex != l_read_current_player_index)
            {
                Teams[CurrentTeam].CurrentPlayerIndex = l_read_current_player_index;
                for (int i = 0; i < Teams.Length; i++)
                {
                    // Update players position
                    Teams[i].SetPlayersPosition(CurrentTeam == i);
                }
            } 
            ReSendTargetPositionMessage(l_current_player_index);
            // The server also has to throw the ball(s)
            m_state_manager.SetThrowState();
        }
        // Server received target_pos of current player
        // Now send this info to other clients
        private void ReSendTargetPositionMessage(int a_player_index)
        {
            SetAllsClientReceivedTargetPosNotReady();
            // We need to initialize the target has already been sent
            if (IsClientIndexInRange(m_all_clients_received_target_pos, a_player_index))
            {
                m_all_clients_received_target_pos[a_player_index] = true;
            }
            m_balls_ready_to_synchronise = false;
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_target_position = (int)EvPartyNetworkMessage.TARGET_POSITION_MSG;
            msg.Write(l_send_target_position);
            msg.Write(m_net_target_pos.m_angle);
            msg.Write(m_net_target_pos.m_initial_velocity);
            msg.Write(m_net_target_pos.m_erratic_direction);
            msg.Write(Teams[CurrentTeam].CurrentMagicBallIndex);
            msg.Write(SitPlay);
            msg.Write(Teams[CurrentTeam].CurrentPlayerIndex);
            BroadcastMsg(msg);
        }
        private void ServerReceiveClientsReceivedSelectNextMagicBallMsg(EvNetMessage msg)
        {
            int l_client_index = msg.ReadInt();
            if (!IsClientIndexInRange(m_all_clients_next_magic_ball_ready, l_client_index))
            {
                return;
            }
            m_all_clients_next_magic_ball_ready[l_client_index] = true;
            if (AreClientsMagicBallReady())
            {
                ServerSendAllClientsAreNextMagicBallReadyMsg();
            }
        }

        private void ServerSendAllClientsAreNextMagicBallReadyMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_all_clients_are_next_magic_ball_ready_msg = (int)EvPartyNetworkMessage.ALL_CLIENTS_ARE_NEXT_MAGIC_BALL_READY_MSG;
            msg.Write(l_all_clients_are_next_magic_ball_ready_msg);
            BroadcastMsg(msg);
        }

        private void ServerReceiveClientsReceivedTeamMissedJack3TimesMsg(EvNetMessage msg)
        {
            int l_client_index = msg.ReadInt();
            if (!IsClientIndexInRange(m_all_clients_received_missed_jack_3_times_msg, l_client_index))
            {
                return;
            }
            m_all_clients_received_missed_jack_3_times_msg[l_client_index] = true;
        }

        private void ServerReceiveClientsAreAimStateReady(EvNetMessage a_msg)
        {
            int l_client_index = a_msg.ReadInt();
            if (!IsClientIndexInRange(m_all_clients_are_aim_state_ready, l_client_index))
            {
                return;
            }
            m_all_clients_are_aim_state_ready[l_client_index] = true;
            if (AreClientsAimStateReady())
            {
                ServerSendAllClientsAreAimStateReadyMsg();
            }
        }

        private void ServerSendAllClientsAreAimStateReadyMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_all_clients_are_aim_state_ready = (int)EvPartyNetworkMessage.ALL_CLIENTS_ARE_AIM_STATE_READY_MSG;
            msg.Write(l_all_clients_are_aim_state_ready);
            BroadcastMsg(msg);
        }

        private void ServerReceiveClientsReceivedSetScoreMsg(EvNetMessage msg)
        {
            int l_client_index = msg.ReadInt();
            if (!IsClientIndexInRange(m_clients_received_update_set_score_msg, l_client_index))
            {
                return;
            }
            m_clients_received_update_set_score_msg[l_client_index] = true;
        }

        private void ServerReceiveClientsReceivedNewMeneMsg(EvNetMessage msg)
        {
            int l_client_index = msg.ReadInt();
            if (!IsClientIndexInRange(m_all_clients_received_new_mene_msg, l_client_index))
            {
                return;
            }
            m_all_clients_received_new_mene_msg[l_client_index] = true;
        }

        private void ServerReceiveClientsInEndOfMeneMsg(EvNetMessage msg)
        {
            int l_client_index = msg.ReadInt();
            if (!IsClientIndexInRange(m_all_clients_in_display_score_state, l_client_index) ||
                !IsClientIndexInRange(m_all_clients_in_end_of_mene_state, l_client_index))
            {
                return;
            }
            m_all_clients_in_display_score_state[l_client_index] = false;
            m_all_clients_in_end_of_mene_state[l_client_index] = true;
        }

        private void ServerReceiveClientsInDisplayScoreMsg(EvNetMessage msg)
        {
            int l_client_index = msg.ReadInt();
            if (!IsClientIndexInRange(m_all_clients_in_display_score_state, l_client_index) ||
                !IsClientIndexInRange(m_all_clients_received_new_mene_msg, l_client_index))
            {
                return;
            }
            m_all_clients_in_display_score_state[l_client_index] = true;
            m_all_clients_received_new_mene_msg[l_client_index] = false;
        }

        private void ServerReceiveCurrentPlayerChangedMsg(EvNetMessage msg)
        {
            int l_client_index = msg.ReadInt();
            if (!IsClientIndexInRange(m_player_changed_ready, l_client_index))
            {
                return;
            }
            m_player_changed_ready[l_client_index] = true;
            if (AreClientsPlayerChangedReady())
            {
                SendAllClientsChangedReady();
            }
        }

        private void SendAllClientsChangedReady()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_all_clients_are_player_changed_Ready = (int)EvPartyNetworkMessage.ALL_CLIENTS_ARE_PLAYER_CHANGED_READY_MSG;
            msg.Write(l_all_clients_are_player_changed_Ready);
            BroadcastMsg(msg);
        }

        private void ServerReceiveClientTargetPosReceivedMsg(EvNetMessage a_msg)
        {
            int l_client_id = a_msg.ReadInt();
            if (!IsClientIndexInRange(m_all_clients_received_target_pos, l_client_id))
            {
                return;
            }
            m_all_clients_received_target_pos[l_client_id] = true;
        }

        private void ServerReceiveClientLoadedMsg(EvNetMessage a_msg)
        {
            int l_index = m_windows_net_session.GetPlayerIndex(a_msg);
            if (!IsClientIndexInRange(m_clients_loaded, l_index))
            {
                return;
            }
            m_clients_loaded[l_index] = true;
        }


        // Receive Network Msg
        private void ClientReceiveMsg(EvNetMessage msg)
        {
            EvPartyNetworkMessage l_party_network_msg = (EvPartyNetworkMessage)msg.ReadInt();
            switch (l_party_network_msg)
            {
                case EvPartyNetworkMessage.CHANGE_STATE_MSG:
                    ClientReceiveChangeStateMsg(msg);
                    break;
                case EvPartyNetworkMessage.STOP_LOTTERY_MSG:
                    ClientReceiveStopLotteryMsg();
                    break;
                case EvPartyNetworkMessage.LOTTERY_RESULT_MSG:
                    ClientReceiveLotteryResultMsg(msg);
                    break;
                case EvPartyNetworkMessage.TARGET_POSITION_MSG:
                    ClientReceiveTargetPositionMsg(msg);
                    break;
                case EvPartyNetworkMessage.BALLS_PROPERTIES_MSG:
                    ClientReceiveBallsPropertiesMsg(msg);
                    break;
                case EvPartyNetworkMessage.SEND_LOTERY_SEED:
                    ClientReceiveLoterySeed(msg);
                    break;
                case EvPartyNetworkMessage.SERVER_LOADED_MSG:
                    ClientReceiveServerLoadedMsg(msg);
                    break;
                case EvPartyNetworkMessage.ALL_CLIENT_LOADED_MSG:
                    ClientReceiveAllClientsLoadedMsg(msg);
                    break;
                case EvPartyNetworkMessage.SELECT_NEXT_MAGIC_BALL_MSG:
                    ClientReceiveSelectNextMagicBallMsg();
                    break;
                case EvPartyNetworkMessage.CHANGE_CURRENT_PLAYER_MSG:
                    ClientReceiveChangeCurrentPlayerMsg();
                    break;
                case EvPartyNetworkMessage.NEW_MENE_MSG:
                    ClientReceiveNewMeneMsg();
                    break;
                case EvPartyNetworkMessage.UPDATE_SET_SCORE_MSG:
                    ClientReceiveUpdateSetScoreMsg();
                    break;
                case EvPartyNetworkMessage.TEAM_MISSED_JACK_3_TIMES_MSG:
                    ClientReceiveTeamMissedJack3TimesMsg();
                    break;
                case EvPartyNetworkMessage.ALL_CLIENTS_ARE_AIM_STATE_READY_MSG:
                    ClientReceiveAllClientsAimStateReadyMsg();
                    break;
                case EvPartyNetworkMessage.ALL_CLIENTS_ARE_NEXT_MAGIC_BALL_READY_MSG:
                    ClientReceiveAllClientsAreNextMagicBallReadyMsg();
                    break;
                case EvPartyNetworkMessage.ALL_CLIENTS_ARE_PLAYER_CHANGED_READY_MSG:
                    ClientReceiveAllClientsArePlayerChangedReadyMsg();
                    break;
            }
        }

        private void ClientReceiveAllClientsArePlayerChangedReadyMsg()
        {
            SetAllClientsPlayerChangedReady();
        }

        private void ClientReceiveAllClientsAreNextMagicBallReadyMsg()
        {
            SetAllClientsMagicBallReady();
        }

        private void ClientReceiveAllClientsAimStateReadyMsg()
        {
            for (int i = 0; i < m_all_clients_are_aim_state_ready.Length; i++)
            {
                m_all_clients_are_aim_state_ready[i] = true;
            }
        }

        private void ClientReceiveTeamMissedJack3TimesMsg()
        {
            m_missed_jack_3_times_msg_received = true;
        }

        private void ClientReceiveUpdateSetScoreMsg()
        {
            m_update_set_score_msg_received = true;
        }

        private void ClientReceiveNewMeneMsg()
        {
            m_new_mene_msg_received = true;
        }

        private void ClientReceiveChangeCurrentPlayerMsg()
        {
            // If server is not the current player
            // Change the player
            if (!m_asked_for_player_changed)
            {
                ChangeCurrentPlayer();

                SetPlayersPosition();
                SetStandPosition();
                StartTeamParticles();

                // Reset timer
                m_state_manager.ResetCPUTimer();
                m_current_player_has_changed = true;
            }

            // send ok to server that current Player is changed
            SendCurrentPlayerChangedMsg();
            m_asked_for_player_changed = false;
        }

        private void SendCurrentPlayerChangedMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_local_player_index = m_windows_net_session.PlayerIndex;
            int l_msg_send_current_player_changed = (int)EvPartyNetworkMessage.CURRENT_PLAYER_CHANGED_MSG;
            msg.Write(l_msg_send_current_player_changed);
            msg.Write(l_local_player_index);
            m_current_player_has_changed = true;
            ClientSendMsgToServer(msg);
        }

        private void ClientReceiveSelectNextMagicBallMsg()
        {
            if (!IsCurrentPlayer())
            {
                base.SelectNextMagicBall();
            }
            SendClientReceivedSelectNextMagicBallMsg();
        }

        private void SendClientReceivedSelectNextMagicBallMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_client_received_select_next_magic_ball_msg = (int)EvPartyNetworkMessage.CLIENTS_RECEIVED_SELECT_NEXT_MAGIC_BALL_MSG;
            msg.Write(l_client_received_select_next_magic_ball_msg);
            msg.Write(m_windows_net_session.PlayerIndex);
            ClientSendMsgToServer(msg);
        }

        private void ClientReceiveAllClientsLoadedMsg(EvNetMessage msg)
        {
            // Server need to receive ok from clients and send it back
            for (int i = 0; i < m_clients_loaded.Length; i++)
            {
                m_clients_loaded[i] = true;
            }
        }

        private void ClientReceiveServerLoadedMsg(EvNetMessage msg)
        {
            m_server_loaded = true;
        }

        private void ClientReceiveLoterySeed(EvNetMessage msg)
        {
            m_lotery_seed = msg.ReadInt();
        }

        private void ServerReceiveClientReadyMsg(EvNetMessage a_msg)
        {
            int l_index = a_msg.ReadInt();
            if (!IsClientIndexInRange(m_clients_ready, l_index))
            {
                return;
            }
            m_clients_ready[l_index] = true;
        }

        private void ClientReceiveBallsPropertiesMsg(EvNetMessage msg)
        {
            SetAllClientsNotReady();
            // Already synchronise
            if (!m_balls_ready_to_synchronise)
            {
                // Read Jack's Position
                Vector3 l_jack_pos = msg.ReadVector3();
                m_jack_net_properties.m_pos = l_jack_pos;
                int l_jack_magic_ball_type = msg.ReadInt32();
                m_jack_net_properties.m_magic_ball_type = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
                // Read balls properties
                for (int i = 0; i < m_balls_on_field_array.Length; i++)
                {
                    if (m_balls_on_field_array[i] != null)
                    {
                        Vector3 l_ball_pos = msg.ReadVector3();
                        int l_ball_magic_ball_type = msg.ReadInt32();

                        m_balls_net_properties[i].m_pos = l_ball_pos;
                        m_balls_net_properties[i].m_magic_ball_type = (EvMagicBallLotery.EvMagicBallType)l_ball_magic_ball_type;
                    }
                }

                m_balls_ready_to_synchronise = true;
            }
        }

        private void ClientReceiveTargetPositionMsg(EvNetMessage msg)
        {
            // If current client has just sent this message
            // do not read it
            if (!IsCurrentPlayer())
            {
                // Ok currently Ball are in the state AIM --> we can send an ack normaly
                m_balls_ready_to_synchronise = false;
                m_net_target_pos.m_angle = msg.ReadSingle();
                m_net_target_pos.m_initial_velocity = msg.ReadSingle();
                m_net_target_pos.m_erratic_direction = msg.ReadVector3();
                Teams[CurrentTeam].CurrentMagicBallIndex = msg.ReadInt();
                bool l_is_sit_play = msg.ReadBoolean();
                if (l_is_sit_play)
                {
                    Sit();
                }
                else
                {
                    StandUp();
                }
                int l_read_current_player_index = msg.ReadInt();
                if (Teams[CurrentTeam].CurrentPlayerIndex != l_read_current_player_index)
                {
                    Teams[CurrentTeam].CurrentPlayerIndex = l_read_current_player_index;
                    for (int i = 0; i < Teams.Length; i++)
                    {
                        // Update players position
                        Teams[i].SetPlayersPosition(CurrentTeam == i);
                    }
                }
                m_state_manager.SetClientThrowState();
            }
            else
            {
                m_server_received_target_pos_msg = true;
            }
        }

        private void ClientReceiveLotteryResultMsg(EvNetMessage a_msg)
        {
            // Current player has already seen the result, after he sent the message
            if (!IsCurrentPlayer())
            {
                m_lottery_effect_finished = true;
                MagicBallLotery.Result = a_msg.ReadInt();
                MagicBallLotery.ResultSecond = a_msg.ReadInt();

                GetLotteryResult();

                if (!LotteryStopped)
                {
                    LotteryStopped = true;
                }
            }
        }

        private void ClientReceiveStopLotteryMsg()
        {
            if (!IsCurrentPlayer())
            {
                LotteryStopped = true;
                StopLottery();
            }
        }

        // Server message State change to all clients
        private void ClientReceiveChangeStateMsg(EvNetMessage msg)
        {
            EvPartyStateManagerNetwork.EvNetworkState l_network_state = (EvPartyStateManagerNetwork.EvNetworkState)msg.ReadInt();
            switch (l_network_state)
            {
                case EvPartyStateManagerNetwork.EvNetworkState.START_GAME_STATE:
                    m_state_manager.SetStartGameState();
                    break;
                case EvPartyStateManagerNetwork.EvNetworkState.AIM_GAME_STATE:
                    m_state_manager.SetAimState();
                    break;
                case EvPartyStateManagerNetwork.EvNetworkState.END_OF_MENE_GAME_STATE:
                    m_state_manager.SetEndOfMeneState();
                    break;
                case EvPartyStateManagerNetwork.EvNetworkState.END_OF_GAME_GAME_STATE:
                    m_state_manager.SetEndOfGameState();
                    break;
                case EvPartyStateManagerNetwork.EvNetworkState.WAIT_FOR_PLAYER_GAME_STATE_TO_CLIENT:
                    m_state_manager.SetWaitForPlayerState();
                    break;
                case EvPartyStateManagerNetwork.EvNetworkState.LOTERY_GAME_STATE:
                    m_lottery_effect_finished = false;
                    m_state_manager.SetLoteryState();
                    break;
                case EvPartyStateManagerNetwork.EvNetworkState.DISPLAY_SCORE_GAME_STATE:
                    m_state_manager.SetDisplayScoreState();
                    break;
            }
        }
        #endregion

        #region SEND MESSAGES
        internal void SendStopLotteryMessage() // Stop lottery for clients
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_stop_lottery = (int)EvPartyNetworkMessage.STOP_LOTTERY_MSG;
            msg.Write(l_stop_lottery);
            BroadcastMsg(msg);
        }

        internal bool IsLotteryEffectFinished()
        {
            return (m_lottery_effect_finished);
        }

        internal void SendLotteryResultMsg()
        {
            EvMagicBallLotery.EvMagicBallType l_magic_ball_type_second = Teams[CurrentTeam].SecondMagicBall;
            EvMagicBallLotery.EvMagicBallType l_magic_ball_type_first = Teams[CurrentTeam].MagicBall;
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_result = (int)EvPartyNetworkMessage.LOTTERY_RESULT_MSG;
            msg.Write(l_send_result);
            msg.Write((int)l_magic_ball_type_first);
            msg.Write((int)l_magic_ball_type_second);
            BroadcastMsg(msg);
        }

        internal void SendTargetPositionMessage()
        {
            SetAllsClientReceivedTargetPosNotReady();
            m_net_target_pos.m_angle = ArrowAngle;
            m_net_target_pos.m_initial_velocity = InitialErraticVelocity;
            m_net_target_pos.m_erratic_direction = ErraticDirectionOnFloor;
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_target_position = (int)EvPartyNetworkMessage.TARGET_POSITION_MSG;
            msg.Write(l_send_target_position);
            msg.Write(m_net_target_pos.m_angle);
            msg.Write(m_net_target_pos.m_initial_velocity);
            msg.Write(m_net_target_pos.m_erratic_direction);
            msg.Write(Teams[CurrentTeam].CurrentMagicBallIndex);
            msg.Write(SitPlay);
            msg.Write(Teams[CurrentTeam].CurrentPlayerIndex);
            BroadcastMsg(msg);
        }


        internal void SendBallsPropertiesMsg()
        {
            SetAllClientsNotReady();
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);

            int l_send_balls_properties = (int)EvPartyNetworkMessage.BALLS_PROPERTIES_MSG;
            msg.Write(l_send_balls_properties);
            // Jack
            msg.Write(m_jack.Position);
            int l_jack_magic_ball_type = (int)EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            msg.Write(l_jack_magic_ball_type);
            // Balls
            for (int i = 0; i < m_balls_on_field_array.Length; i++)
            {
                if (m_balls_on_field_array[i] != null)
                {
                    msg.Write(m_balls_on_field_array[i].Position);
                    msg.Write((int)m_balls_on_field_array[i].MagicBallType);
                }
            }
            BroadcastMsg(msg);
        }


        internal void SendClientReadyMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_client_ready = (int)EvPartyNetworkMessage.CLIENT_READY_MSG;
            msg.Write(l_send_client_ready);
            msg.Write(m_windows_net_session.PlayerIndex);
            ClientSendMsgToServer(msg);
        }

        internal bool AreBallsSynchronise()
        {
            return m_balls_ready_to_synchronise;
        }

        internal void SynchNetBallsProperties()
        {
            // Synchronise balls properties
            m_jack.SynchNetworkProperties(m_jack_net_properties.m_pos, m_jack_net_properties.m_magic_ball_type);
            for (int i = 0; i < m_balls_on_field_array.Length; i++)
            {
                if (m_balls_on_field_array[i] != null)
                {
                    m_balls_on_field_array[i].SynchNetworkProperties(m_balls_net_properties[i].m_pos, m_balls_net_properties[i].m_magic_ball_type);
                }
            }
        }

        internal bool AreAllClientsReady()
        {
            for (int i = 0; i < m_clients_ready.Length; i++)
            {
                if (!m_clients_ready[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal bool AreClientsReadyToThrow()
        {
            for (int i = 0; i < m_all_clients_received_target_pos.Length; i++)
            {
                if (!m_all_clients_received_target_pos[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal bool IsServerLoaded()
        {
            return m_server_loaded;
        }
        
        internal void SendLoterySeedToClients()
        {
            if (IsServer)
            {
                m_lotery_seed = (int)System.DateTime.Now.Ticks;

                EvRandom.GenerateNewRandomGenerator(m_lotery_seed);

                EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
                int l_msg_send_lotery_seed = (int)EvPartyNetworkMessage.SEND_LOTERY_SEED;
                msg.Write(l_msg_send_lotery_seed);
                msg.Write(m_lotery_seed);
                BroadcastMsg(msg);
            }
        }

        internal void SendServerLoaded()
        {
            m_clients_loaded[0] = true;
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_clients_loaded = (int)EvPartyNetworkMessage.SERVER_LOADED_MSG;
            msg.Write(l_send_clients_loaded);
            BroadcastMsg(msg);
        }

        internal bool AreAllClientsLoaded()
        {
            for (int i = 0; i < m_clients_loaded.Length; i++)
            {
                if (!m_clients_loaded[i])
                {
                    return false;
                }
            }
            return true;
        }


        internal void SendClientLoadedMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_clients_loaded = (int)EvPartyNetworkMessage.CLIENT_LOADED_MSG;
            msg.Write(l_send_clients_loaded);
            ClientSendMsgToServer(msg);
        }

        internal void SendAllClientsLoadedMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_all_clients_loaded = (int)EvPartyNetworkMessage.ALL_CLIENT_LOADED_MSG;
            msg.Write(l_send_all_clients_loaded);
            BroadcastMsg(msg);
        }

        // Send from clients to server
        internal void SendClientReceiveTargetPosMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_target_pos_received = (int)EvPartyNetworkMessage.CLIENT_RECEIVED_TARGET_POS_MSG;
            msg.Write(l_send_target_pos_received);
            msg.Write(m_windows_net_session.PlayerIndex);
            ClientSendMsgToServer(msg);
        }

        internal override void SelectNextMagicBall() //To sync with the clients RNG
        {
            base.SelectNextMagicBall();

            if (IsServer)
            {
                SendSelectNextMagicBallMsg();
                return;
            }
            if (IsCurrentPlayer())
            {
                CurrentPlayerAskNextMagicBall();
            }
        }

        private void CurrentPlayerAskNextMagicBall()
        {
            SetAllClientsMagicBallNotReady();
            EvNetMessage l_msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_current_player_ask_next_magic_ball = (int)EvPartyNetworkMessage.CURRENT_PLAYER_ASK_NEXT_MAGIC_BALL_MSG;
            l_msg.Write(l_send_current_player_ask_next_magic_ball);
            ClientSendMsgToServer(l_msg);

        }

        private void CurrentPlayerAskNextPlayerMsg()
        {
            m_asked_for_player_changed = true;
            // Clients are waiting for this message
            SetAllClientsPlayerChangedNotReady();
            EvNetMessage l_msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_current_player_ask_next_player = (int)EvPartyNetworkMessage.CURRENT_PLAYER_ASK_NEXT_PLAYER_MSG;
            l_msg.Write(l_send_current_player_ask_next_player);
            ClientSendMsgToServer(l_msg);
        }

        private void SendSelectNextMagicBallMsg()
        {
            // Clients are waiting for this message
            SetAllClientsMagicBallNotReady();
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_select_next_magic_ball = (int)EvPartyNetworkMessage.SELECT_NEXT_MAGIC_BALL_MSG;
            msg.Write(l_send_select_next_magic_ball);
            BroadcastMsg(msg);
        }

        internal override bool ChangeCurrentPlayer() //To sync with the clients RNG
        {
            if (IsServer)
            {
                if (IsCurrentPlayer())
                {
                    if (base.ChangeCurrentPlayer())
                    {
                        SendChangeCurrentPlayerMsg();
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (base.ChangeCurrentPlayer())
                    {
                        SetPlayersPosition();
                        SetStandPosition();
                        StartTeamParticles();

                        // Reset timer to ensure safety
                        // In case player just changed its aim
                        m_state_manager.ResetCPUTimer();

                        SendChangeCurrentPlayerMsg();
                        return true;
                    }
                    return false;
                }
            }
            else
            {
                if (IsCurrentPlayer())
                {
                    if (base.ChangeCurrentPlayer())
                    {
                        CurrentPlayerAskNextPlayerMsg();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return base.ChangeCurrentPlayer();
                }
            }
        }

        private void SendChangeCurrentPlayerMsg()
        {
            SetAllClientsPlayerChangedNotReady();
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_player_changed = (int)EvPartyNetworkMessage.CHANGE_CURRENT_PLAYER_MSG;
            msg.Write(l_send_player_changed);
            m_current_player_has_changed = true;
            BroadcastMsg(msg);
        }

        public bool AreClientsPlayerChangedReady()
        {
            for (int i = 0; i < m_player_changed_ready.Length; i++)
            {
                if (!m_player_changed_ready[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal bool AreClientsInDisplayScoreState()
        {
            for (int i = 0; i < m_all_clients_in_display_score_state.Length; i++)
            {
                if (!m_all_clients_in_display_score_state[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal void SendClientInDisplayScoreStateMsg()
        {
            m_new_mene_msg_received = false;
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_client_in_display_score_state = (int)EvPartyNetworkMessage.CLIENT_IN_DISPLAY_SCORE_STATE_MSG;
            msg.Write(l_send_client_in_display_score_state);
            msg.Write(m_windows_net_session.PlayerIndex);
            ClientSendMsgToServer(msg);
        }

        internal void SendClientInEndOfMeneState()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_client_in_end_of_mene_state = (int)EvPartyNetworkMessage.CLIENT_IN_END_OF_MENE_STATE_MSG;
            msg.Write(l_send_client_in_end_of_mene_state);
            msg.Write(m_windows_net_session.PlayerIndex);
            ClientSendMsgToServer(msg);
        }

        internal bool AreClientsInEndOfMeneState()
        {
            for (int i = 0; i < m_all_clients_in_end_of_mene_state.Length; i++)
            {
                if (!m_all_clients_in_end_of_mene_state[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal void SendClientsNewMeneMsg()
        {
            SetAllClientsInEndOfMeneStateNotReady();
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_client_new_mene = (int)EvPartyNetworkMessage.NEW_MENE_MSG;
            msg.Write(l_send_client_new_mene);
            BroadcastMsg(msg);
        }

        internal bool NewMeneMsgReceived()
        {
            return m_new_mene_msg_received;
        }
        private void OnClientDisconnectedStatus(object sender, NetworkSessionEndedEventArgs e)
        {
            // Only for client who disconnects from Host
            m_state_manager.SetEndOfGameState();
        }
        private void OnServerDisconnectedStatus(object sender, GamerLeftEventArgs e)
        {
            // Only for client who have to leave properly

            // Client has decided to leave
            if (m_windows_net_session != null && !m_windows_net_session.IsHost)
            {
                m_windows_net_session.ShutDown(Resource.ErrorDisconnected);
            }
            // If server has disconnected, no need to ShutDown the session
            m_state_manager.SetEndOfGameState();
        }

        internal bool ClientsReceivedNewMeneMsg()
        {
            for (int i = 0; i < m_all_clients_received_new_mene_msg.Length; i++)
            {
                if (!m_all_clients_received_new_mene_msg[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal void SendClientReceivedNewMeneMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_clients_received_new_mene = (int)EvPartyNetworkMessage.CLIENTS_RECEIVED_NEW_MENE_MSG;
            msg.Write(l_send_clients_received_new_mene);
            msg.Write(m_windows_net_session.PlayerIndex);
            ClientSendMsgToServer(msg);
        }

        internal void SendUpdateSetScoreMsg()
        {
            SetAllClientsUpdatedSetScoreNotReady();
            SetAllClientsNotReceivedNewMeneMsg();
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_update_set_score = (int)EvPartyNetworkMessage.UPDATE_SET_SCORE_MSG;
            msg.Write(l_send_update_set_score);
            BroadcastMsg(msg);
        }

        internal bool UpdateSetScoreMsgReceived()
        {
            return m_update_set_score_msg_received;
        }

        internal void SendClientSetScoreUpdated()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_clients_received_update_set_score = (int)EvPartyNetworkMessage.CLIENTS_RECEIVED_SET_SCORE_MSG;
            msg.Write(l_send_clients_received_update_set_score);
            msg.Write(m_windows_net_session.PlayerIndex);
            ClientSendMsgToServer(msg);
            m_update_set_score_msg_received = false;
        }

        internal bool AreClientsSetScoreUpdated()
        {
            for (int i = 0; i < m_clients_received_update_set_score_msg.Length; i++)
            {
                if (!m_clients_received_update_set_score_msg[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal void SendClientIsAimStateReadyMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_clients_received_update_set_score = (int)EvPartyNetworkMessage.CLIENTS_AIM_STATE_READY_MSG;
            msg.Write(l_send_clients_received_update_set_score);
            msg.Write(m_windows_net_session.PlayerIndex);
            ClientSendMsgToServer(msg);
        }

        internal bool AreClientsAimStateReady()
        {
            for (int i = 0; i < m_all_clients_are_aim_state_ready.Length; i++)
            {
                if (!m_all_clients_are_aim_state_ready[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal void SendTeamMissedJack3TimesMsg()
        {
            SetAllCientsReceived3JackThrowMsgNotReady();
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_team_missed_jack_3_times = (int)EvPartyNetworkMessage.TEAM_MISSED_JACK_3_TIMES_MSG;
            msg.Write(l_send_team_missed_jack_3_times);
            BroadcastMsg(msg);
        }

        internal void SendClientReceivedTeamMissedJack3TimesMsg()
        {
            m_missed_jack_3_times_msg_received = false;
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_clients_received_team_missed_jack_3_times = (int)EvPartyNetworkMessage.CLIENTS_RECEIVED_TEAM_MISSED_JACK_3_TIMES_MSG;
            msg.Write(l_send_clients_received_team_missed_jack_3_times);
            msg.Write(m_windows_net_session.PlayerIndex);
            ClientSendMsgToServer(msg);
        }

        internal bool TeamMissedJack3TimesMsgReceived()
        {
            return m_missed_jack_3_times_msg_received;
        }

        internal bool ClientsReceivedTeamMissedJack3TimesMsg()
        {
            for (int i = 0; i < m_all_clients_received_missed_jack_3_times_msg.Length; i++)
            {
                if (!m_all_clients_received_missed_jack_3_times_msg[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal bool AreClientsMagicBallReady()
        {
            for (int i = 0; i < m_all_clients_next_magic_ball_ready.Length; i++)
            {
                if (!m_all_clients_next_magic_ball_ready[i])
                {
                    return false;
                }
            }
            return true;
        }

        // Function derived from EvParty
        protected override void ThrowBall(EvBall a_ball)
        {
            // Throw the ball
            float l_initial_velocity = m_net_target_pos.m_initial_velocity;
            float l_angle = m_net_target_pos.m_angle;
            Vector3 l_lookat_on_floor = m_net_target_pos.m_erratic_direction;

            // The second component defines the vertical angle
            Vector3 l_throw_vector = Vector3.Zero;
            l_throw_vector.X = l_lookat_on_floor.X;
            l_throw_vector.Y = (float)Math.Tan((double)l_angle) * 1.0f;
            l_throw_vector.Z = l_lookat_on_floor.Z;
            l_throw_vector.Normalize();
            l_throw_vector *= l_initial_velocity;

            // Adding more force to lend a more dynamical feel
            l_throw_vector /= 0.99f;

            a_ball.Reset(m_start_position);
            a_ball.AddRegularForces();
            // Add bonus?
            EvMagicBallLotery.EvMagicBallType l_magic_ball_type = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            if (m_teams[EvParty.m_current_team].CurrentMagicBallIndex != 2)
            {
                if (m_teams[EvParty.m_current_team].CurrentMagicBallIndex == 0)
                {
                    a_ball.SetAsMagicBall(m_teams[EvParty.m_current_team].MagicBall);
                    l_magic_ball_type = m_teams[EvParty.m_current_team].MagicBall;
                    m_teams[EvParty.m_current_team].MagicBall = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
                    m_teams[EvParty.m_current_team].CurrentMagicBallIndex = 2;
                }
                if (m_teams[EvParty.m_current_team].CurrentMagicBallIndex == 1)
                {
                    a_ball.SetAsMagicBall(m_teams[EvParty.m_current_team].SecondMagicBall);
                    l_magic_ball_type = m_teams[EvParty.m_current_team].SecondMagicBall;
                    m_teams[EvParty.m_current_team].SecondMagicBall = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
                    m_teams[EvParty.m_current_team].CurrentMagicBallIndex = 2;
                }
            }
            if (a_ball != m_jack)
            {
                a_ball.AddSpeed(l_throw_vector, BALL_DEFAULT_ANGULAR_SPEED);
            }
            else
            {
                a_ball.AddSpeed(l_throw_vector, Vector3.Zero);
            }
            if (a_ball != m_jack)
            {
                // Add Ball and shadow to the end of the list of callback which is updated
                for (int i = 0; i < m_balls_on_field_array.Length; i++)
                {
                    if (m_balls_on_field_array[i] == null)
                    {
                        m_balls_on_field_array[i] = a_ball;
                        m_balls_shadows_array[i].Visible = true;
                        if (l_magic_ball_type == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MEGA_BIG)
                        {
                            m_balls_shadows_array[i].ShadowScaleSize = 3.8f;
                        }
                        else
                        {
                            m_balls_shadows_array[i].ShadowScaleSize = 1f;
                        }
                        break;
                    }
                }
            }
            // Camera Lock on current Ball
            SetLockCurrentBallCamera(a_ball.Model);
            m_teams[EvParty.m_current_team].GetCurrentPlayer().HasReactedAfterThrowingBall = false;
            // We forbid the ball to check collision on the same frame it has been thrown
            ResetBallsContactsList();
        }

        internal bool IsCurrentPlayer()
        {
            return CurrentPlayerNumber == ConvertPlayerIndex(m_windows_net_session.PlayerIndex);
        }
        // Current player sends its target position to the server
        internal void CurrentPlayerSendTargetPosToServerMsg()
        {
            m_balls_ready_to_synchronise = false;
            m_server_received_target_pos_msg = false;
            m_net_target_pos.m_angle = ArrowAngle;
            m_net_target_pos.m_initial_velocity = InitialErraticVelocity;
            m_net_target_pos.m_erratic_direction = ErraticDirectionOnFloor;
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_current_player_send_target_pos = (int)EvPartyNetworkMessage.CURRENT_PLAYER_SEND_TARGET_POSITION_MSG;
            msg.Write(l_current_player_send_target_pos);
            msg.Write(m_windows_net_session.PlayerIndex);
            msg.Write(m_net_target_pos.m_angle);
            msg.Write(m_net_target_pos.m_initial_velocity);
            msg.Write(m_net_target_pos.m_erratic_direction);
            msg.Write(Teams[CurrentTeam].CurrentMagicBallIndex);
            msg.Write(SitPlay);
            msg.Write(Teams[CurrentTeam].CurrentPlayerIndex);
            ClientSendMsgToServer(msg);
        }

        internal bool IsServerReadyToThrow()
        {
            return m_server_received_target_pos_msg;
        }

        internal void CurrentPlayerSendBallsPropertiesMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);

            int l_send_balls_properties = (int)EvPartyNetworkMessage.CURRENT_PLAYER_BALLS_PROPERTIES_MSG;
            msg.Write(l_send_balls_properties);
            // Jack
            msg.Write(m_jack.Position);
            int l_jack_magic_ball_type = (int)EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            msg.Write(l_jack_magic_ball_type);
            // Balls
            for (int i = 0; i < m_balls_on_field_array.Length; i++)
            {
                if (m_balls_on_field_array[i] != null)
                {
                    msg.Write(m_balls_on_field_array[i].Position);
                    msg.Write((int)m_balls_on_field_array[i].MagicBallType);
                }
            }
            m_balls_ready_to_synchronise = true;
            ClientSendMsgToServer(msg);
        }

        internal bool CurrentPlayerAskedAimState()
        {
            return m_current_player_asked_aim_state;
        }

        internal void SendCurrentPlayerAskedAimState()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_current_player_is_aim_state_ready = (int)EvPartyNetworkMessage.CURRENT_PLAYER_ASK_AIM_STATE_MSG;
            msg.Write(l_send_current_player_is_aim_state_ready);
            ClientSendMsgToServer(msg);
        }

        internal void CurrentPlayerSendStopLotteryMsg()
        {
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_send_stop_lottery = (int)EvPartyNetworkMessage.CURRENT_PLAYER_STOP_LOTTERY_MSG;
            msg.Write(l_send_stop_lottery);
            ClientSendMsgToServer(msg);
        }
        // Current client send the result of the lottery
        internal void CurrentPlayerSendLotteryResult()
        {
            EvMagicBallLotery.EvMagicBallType l_magic_ball_type_second = Teams[CurrentTeam].SecondMagicBall;
            EvMagicBallLotery.EvMagicBallType l_magic_ball_type_first = Teams[CurrentTeam].MagicBall;
            EvNetMessage msg = new EvNetMessage(Evolution.ScreenManager.PartyGlobal.m_network_type);
            int l_current_player_send_result = (int)EvPartyNetworkMessage.CURRENT_PLAYER_SEND_LOTTERY_RESULT_MSG;
            msg.Write(l_current_player_send_result);
            msg.Write((int)l_magic_ball_type_first);
            msg.Write((int)l_magic_ball_type_second);
            ClientSendMsgToServer(msg);
        }

        #endregion

        internal void ShutDownSession()
        {
            if (m_windows_net_session.IsHost)
            {
                m_windows_net_session.ShutDown(Resource.ErrorHostEndedSession);
            }
            else
            {
                m_windows_net_session.ShutDown(Resource.ErrorClientEndedSession);
            }
        }

        internal bool CurrentPlayerHasChanged()
        {
            if (m_current_player_has_changed)
            {
                m_current_player_has_changed = false;
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override PlayerIndex GetGamePadPlayerIndex()
        {
            return Evolution.m_default_player_index;
        }
    }
}
