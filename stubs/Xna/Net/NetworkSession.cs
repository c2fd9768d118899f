// Stand-in for XNA 3.1: a network session. For now sessions live in this process only: a created
// session holds the local signed-in gamer as host, a search finds nothing, a join fails with
// SessionNotFound, and packets reach the local gamers at once. Joins, departures and the end of the
// session are queued and their events raised by Update, as XNA does.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.StandIn;

namespace Microsoft.Xna.Framework.Net
{
    public sealed class NetworkSession : IDisposable
    {
        NetworkSessionType m_session_type;
        int m_max_gamers;
        NetworkSessionProperties m_properties;
        bool m_is_host;
        NetworkSessionState m_session_state = NetworkSessionState.Lobby;
        List<NetworkGamer> m_all_gamers = new List<NetworkGamer>();
        List<LocalNetworkGamer> m_local_gamers = new List<LocalNetworkGamer>();
        GamerCollection<NetworkGamer> m_all_gamers_view;
        GamerCollection<LocalNetworkGamer> m_local_gamers_view;
        NetworkGamer m_host;
        byte m_next_id;
        Queue<Action> m_pending_events = new Queue<Action>();

        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        internal NetworkSession(NetworkSessionType sessionType, int maxGamers, NetworkSessionProperties properties, bool isHost)
        {
            m_session_type = sessionType;
            m_max_gamers = maxGamers;
            m_properties = properties;
            m_is_host = isHost;
            m_all_gamers_view = new GamerCollection<NetworkGamer>(m_all_gamers);
            m_local_gamers_view = new GamerCollection<LocalNetworkGamer>(m_local_gamers);
        }

        #region Create, find, join

        /// <summary>Creates a session hosted by the local signed-in gamer; completes at once.</summary>
        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
            int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState)
        {
            StandInAsyncResult l_result = new StandInAsyncResult(callback, asyncState);
            NetworkSession l_session = new NetworkSession(sessionType, maxGamers, sessionProperties, true);
            foreach (SignedInGamer l_gamer in Gamer.SignedInGamers)
            {
                if (l_session.m_local_gamers.Count >= maxLocalGamers)
                {
                    break;
                }
                LocalNetworkGamer l_local = l_session.AddLocalGamer(l_gamer.Gamertag);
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

        /// <summary>Looks for sessions; none can be found yet. Completes at once.</summary>
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, int maxLocalGamers,
            NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            StandInAsyncResult l_result = new StandInAsyncResult(callback, asyncState);
            l_result.Complete(new AvailableNetworkSessionCollection(new List<AvailableNetworkSession>()), null, true);
            return l_result;
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return StandInAsyncResult.End<AvailableNetworkSessionCollection>(result);
        }

        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            throw new NetworkSessionJoinException("The session was not found.", NetworkSessionJoinError.SessionNotFound);
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return StandInAsyncResult.End<NetworkSession>(result);
        }

        public static NetworkSession JoinInvited(int maxLocalGamers)
        {
            throw new NetworkSessionJoinException("The session was not found.", NetworkSessionJoinError.SessionNotFound);
        }

        /// <summary>Not part of the XNA API: the guide's part when an invitation to the session
        /// hosted on this machine is accepted (the host's `invite` command). Raises InviteAccepted
        /// for the local gamer.</summary>
        public static void AcceptInvitationFromHost()
        {
            EventHandler<InviteAcceptedEventArgs> l_handler = InviteAccepted;
            if (l_handler != null)
            {
                l_handler(null, new InviteAcceptedEventArgs(Gamer.SignedInGamers[PlayerIndex.One]));
            }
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

        /// <summary>Raises the events queued since the last call.</summary>
        public void Update()
        {
            while (m_pending_events.Count > 0)
            {
                m_pending_events.Dequeue()();
            }
        }

        /// <summary>Returns a game in progress to the lobby.</summary>
        public void EndGame()
        {
            if (m_session_state == NetworkSessionState.Playing)
            {
                m_session_state = NetworkSessionState.Lobby;
            }
        }

        /// <summary>Leaves the session.</summary>
        public void Dispose()
        {
            m_session_state = NetworkSessionState.Ended;
        }

        #endregion

        #region Gamers and packets (also the entry points of a transport)

        internal LocalNetworkGamer AddLocalGamer(string gamertag)
        {
            LocalNetworkGamer l_gamer = new LocalNetworkGamer(this, m_next_id++, gamertag);
            m_local_gamers.Add(l_gamer);
            AddGamer(l_gamer);
            return l_gamer;
        }

        /// <summary>Adds a gamer to AllGamers; GamerJoined is raised by the next Update.</summary>
        internal void AddGamer(NetworkGamer gamer)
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
        internal void RemoveGamer(NetworkGamer gamer)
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
        internal void End(NetworkSessionEndReason reason)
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

        /// <summary>Delivers a packet to one gamer, or to every gamer when recipient is null.</summary>
        internal void Send(LocalNetworkGamer sender, byte[] data, NetworkGamer recipient)
        {
            if (recipient != null)
            {
                Deliver(sender, data, recipient);
                return;
            }
            foreach (NetworkGamer l_gamer in m_all_gamers)
            {
                Deliver(sender, data, l_gamer);
            }
        }

        void Deliver(LocalNetworkGamer sender, byte[] data, NetworkGamer recipient)
        {
            LocalNetworkGamer l_local = recipient as LocalNetworkGamer;
            if (l_local != null)
            {
                l_local.Enqueue(sender, data);
            }
            // A remote gamer is reached through a transport: none yet.
        }

        #endregion
    }
}
