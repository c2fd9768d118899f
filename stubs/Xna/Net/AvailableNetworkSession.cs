// Stand-in for XNA 3.1: a session found by NetworkSession.BeginFind, and the list of them. The
// stand-in finds at most one: the session hosted on this machine.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Net
{
    public sealed class AvailableNetworkSession
    {
        NetworkSessionType m_session_type;

        internal AvailableNetworkSession(NetworkSessionType sessionType)
        {
            m_session_type = sessionType;
        }

        internal NetworkSessionType SessionType
        {
            get { return m_session_type; }
        }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }

        public void Dispose()
        {
        }
    }
}
