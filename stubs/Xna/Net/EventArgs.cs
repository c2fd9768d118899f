// Stand-in for XNA 3.1: the event arguments of the network API.
using System;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public class GamerJoinedEventArgs : EventArgs
    {
        NetworkGamer m_gamer;

        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            m_gamer = gamer;
        }

        public NetworkGamer Gamer
        {
            get { return m_gamer; }
        }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        NetworkGamer m_gamer;

        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            m_gamer = gamer;
        }

        public NetworkGamer Gamer
        {
            get { return m_gamer; }
        }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        NetworkSessionEndReason m_end_reason;

        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            m_end_reason = endReason;
        }

        public NetworkSessionEndReason EndReason
        {
            get { return m_end_reason; }
        }
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
        SignedInGamer m_gamer;

        public InviteAcceptedEventArgs(SignedInGamer gamer)
        {
            m_gamer = gamer;
        }

        /// <summary>The local gamer who accepted the invitation.</summary>
        public SignedInGamer Gamer
        {
            get { return m_gamer; }
        }
    }
}
