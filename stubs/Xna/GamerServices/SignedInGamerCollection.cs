// Stand-in for XNA 3.1: the gamers signed in on this machine, also indexed by pad.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(params SignedInGamer[] gamers)
            : base(new List<SignedInGamer>(gamers))
        {
        }

        /// <summary>The gamer signed in on that pad, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer l_gamer in this)
                {
                    if (l_gamer.PlayerIndex == index)
                    {
                        return l_gamer;
                    }
                }
                return null;
            }
        }
    }
}
