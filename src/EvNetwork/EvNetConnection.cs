/*
 * Wraps an online session gamer, handing back both the gamer object and its byte Id in one call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace Evolution.EvNetwork
{
    class EvNetConnection
    {
        private NetworkGamer m_xbox_net_connection;

        public EvNetConnection(NetworkGamer a_net_connection)
        {
            m_xbox_net_connection = a_net_connection;
        }

        public NetworkGamer GetConnection(out Byte a_net_connection)
        {
            a_net_connection = m_xbox_net_connection.Id;
            return m_xbox_net_connection;
        }
    }
}
