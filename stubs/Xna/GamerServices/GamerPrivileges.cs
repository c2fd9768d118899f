// Stand-in for XNA 3.1: what a signed-in gamer may do online.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public sealed class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        public bool AllowOnlineSessions
        {
            get { return true; }
        }
    }
}
