// Stand-in for XNA 3.1: a gamer signed in on a pad, signed in to the online service with online
// privileges.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public sealed class SignedInGamer : Gamer
    {
        PlayerIndex m_player_index;
        GamerPrivileges m_privileges = new GamerPrivileges();

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
            : base(gamertag)
        {
            m_player_index = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return m_player_index; }
        }

        public bool IsSignedInToLive
        {
            get { return true; }
        }

        public GamerPrivileges Privileges
        {
            get { return m_privileges; }
        }
    }
}
