// Stand-in for XNA 3.1: a network session between programs of this machine, over loopback TCP
// (see Connection). A created session listens on 127.0.0.1 at NetworkSettings.Port; find, join
// and an accepted invitation connect there and nowhere else. The host keeps the list of gamers:
// it answers joins, tells the clients who joins and leaves, and relays the packets between
// clients. Frames are read on background threads into a queue; Update handles them on the game
// thread, delivers the packets to the local gamers and raises GamerJoined, GamerLeft and
// SessionEnded, as XNA does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.StandIn;

namespace Microsoft.Xna.Framework.Net
{
    public sealed class NetworkSession : IDisposable
    {
        const byte ALL_GAMERS = 0xFF;
        const int PROPERTY_COUNT = 8;

        NetworkSessionType m_session_type;
        int m_max_gamers;
        NetworkSessionProperties m_properties;
        bool m_is_host;
        bool m_disposed;
        NetworkSessionState m_session_state = NetworkSessionState.Lobby;
        List<NetworkGamer> m_all_gamers = new List<NetworkGamer>();
        List<LocalNetworkGamer> m_local_gamers = new List<LocalNetworkGamer>();
        GamerCollection<NetworkGamer> m_all_gamers_view;
        GamerCollection<LocalNetworkGamer> m_local_gamers_view;
        NetworkGamer m_host;
        byte m_next_id;
        Queue<Action> m_pending_events = new Queue<Action>();
        ConcurrentQueue<Frame> m_incoming = new ConcurrentQueue<Frame>();
        // Host: the listener and the clients that joined. Client: the link to the host.
        TcpListener m_listener;
        List<Connection> m_clients = new List<Connection>();
        Connection m_server;

        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        internal NetworkSession(NetworkSessionType sessionType, int maxGamers, NetworkSessionProperties properties, bool isHost)
        {
            m_session_type = sessionType;
            m_max_gamers = maxGamers;
            m_properties = properties ?? new NetworkSessionProperties();
            m_is_host = isHost;
            m_all_gamers_view = new GamerCollection<NetworkGamer>(m_all_gamers);
            m_local_gamers_view = new GamerCollection<LocalNetworkGamer>(m_local_gamers);
        }

        #region Create, find, join

        /// <summary>Creates a session hosted by the local signed-in gamer, listening on this machine
        /// at NetworkSettings.Port. Completes at once; EndCreate throws a NetworkException when the
        /// port is taken (a session is already hosted here).</summary>
        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
            int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState)
        {
            // privateGamerSlots is ignored here, whereas XNA reserves that many slots for invited
            // gamers; maxGamers also gets no range check, unlike XNA, which limits it to 2 through
            // 31.
            StandInAsyncResult l_result = new StandInAsyncResult(callback, asyncState);
            NetworkSession l_session = new NetworkSession(sessionType, maxGamers, sessionProperties, true);
            try
            {
                l_session.Listen();
            }
            catch (SocketException e)
            {
                l_result.Complete(null, new NetworkException("The session could not be created: " + e.Message), true);
                return l_result;
            }
            foreach (SignedInGamer l_gamer in Gamer.SignedInGamers)
            {
                if (l_session.m_local_gamers.Count >= maxLocalGamers)
                {
                    break;
                }
                LocalNetworkGamer l_local = l_session.AddLocalGamer(l_session.m_next_id++, l_gamer.Gamertag);
                if (l_session.m_host == null)
                {
                    l_session.m_host = l_local;
                }
            }
            l_result.Complete(l_session, null, true);
            return l_result;
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return StandInAsyncResult.End<NetworkSession>(result);
        }

        /// <summary>Looks for the session hosted on this machine on a background thread: it is found
        /// when it is of this type, in the lobby, not full, and its properties equal every property
        /// the search gives.</summary>
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, int maxLocalGamers,
            NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            StandInAsyncResult l_result = new StandInAsyncResult(callback, asyncState);
            // The search covers only the loopback port of this machine, so it yields at most one
            // session, and maxLocalGamers is ignored; XNA searches the local network for
            // SystemLink and the online service for PlayerMatch, and can return many sessions.
            Task.Run(() =>
            {
                List<AvailableNetworkSession> l_found = new List<AvailableNetworkSession>();
                try
                {
                    if (QueryLocalHost(sessionType, searchProperties))
                    {
                        l_found.Add(new AvailableNetworkSession(sessionType));
                    }
                }
                catch (IOException)
                {
                }
                l_result.Complete(new AvailableNetworkSessionCollection(l_found), null, false);
            });
            return l_result;
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return StandInAsyncResult.End<AvailableNetworkSessionCollection>(result);
        }

        /// <summary>Joins a found session on a background thread.</summary>
        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            StandInAsyncResult l_result = new StandInAsyncResult(callback, asyncState);
            // availableSession is ignored: the join always goes to the host on this machine's
            // loopback port, and only the gamer signed in as PlayerIndex.One joins, whereas XNA
            // joins the signed-in gamers up to the maxLocalGamers given to the find.
            Task.Run(() =>
            {
                try
                {
                    l_result.Complete(JoinLocalHost(), null, false);
                }
                catch (NetworkException e)
                {
                    l_result.Complete(null, e, false);
                }
            });
            return l_result;
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return StandInAsyncResult.End<NetworkSession>(result);
        }

        /// <summary>Joins the session of the accepted invitation: the one hosted on this machine.</summary>
        public static NetworkSession JoinInvited(int maxLocalGamers)
        {
            // maxLocalGamers is ignored and only PlayerIndex.One joins; the session joined is
            // always the one hosted on this machine, not the session the accepted invitation
            // names, as it is in XNA.
            return JoinLocalHost();
        }

        /// <summary>Not part of the XNA API: the guide's part when an invitation to the session
        /// hosted on this machine is accepted (the `invite` command). Raises InviteAccepted
        /// for the local gamer.</summary>
        public static void AcceptInvitationFromHost()
        {
            EventHandler<InviteAcceptedEventArgs> l_handler = InviteAccepted;
            if (l_handler != null)
            {
                l_handler(null, new InviteAcceptedEventArgs(Gamer.SignedInGamers[PlayerIndex.One]));
            }
        }

        void Listen()
        {
            m_listener = new TcpListener(IPAddress.Loopback, NetworkSettings.Port);
            m_listener.Start();
            TcpListener l_listener = m_listener;
            ConcurrentQueue<Frame> l_incoming = m_incoming;
            Thread l_thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Connection.Accepted(l_listener.AcceptTcpClient()).StartReading(l_incoming);
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            });
            l_thread.IsBackground = true;
            l_thread.Name = "XNA stand-in network listener";
            l_thread.Start();
        }

        static bool QueryLocalHost(NetworkSessionType sessionType, NetworkSessionProperties searchProperties)
        {
            Connection l_link = Connection.ConnectToLocalHost();
            if (l_link == null)
            {
                return false;
            }
            try
            {
                l_link.Send(FrameKind.Query, null);
                Frame l_answer = l_link.ReceiveAnswer();
                if (l_answer == null || l_answer.Kind != FrameKind.Info)
                {
                    return false;
                }
                BinaryReader l_in = l_answer.Reader;
                NetworkSessionType l_type = (NetworkSessionType)l_in.ReadInt32();
                int l_max_gamers = l_in.ReadInt32();
                int l_gamer_count = l_in.ReadInt32();
                NetworkSessionState l_state = (NetworkSessionState)l_in.ReadInt32();
                NetworkSessionProperties l_properties = ReadProperties(l_in);
                if (l_type != sessionType || l_state != NetworkSessionState.Lobby || l_gamer_count >= l_max_gamers)
                {
                    return false;
                }
                for (int i = 0; searchProperties != null && i < PROPERTY_COUNT; i++)
                {
                    if (searchProperties[i].HasValue && searchProperties[i] != l_properties[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                l_link.Close();
            }
        }

        static NetworkSession JoinLocalHost()
        {
            Connection l_link = Connection.ConnectToLocalHost();
            if (l_link == null)
            {
                throw new NetworkSessionJoinException("The session was not found.", NetworkSessionJoinError.SessionNotFound);
            }
            string l_gamertag = Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
            l_link.Send(FrameKind.Join, (w) => w.Write(l_gamertag));
            Frame l_answer = l_link.ReceiveAnswer();
            if (l_answer == null || (l_answer.Kind != FrameKind.Accepted && l_answer.Kind != FrameKind.Refused))
            {
                l_link.Close();
                throw new NetworkSessionJoinException("The session did not answer.", NetworkSessionJoinError.SessionNotFound);
            }
            BinaryReader l_in = l_answer.Reader;
            if (l_answer.Kind == FrameKind.Refused)
            {
                l_link.Close();
                NetworkSessionJoinError l_error = (NetworkSessionJoinError)l_in.ReadInt32();
                throw new NetworkSessionJoinException("The session could not be joined: " + l_error + ".", l_error);
            }
            NetworkSessionType l_type = (NetworkSessionType)l_in.ReadInt32();
            int l_max_gamers = l_in.ReadInt32();
            NetworkSessionState l_state = (NetworkSessionState)l_in.ReadInt32();
            NetworkSession l_session = new NetworkSession(l_type, l_max_gamers, ReadProperties(l_in), false);
            l_session.m_session_state = l_state;
            byte l_host_id = l_in.ReadByte();
            byte l_own_id = l_in.ReadByte();
            int l_count = l_in.ReadInt32();
            for (int i = 0; i < l_count; i++)
            {
                byte l_id = l_in.ReadByte();
                string l_tag = l_in.ReadString();
                NetworkGamer l_gamer = l_id == l_own_id ? l_session.AddLocalGamer(l_id, l_tag) : l_session.AddRemoteGamer(l_id, l_tag);
                if (l_id == l_host_id)
                {
                    l_session.m_host = l_gamer;
                }
            }
            l_session.m_server = l_link;
            l_link.StartReading(l_session.m_incoming);
            return l_session;
        }

        static void WriteProperties(BinaryWriter writer, NetworkSessionProperties properties)
        {
            for (int i = 0; i < PROPERTY_COUNT; i++)
            {
                writer.Write(properties[i].HasValue);
                writer.Write(properties[i] ?? 0);
            }
        }

        static NetworkSessionProperties ReadProperties(BinaryReader reader)
        {
            NetworkSessionProperties l_properties = new NetworkSessionProperties();
            for (int i = 0; i < PROPERTY_COUNT; i++)
            {
                bool l_has_value = reader.ReadBoolean();
                int l_value = reader.ReadInt32();
                l_properties[i] = l_has_value ? l_value : (int?)null;
            }
            return l_properties;
        }

        #endregion

        #region Session state

        public GamerCollection<NetworkGamer> AllGamers
        {
            get { return m_all_gamers_view; }
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers
        {
            get { return m_local_gamers_view; }
        }

        public GamerCollection<NetworkGamer> RemoteGamers
        {
            get { return new GamerCollection<NetworkGamer>(m_all_gamers.FindAll((g) => !g.IsLocal)); }
        }

        public NetworkGamer Host
        {
            get { return m_host; }
        }

        public bool IsHost
        {
            get { return m_is_host; }
        }

        public int MaxGamers
        {
            get { return m_max_gamers; }
        }

        public NetworkSessionState SessionState
        {
            get { return m_session_state; }
        }

        /// <summary>Handles what the other programs sent since the last call (joins, departures,
        /// packets, the end of the session), then raises the events queued.</summary>
        public void Update()
        {
            if (m_disposed)
            {
                return;
            }
            Frame l_frame;
            while (m_incoming.TryDequeue(out l_frame))
            {
                if (m_is_host)
                {
                    HandleHostFrame(l_frame);
                }
                else
                {
                    HandleClientFrame(l_frame);
                }
            }
            while (m_pending_events.Count > 0)
            {
                m_pending_events.Dequeue()();
            }
        }

        /// <summary>Returns a game in progress to the lobby (the host's call, followed by every machine).</summary>
        public void EndGame()
        {
            if (m_session_state == NetworkSessionState.Playing)
            {
                m_session_state = NetworkSessionState.Lobby;
                if (m_is_host)
                {
                    SendToClients(FrameKind.State, (w) => w.Write((int)m_session_state));
                }
            }
        }

        /// <summary>Leaves the session. When the host leaves, the session ends for every machine
        /// (HostEndedSession); when a client leaves, the others see its gamer leave.</summary>
        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            if (m_is_host)
            {
                if (m_session_state != NetworkSessionState.Ended)
                {
                    SendToClients(FrameKind.Ended, (w) => w.Write((int)NetworkSessionEndReason.HostEndedSession));
                }
                foreach (Connection l_client in m_clients)
                {
                    l_client.Close();
                }
                m_clients.Clear();
                if (m_listener != null)
                {
                    m_listener.Stop();
                    m_listener.Dispose();
                }
            }
            else if (m_server != null)
            {
                m_server.Close();
            }
            m_session_state = NetworkSessionState.Ended;
        }

        #endregion

        #region Frames from the other programs (game thread, in Update)

        void HandleHostFrame(Frame frame)
        {
            Connection l_link = frame.Connection;
            if (frame.Reader == null)
            {
                if (m_clients.Remove(l_link))
                {
                    RemoveGamer(l_link.Gamer);
                    SendToClients(FrameKind.GamerLeft, (w) => w.Write(l_link.Gamer.Id));
                }
                l_link.Close();
                return;
            }
            BinaryReader l_in = frame.Reader;
            switch (frame.Kind)
            {
                case FrameKind.Query:
                    l_link.Send(FrameKind.Info, (w) =>
                    {
                        w.Write((int)m_session_type);
                        w.Write(m_max_gamers);
                        w.Write(m_all_gamers.Count);
                        w.Write((int)m_session_state);
                        WriteProperties(w, m_properties);
                    });
                    l_link.Close();
                    break;

                case FrameKind.Join:
                    AnswerJoin(l_link, l_in.ReadString());
                    break;

                case FrameKind.Data:
                    if (l_link.Gamer == null)
                    {
                        break;
                    }
                    l_in.ReadByte();
                    byte l_recipient = l_in.ReadByte();
                    byte[] l_data = l_in.ReadBytes(l_in.ReadInt32());
                    Route(l_link.Gamer, l_data, l_recipient, l_link);
                    break;
            }
        }

        void AnswerJoin(Connection link, string gamertag)
        {
            NetworkSessionJoinError? l_error = null;
            if (m_session_state != NetworkSessionState.Lobby)
            {
                l_error = NetworkSessionJoinError.SessionNotJoinable;
            }
            else if (m_all_gamers.Count >= m_max_gamers)
            {
                l_error = NetworkSessionJoinError.SessionFull;
            }
            if (l_error.HasValue)
            {
                link.Send(FrameKind.Refused, (w) => w.Write((int)l_error.Value));
                link.Close();
                return;
            }
            NetworkGamer l_gamer = new NetworkGamer(this, m_next_id++, gamertag, false);
            link.Gamer = l_gamer;
            List<NetworkGamer> l_gamers = new List<NetworkGamer>(m_all_gamers);
            l_gamers.Add(l_gamer);
            link.Send(FrameKind.Accepted, (w) =>
            {
                w.Write((int)m_session_type);
                w.Write(m_max_gamers);
                w.Write((int)m_session_state);
                WriteProperties(w, m_properties);
                w.Write(m_host.Id);
                w.Write(l_gamer.Id);
                w.Write(l_gamers.Count);
                foreach (NetworkGamer l_each in l_gamers)
                {
                    w.Write(l_each.Id);
                    w.Write(l_each.Gamertag);
                }
            });
            SendToClients(FrameKind.GamerJoined, (w) => { w.Write(l_gamer.Id); w.Write(gamertag); });
            m_clients.Add(link);
            AddGamer(l_gamer);
        }

        void HandleClientFrame(Frame frame)
        {
            if (frame.Reader == null)
            {
                if (m_session_state != NetworkSessionState.Ended)
                {
                    End(NetworkSessionEndReason.Disconnected);
                }
                return;
            }
            BinaryReader l_in = frame.Reader;
            switch (frame.Kind)
            {
                case FrameKind.GamerJoined:
                    byte l_id = l_in.ReadByte();
                    AddRemoteGamer(l_id, l_in.ReadString());
                    break;

                case FrameKind.GamerLeft:
                    NetworkGamer l_gone = FindGamer(l_in.ReadByte());
                    if (l_gone != null)
                    {
                        RemoveGamer(l_gone);
                    }
                    break;

                case FrameKind.Data:
                    NetworkGamer l_sender = FindGamer(l_in.ReadByte());
                    byte l_recipient = l_in.ReadByte();
                    byte[] l_data = l_in.ReadBytes(l_in.ReadInt32());
                    if (l_sender != null)
                    {
                        Route(l_sender, l_data, l_recipient, null);
                    }
                    break;

                case FrameKind.State:
                    m_session_state = (NetworkSessionState)l_in.ReadInt32();
                    break;

                case FrameKind.Ended:
                    if (m_session_state != NetworkSessionState.Ended)
                    {
                        End((NetworkSessionEndReason)l_in.ReadInt32());
                    }
                    break;
            }
        }

        #endregion

        #region Gamers and packets

        LocalNetworkGamer AddLocalGamer(byte id, string gamertag)
        {
            LocalNetworkGamer l_gamer = new LocalNetworkGamer(this, id, gamertag);
            m_local_gamers.Add(l_gamer);
            AddGamer(l_gamer);
            return l_gamer;
        }

        NetworkGamer AddRemoteGamer(byte id, string gamertag)
        {
            NetworkGamer l_gamer = new NetworkGamer(this, id, gamertag, false);
            AddGamer(l_gamer);
            return l_gamer;
        }

        NetworkGamer FindGamer(byte id)
        {
            foreach (NetworkGamer l_gamer in m_all_gamers)
            {
                if (l_gamer.Id == id)
                {
                    return l_gamer;
                }
            }
            return null;
        }

        /// <summary>Adds a gamer to AllGamers; GamerJoined is raised by the next Update.</summary>
        void AddGamer(NetworkGamer gamer)
        {
            m_all_gamers.Add(gamer);
            m_pending_events.Enqueue(delegate
            {
                EventHandler<GamerJoinedEventArgs> l_handler = GamerJoined;
                if (l_handler != null)
                {
                    l_handler(this, new GamerJoinedEventArgs(gamer));
                }
            });
        }

        /// <summary>Removes a gamer from AllGamers; GamerLeft is raised by the next Update.</summary>
        void RemoveGamer(NetworkGamer gamer)
        {
            m_all_gamers.Remove(gamer);
            m_pending_events.Enqueue(delegate
            {
                EventHandler<GamerLeftEventArgs> l_handler = GamerLeft;
                if (l_handler != null)
                {
                    l_handler(this, new GamerLeftEventArgs(gamer));
                }
            });
        }

        /// <summary>Ends the session; SessionEnded is raised by the next Update.</summary>
        void End(NetworkSessionEndReason reason)
        {
            m_session_state = NetworkSessionState.Ended;
            m_pending_events.Enqueue(delegate
            {
                EventHandler<NetworkSessionEndedEventArgs> l_handler = SessionEnded;
                if (l_handler != null)
                {
                    l_handler(this, new NetworkSessionEndedEventArgs(reason));
                }
            });
        }

        /// <summary>A local gamer's packet, to one gamer or to every gamer (itself too) when recipient is null.</summary>
        internal void Send(LocalNetworkGamer sender, byte[] data, NetworkGamer recipient)
        {
            if (m_disposed)
            {
                return;
            }
            byte l_recipient = recipient == null ? ALL_GAMERS : recipient.Id;
            if (m_is_host)
            {
                Route(sender, data, l_recipient, null);
                return;
            }
            DeliverLocally(sender, data, l_recipient);
            if (recipient == null || !recipient.IsLocal)
            {
                if (m_server != null)
                {
                    m_server.Send(FrameKind.Data, (w) => WriteData(w, sender, data, l_recipient));
                }
            }
        }

        /// <summary>Delivers a packet to the local gamers it is for and, on the host, passes it on
        /// to the clients it is for (not back to the client it came from).</summary>
        void Route(NetworkGamer sender, byte[] data, byte recipient, Connection from)
        {
            DeliverLocally(sender, data, recipient);
            if (!m_is_host)
            {
                return;
            }
            foreach (Connection l_client in m_clients)
            {
                if (l_client != from && (recipient == ALL_GAMERS || recipient == l_client.Gamer.Id))
                {
                    l_client.Send(FrameKind.Data, (w) => WriteData(w, sender, data, recipient));
                }
            }
        }

        void DeliverLocally(NetworkGamer sender, byte[] data, byte recipient)
        {
            foreach (LocalNetworkGamer l_local in m_local_gamers)
            {
                if (recipient == ALL_GAMERS || recipient == l_local.Id)
                {
                    l_local.Enqueue(sender, data);
                }
            }
        }

        static void WriteData(BinaryWriter writer, NetworkGamer sender, byte[] data, byte recipient)
        {
            writer.Write(sender.Id);
            writer.Write(recipient);
            writer.Write(data.Length);
            writer.Write(data);
        }

        void SendToClients(FrameKind kind, Action<BinaryWriter> fill)
        {
            foreach (Connection l_client in m_clients)
            {
                l_client.Send(kind, fill);
            }
        }

        #endregion
    }
}
