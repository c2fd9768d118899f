// Stand-in for XNA 3.1: a gamer in a network session.
using System;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkGamer : Gamer
    {
        NetworkSession m_session;
        byte m_id;
        bool m_is_local;

        internal NetworkGamer(NetworkSession session, byte id, string gamertag, bool isLocal)
            : base(gamertag)
        {
            m_session = session;
            m_id = id;
            m_is_local = isLocal;
        }

        /// <summary>The gamer's number in the session, unique within it.</summary>
        public byte Id
        {
            get { return m_id; }
        }

        public bool IsLocal
        {
            get { return m_is_local; }
        }

        internal NetworkSession Session
        {
            get { return m_session; }
        }
    }
}
