// Stand-in for XNA 3.1: not part of the XNA API. Where the stand-in's network sessions meet: a
// created session listens on this machine (127.0.0.1) at Port; find, join and an accepted
// invitation look there and nowhere else.
using System;

namespace Microsoft.Xna.Framework.StandIn
{
    public static class NetworkSettings
    {
        /// <summary>The port used when XNA_STANDIN_NET_PORT does not give one.</summary>
        public const int DefaultPort = 31410;

        /// <summary>The loopback TCP port of the session hosted on this machine: the environment
        /// variable XNA_STANDIN_NET_PORT when it holds a port number, otherwise DefaultPort.</summary>
        public static int Port = ReadPort();

        static int ReadPort()
        {
            int l_port;
            string l_value = Environment.GetEnvironmentVariable("XNA_STANDIN_NET_PORT");
            if (int.TryParse(l_value, out l_port) && l_port > 0 && l_port < 65536)
            {
                return l_port;
            }
            return DefaultPort;
        }
    }
}
