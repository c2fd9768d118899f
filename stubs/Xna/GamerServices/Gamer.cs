// Stand-in for XNA 3.1: a gamer, and the gamers signed in on this machine.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static SignedInGamerCollection s_signed_in_gamers;
        string m_gamertag;

        internal Gamer(string gamertag)
        {
            m_gamertag = gamertag;
        }

        public string Gamertag
        {
            get { return m_gamertag; }
        }

        /// <summary>One gamer, named after the user account, signed in on pad One.</summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get
            {
                if (s_signed_in_gamers == null)
                {
                    s_signed_in_gamers = new SignedInGamerCollection(new SignedInGamer(Environment.UserName, PlayerIndex.One));
                }
                return s_signed_in_gamers;
            }
        }
    }
}
