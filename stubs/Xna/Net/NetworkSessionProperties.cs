// Stand-in for XNA 3.1: the eight integer properties that describe a session and filter a search.
using System;

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSessionProperties
    {
        int?[] m_values = new int?[8];

        public NetworkSessionProperties()
        {
        }

        public int? this[int index]
        {
            get { return m_values[index]; }
            set { m_values[index] = value; }
        }
    }
}
