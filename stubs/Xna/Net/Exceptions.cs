// Stand-in for XNA 3.1: the exceptions of the network API.
using System;

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkException : Exception
    {
        public NetworkException()
        {
        }

        public NetworkException(string message)
            : base(message)
        {
        }
    }

    public class NetworkSessionJoinException : NetworkException
    {
        NetworkSessionJoinError m_join_error;

        public NetworkSessionJoinException(string message, NetworkSessionJoinError joinError)
            : base(message)
        {
            m_join_error = joinError;
        }

        public NetworkSessionJoinError JoinError
        {
            get { return m_join_error; }
        }
    }
}
