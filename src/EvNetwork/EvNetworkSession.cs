/*
 * Wraps an XNA NetworkSession as a game component that pumps the session, dispatches incoming
 * packets and reacts to its join, leave and end events. An instance gets its session in one of two
 * ways. The private constructor, used by CreateOld, subscribes to the session events at once. The
 * public constructor is followed by Create, which also builds the player-to-connection table;
 * until a session is attached, Update does nothing. Each frame, UpdateNetwork drains every local
 * gamer's packets and passes those from remote gamers to HandleServerMsg or HandleClientMsg. Every
 * send method transmits the shared EvNetMessage.m_packet_writer, so a message must be written
 * there first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Evolution.EvGameState;
using Evolution.EvGameState.EvGameScreens;
using Evolution.EvHelpers;
using Evolution.EvInput;
using EvolvA;
using Evolution.EvGame.EvParty;

namespace Evolution.EvNetwork
{
    #region EvNetworkSession

    /// <summary>
    /// Implements our game logic on top of the Live Networking layer.
    /// </summary>
    internal class EvNetworkSession : GameComponent
    {
        #region Constants

        /// <summary>
        /// Max de joueurs
        /// </summary>
        public const int MAX_GAMERS = 6;
        public const int MAX_LOCAL_GAMERS = 4;

        #endregion Constants


        #region Events

        /// <summary>
        /// Event called when a gamer leaves
        /// </summary>
        private EvNetworkEventGamerLeft OnServerDisconnectedEvent;

        /// <summary>
        /// Event called when a gamer joins
        /// </summary>
        private EvNetworkEventGamerJoin OnServerConnectedEvent;

        /// <summary>
        /// Event called for all clients if the host as left
        /// </summary>
        private EvNetworkSessionEnded OnClientDisconnectedEvent;

        /// <summary>
        /// Event called for the xnbox clients after your xbox has properly connected in EvPPMultiplayerScreenJoinARM.
        /// </summary>
        private EvNetworkEventGamerJoin OnClientConnectedEvent;

        /// <summary>
        /// Handler of the messages received by a client
        /// </summary>
        public EvBaseNetworkSession.HandleNetMsg HandleClientMsg;

        /// <summary>
        /// Handler of the messages received by the host
        /// </summary>
        public EvBaseNetworkSession.HandleNetMsg HandleServerMsg;

        #endregion Events


        #region Delegates

        /// <summary>
        /// This event object is used to define the delegate
        /// to be called when a gamer leaves.
        /// </summary>
        public delegate void EvNetworkEventGamerLeft(
            object a_sender,
            GamerLeftEventArgs an_argument);

        /// <summary>
        /// This event object is used to define the delegate
        /// to be called when a gamer joins.
        /// </summary>
        public delegate void EvNetworkEventGamerJoin(
            object a_sender,
            GamerJoinedEventArgs an_args);
        
        /// <summary>
        /// This event object is used to define the delegate
        /// to be called when the session has ended.
        /// </summary>
        public delegate void EvNetworkSessionEnded(
            object a_sender,
            NetworkSessionEndedEventArgs an_args);

        #endregion Delegates


        #region Accessors

        /// <summary>
        /// Underlying NetworkSession object, disposed of when this session's player connection has been closed.
        /// </summary>
        private NetworkSession m_network_session;

        /// <summary>
        /// Indicates if this instance is hosting a multiplayer
        /// Party game over the network?
        /// </summary>
        internal bool IsHost { get { return m_is_host; } }
        #endregion Accessors

        #region Attributes

        /// <summary>
        /// Indicates if this instance is hosting a multiplayer
        /// Party game over the network.
        /// </summary>
        private bool m_is_host;

        /// <summary>
        /// Reference to the ScreenManager
        /// </summary>
        private EvScreenManager m_screen_manager;

        /// <summary>
        /// Message display service
        /// </summary>
        private IEvMessageDisplay m_message_display;

        /// <summary>
        /// Indicates if messages should be displayed backed when
        /// a player joins/quit
        /// </summary>
        private bool m_notify_when_players_join_or_quit;

        /// <summary>
        /// Local player index
        /// </summary>
        private int m_player_index;
        /// <summary>
        /// Message to display when the session ends
        /// </summary>
        private string m_end_session_message;

        /// <summary>
        /// Relation between player indexes and network array indexes (used by EvNetworkSession only)
        /// </summary>
        private byte[] m_connection_array;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Index of the local player running the game
        /// </summary>
        public int PlayerIndex
        {
            // m_player_index is set to 0 by the public constructor and can otherwise change only
            // through this setter.
            get { return m_player_index; }
            set { m_player_index = value; }
        }

        #region Event Accessors

        public event EvNetworkEventGamerLeft OnServerDisconnected
        {
            // The public events only add to or remove from the private delegate fields. The
            // session event handlers below invoke those fields, choosing the server or client pair
            // by the session's own IsHost.
            add { OnServerDisconnectedEvent += value; }
            remove { OnServerDisconnectedEvent -= value; }
        }
        public event EvNetworkEventGamerJoin OnServerConnected
        {
            add { OnServerConnectedEvent += value; }
            remove { OnServerConnectedEvent -= value; }
        }
        public event EvNetworkSessionEnded OnClientDisconnected
        {
            add { OnClientDisconnectedEvent += value; }
            remove { OnClientDisconnectedEvent -= value; }
        }
        public event EvNetworkEventGamerJoin OnClientConnected
        {
            add { OnClientConnectedEvent += value; }
            remove { OnClientConnectedEvent -= value; }
        }

        public void RemoveAllOnServerDisconnected()
        {
            // Assigning null drops every subscriber at once, which the remove accessor cannot do
            // without the original handler instances.
            OnServerDisconnectedEvent = null;
        }

        public void RemoveAllOnServerConnected()
        {
            OnServerConnectedEvent = null;
        }

        public void RemoveAllOnClientDisconnected()
        {
            OnClientDisconnectedEvent = null;
        }

        public void RemoveAllOnClientConnected()
        {
            OnClientConnectedEvent = null;
        }

        #endregion Event Accessors

        #endregion Properties


        #region Constructors

        /// <summary>
        /// Private constructor, called by all the static factory methods in this class.
        /// </summary>
        /// <param name="a_screen_manager">Screen Manager in order to get teh game object and register the component</param>
        /// <param name="a_network_session"></param>
        private EvNetworkSession(EvScreenManager a_screen_manager, NetworkSession a_network_session)
            : base(a_screen_manager.Game)
        {
            // This path sets neither m_is_host nor m_connection_array: m_is_host stays false and
            // the table stays null. IsHost therefore reads false and UpdateNetwork routes every
            // remote packet to HandleClientMsg. The event handlers still ask the NetworkSession
            // itself whether it is host.
            m_screen_manager = a_screen_manager;
            this.m_network_session = a_network_session;
          
            // These handlers are raised from inside m_network_session.Update, which UpdateNetwork
            // calls each frame.
            this.m_network_session.GamerJoined += OnGamerJoined;
            this.m_network_session.GamerLeft += OnGamerQuit;
            this.m_network_session.SessionEnded += OnSessionEnd;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="a_screen_manager"></param>
        public EvNetworkSession(EvScreenManager a_screen_manager, bool a_is_host)
            : base(a_screen_manager.Game)
        {
            // No NetworkSession is attached yet, and UpdateNetwork returns at once until Create
            // supplies one. The m_is_host value fixed here decides packet routing and send targets
            // for the life of the instance.
            m_screen_manager = a_screen_manager;
            m_is_host = a_is_host;
            m_player_index = 0;
        }

        #endregion Constructors


        #region Methods

        /// <summary>
        /// Obligatoire pour fonctionner en local.
        /// </summary>
        /// <param name="a_screen_manager"></param>
        /// <param name="a_network_session"></param>
        public void Create(EvScreenManager a_screen_manager, NetworkSession a_network_session)
        {
            // Must follow the public constructor before the session is used. It attaches the
            // session, subscribes the same three handlers as the private constructor and sizes the
            // connection table to the session's MaxGamers.
            m_screen_manager = a_screen_manager;
            this.m_network_session = a_network_session;
            this.m_network_session.GamerJoined += OnGamerJoined;
            this.m_network_session.GamerLeft += OnGamerQuit;
            this.m_network_session.SessionEnded += OnSessionEnd;
            // Every entry starts at 0xFF, the value marking a free slot; with MaxGamers of 6 the
            // table is six 0xFF bytes. RemovePlayerIndex writes 0xFF back when it frees a slot.
            m_connection_array = new byte[m_network_session.MaxGamers];

            //init the connection array with free slots
            for (int i = 0; i < m_connection_array.Length; i++)
            { m_connection_array[i] = 0xFF; }
        }
        /// <summary>
        /// Factory method for creating it as host.
        /// </summary>
        /// <remarks>
        /// Create a new session (NetworkSession.Create).
        /// All will be added in the game components if no exception is raised.
        /// Only the host (hoster or server) should call this method
        /// </remarks>
        public static EvNetworkSession CreateOld(
            EvScreenManager a_screen_manager,
            NetworkSession a_network_session)
        {
            // Builds through the private constructor and returns the instance without adding it to
            // Game.Components, so its Update only runs once a caller adds it there.
            EvNetworkSession l_session = new EvNetworkSession(a_screen_manager, a_network_session);
            return l_session;
        }

        /// <summary>
        /// Initializes this component, called as a result of the Game.Initialize method.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Join and leave notices are turned on only when an IEvMessageDisplay service is
            // registered, so the handlers can use m_message_display without a null check.
            m_message_display = (IEvMessageDisplay)Game.Services.GetService(typeof(IEvMessageDisplay));

            if (m_message_display != null)
            {
                m_notify_when_players_join_or_quit = true;
            }
        }
        
        /// <summary>
        /// Try to end the underlying network session.
        /// The driver object will be disposed of when we receive this event.
        /// </summary>
        private void LeaveSession()
        {
            // Once the session is disposed and nulled, GetSessionState reports Ended and
            // UpdateNetwork does nothing. The message shown is the one recorded by OnSessionEnd or
            // by a NetworkException. A null or empty message, as recorded for ClientSignedOut,
            // shows nothing, and ?. skips the display when no service was found.
            if (m_network_session == null)
            { return; }
            m_network_session.Dispose();
            m_network_session = null;
            if (!string.IsNullOrEmpty(m_end_session_message))
            {
                m_message_display?.DisplayMessage(m_end_session_message);
            }
        }

        /// <summary>
        /// Ask for confirmation before leaving the current session.
        /// </summary>
        public static void LeaveSession(EvScreenManager a_screen_manager)
        {
            // Only the first EvNetworkSession among the game components is handled, because of the
            // break below. When its session is no longer attached, nothing is asked.
            foreach (IGameComponent l_component in a_screen_manager.Game.Components)
            {
                EvNetworkSession l_session = l_component as EvNetworkSession;

                if (l_session != null)
                {
                    if (l_session.m_network_session == null)
                    { break; }

                    string l_message = null;

                    if (l_session.m_network_session.IsHost)
                    { l_message = Resource.ConfirmEndSession; }
                    else
                    { l_message = Resource.ConfirmLeaveSession; }

                    EvMessageBoxScreen l_message_box = new EvMessageBoxScreen(l_message);

                    // The session is left only if the player accepts the box; declining keeps it
                    // running.
                    l_message_box.m_accepted_event += (a, b)
                        =>
                        { l_session.LeaveSession(); };

                    a_screen_manager.AddScreen(l_message_box);
                    break;
                }
            }
        }

        #region On EvGame Msg response
        /// <summary>
        /// Releases the underlying network session.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Base disposal runs first; the NetworkSession is then released only if LeaveSession
            // has not already disposed and nulled it.
            base.Dispose(disposing);
            if(m_network_session != null)
            {
                m_network_session.Dispose();
                m_network_session = null;
            }
        }

        /// <summary>
        /// Updates the network session each frame.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            UpdateNetwork();
        }

        /// <summary>
        /// Updates the network session, dispatches the received messages
        /// and leaves the session when it has ended.
        /// </summary>
        internal void UpdateNetwork()
        {
            // Nothing to pump before Create or after LeaveSession.
            if (m_network_session == null)
            { return; }

            // NetworkSession.Update raises GamerJoined, GamerLeft and SessionEnded, so this
            // class's handlers run inside it. The session is checked again afterwards in case it
            // was released while those events were being raised.
            try
            {
                // Update our network session
                m_network_session.Update();

                // Exit now if the session has ended
                if(m_network_session == null)
                { return; }

                // Read any incoming network packets
                foreach (LocalNetworkGamer l_gamer in m_network_session.LocalGamers)
                {
                    // Every waiting packet of every local gamer is drained this frame. Each packet
                    // is read into the shared EvNetMessage.m_packet_reader and wrapped with its
                    // sender, and packets whose sender is local are not dispatched.
                    while (l_gamer.IsDataAvailable)
                    {
                        NetworkGamer l_sender;

                        // Read
                        l_gamer.ReceiveData(EvNetMessage.m_packet_reader, out l_sender);

                        //construire le message
                        EvNetMessage l_msg_ev = new EvNetMessage(l_sender);

                        //appel aux fonctions
                        if (!l_sender.IsLocal)
                        {
                            // Routing uses m_is_host, not the session's IsHost: the host handler
                            // gets packets from clients, the client handler gets packets from the
                            // host. Neither delegate is null-checked, so the matching one must be
                            // assigned before remote packets arrive.
                            if (m_is_host)
                            {
                                HandleServerMsg(l_msg_ev);
                            }
                            else
                            {
                                HandleClientMsg(l_msg_ev);
                            }
                        }
                        // Discard loopback messages.
                    }
                }
                // The end check follows the reading loop, so packets received in the frame the
                // session ends are still dispatched before it is disposed.
                if (m_network_session.SessionState == NetworkSessionState.Ended)
                {
                    LeaveSession();
                }
            }
            catch (NetworkException e)
            {
                // Only NetworkException is caught here. It replaces any end message with
                // ErrorNetwork and leaves the session, which then shows that message.
                System.Diagnostics.Trace.WriteLine($"NetworkSession.Update threw {e}: {e.Message}");
                m_end_session_message = Resource.ErrorNetwork;
                LeaveSession();
            }
        }

        #endregion On EvGame Msg response

        #region On EvNetworkSession Event response

        #region OnServerConnected
        /// <summary>
        /// Event handler notifies us when NetworkSession are ready a new player has joined the session.
        /// </summary>
        private void OnGamerJoined(object sender, GamerJoinedEventArgs e)
        {

            // The joining gamer is forwarded to server subscribers on the host and to client
            // subscribers otherwise. A notice with the gamertag follows when notices are on.
            if (m_network_session.IsHost)
            {
                if (OnServerConnectedEvent != null)
                { OnServerConnectedEvent(sender, e); }
            }
            else
            {
                if (OnClientConnectedEvent != null)
                { OnClientConnectedEvent(sender, e); }
            }

            if (m_notify_when_players_join_or_quit)
            {
                m_message_display.DisplayMessage(Resource.MessageGamerJoined,
                                                 e.Gamer.Gamertag);
            }
        }
        #endregion OnServerConnected

        #region OnServerDisconnected
        /// <summary>
        /// Event handler notifies us when someone has left a session.
        /// </summary>
        private void OnGamerQuit(object a_sender, GamerLeftEventArgs an_args)
        {
            // Only the host forwards departures; a client only shows the notice.
            if(m_network_session.IsHost && OnServerDisconnectedEvent != null)
            { // Prévenir aux seins locaux de la déconnexion du joueur
                OnServerDisconnectedEvent(a_sender, an_args);
            }

            if (m_notify_when_players_join_or_quit)
            {
                m_message_display.DisplayMessage(Resource.MessageGamerLeft,
                                                 an_args.Gamer.Gamertag);
            }
        }

        #endregion OnServerDisconnected

        #region OnClientDisconnected
        /// <summary>
        /// Event handler notifies us when the network session has ended.
        /// </summary>
        private void OnSessionEnd(object a_sender, NetworkSessionEndedEventArgs an_arg)
        {
            // Only clients forward the end of the session; the host only records a message. The
            // session is not left here: UpdateNetwork sees the Ended state after Update returns
            // and calls LeaveSession, which shows the message chosen below.
            if (!m_network_session.IsHost && OnClientDisconnectedEvent != null)
            { // Prévenir le sien client local de la déconnexion de l'héebergeur
                OnClientDisconnectedEvent(a_sender, an_arg);
            }

            switch (an_arg.EndReason)
            {
                // ClientSignedOut records no message, so LeaveSession shows nothing. Any reason
                // not listed falls back to ErrorDisconnected, the same as Disconnected.
                case NetworkSessionEndReason.ClientSignedOut:
                    m_end_session_message = null;
                    break;

                case NetworkSessionEndReason.HostEndedSession:
                    m_end_session_message = Resource.ErrorHostEndedSession;
                    break;

                case NetworkSessionEndReason.RemovedByHost:
                    m_end_session_message = Resource.ErrorRemovedByHost;
                    break;

                case NetworkSessionEndReason.Disconnected:
                    m_end_session_message = Resource.ErrorDisconnected;
                    break;

                default:
                    m_end_session_message = Resource.ErrorDisconnected;
                    break;
            }

            // Turning notices off stops join and leave messages once the session has ended.
            m_notify_when_players_join_or_quit = false;
            

        }
        #endregion OnClientDisconnected

        #endregion OnNetworkSession Event response

        #region OnGameMessageResponse
        /// <summary>
        /// Index du joueur correspondant à l'index du tableau
        /// </summary>
        /// <param name="a_net_connection">Largeur du tableau</param>
        /// <returns>Index du joueur qui sera inutilisé, retourne -1 s'il le tableau est plein</returns>
        internal int RemovePlayerIndex(byte a_net_connection)
        {
            // Linear search for the connection id: the first slot holding it is freed back to 0xFF
            // and its index returned, or -1 if no slot holds it. With the table 3, 0xFF, 5 and an
            // id of 5, slot 2 becomes 0xFF and 2 is returned. Passing 0xFF itself matches the
            // first free slot. The table must have been allocated by Create.
            for (int i = 0; i < m_connection_array.Length; i++)
            {
                if (m_connection_array[i] == a_net_connection)
                {
                    m_connection_array[i] = 0xFF;
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Associe une clé de tri à un joueur
        /// </summary>
        /// <param name="a_player_index"></param>
        /// <param name="a_connection"></param>
        internal void AssignedPlayerIndex(int a_player_index, byte a_connection)
        {
            // The slot is overwritten without checking whether it was free or whether the id
            // already sits elsewhere. An index outside 0 to MaxGamers minus 1 throws
            // IndexOutOfRangeException.
            m_connection_array[a_player_index] = a_connection;
        }

        /// <summary>
        /// Sends a message using SendDataOptions.ReliableInOrder
        /// </summary>
        internal void SendOrderedMessage(EvNetMessage msg, NetworkGamer networkGamer)
        {
            // The first local gamer sends the shared packet writer's current content, reliably
            // and in order, to the one given gamer; an attached session is required.
            foreach (LocalNetworkGamer l_gamer in m_network_session.LocalGamers)
            {
                l_gamer.SendData(EvNetMessage.m_packet_writer, SendDataOptions.ReliableInOrder, networkGamer);
                break;
            }
        }

        /// <summary>
        /// Sends a message using SendDataOptions.ReliableInOrder
        /// </summary>
        internal void SendOrderedMessageExceptTo(EvNetMessage msg, NetworkGamer networkGamer)
        {
            // The shared packet writer's content is copied and the writer emptied, then the first
            // local gamer sends the copy to every remote gamer except the given one.
            System.IO.MemoryStream l_stream = (System.IO.MemoryStream)EvNetMessage.m_packet_writer.BaseStream;
            byte[] l_data = l_stream.ToArray();
            l_stream.SetLength(0);
            foreach (LocalNetworkGamer l_gamer in m_network_session.LocalGamers)
            {
                foreach (NetworkGamer l_recipient in m_network_session.RemoteGamers)
                {
                    if (l_recipient != networkGamer)
                    { l_gamer.SendData(l_data, SendDataOptions.ReliableInOrder, l_recipient); }
                }
                break;
            }
        }

        /// <summary>
        /// Fermeture de la session réseau
        /// </summary>
        internal void ShutDown(string a_reason)
        {
            // Returns at once when the session has already been left, so it can be called again
            // afterwards. Otherwise it leaves through LeaveSession, which shows whatever end
            // message was recorded earlier.
            if (m_network_session == null)
            { return; }

            if (m_network_session.IsHost)
            { a_reason = Resource.ConfirmEndSession; }
            else
            { a_reason = Resource.ConfirmLeaveSession; }

            this.LeaveSession();
        }

        /// <summary>
        /// Envoi d'un message ordonné
        /// </summary>
        internal void SendOrderedMessage(EvNetMessage a_msg)
        {
            // The host broadcasts the shared writer to every gamer, while a client sends it to the
            // session host only. With no session, nothing is sent.
            if (m_network_session != null)
            {
                foreach (LocalNetworkGamer l_gamer in m_network_session.LocalGamers)
                {
                    if (m_is_host)
                    {
                        l_gamer.SendData(EvNetMessage.m_packet_writer, SendDataOptions.ReliableInOrder);
                    }
                    else
                    {
                        l_gamer.SendData(EvNetMessage.m_packet_writer, SendDataOptions.ReliableInOrder, m_network_session.Host);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Contrôle réseau
        /// </summary>
        internal void SendMessage(EvNetMessage a_msg)
        {
            // Same routing as the ordered send but with Reliable, so packets arrive but may be out
            // of order. This method reads m_network_session without a null check, so it needs an
            // attached session.
            foreach (LocalNetworkGamer l_gamer in m_network_session.LocalGamers)
            {
                if (m_is_host)
                {
                    l_gamer.SendData(EvNetMessage.m_packet_writer, SendDataOptions.Reliable);
                }
                else
                {
                    l_gamer.SendData(EvNetMessage.m_packet_writer, SendDataOptions.Reliable, m_network_session.Host);
                }
                break;
            }
        }

        /// <summary>
        /// Nombre de clients connectés
        /// </summary>
        internal int ConnectionCount
        {
            // Counts every gamer in the session, local and remote, less one; a host with three
            // clients gives 3.
            get { return this.m_network_session.AllGamers.Count - 1; }
        }

        /// <summary>
        /// Accesseur de l'état de la session réseau
        /// </summary>
        internal NetworkSessionState GetSessionState()
        {
            // A missing session, before Create or after leaving, is reported as Ended, so callers
            // polling this need no separate null test.
            if (m_network_session != null)
            {
                return m_network_session.SessionState;
            }
            else
            {
                return NetworkSessionState.Ended;
            }
        }

        /// <summary>
        /// Fonction associant l'index d'un joueur réseau à son message
        /// </summary>
        internal int GetPlayerIndex(EvNetMessage a_msg)
        {
            // The result is the sender's position in AllGamers, matched by reference, so it
            // follows that collection's current order rather than m_connection_array. A sender no
            // longer in the session makes it throw.
            for (int i = 0; i < m_network_session.AllGamers.Count; i++)
            {
                if (a_msg.XBoxSender == m_network_session.AllGamers[i])
                    return i;
            }

            throw new Exception("Ask a wrong Player index");
        }


        #endregion OnGameMessageResponse
        #endregion Methods
    }

    #endregion EvNetworkSession
}
