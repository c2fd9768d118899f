// Stand-in for XNA 3.1: a gamer of this machine in a network session, who sends and receives
// packets.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Net
{
    public sealed class LocalNetworkGamer : NetworkGamer
    {
        readonly Queue<KeyValuePair<NetworkGamer, byte[]>> m_inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        internal LocalNetworkGamer(NetworkSession session, byte id, string gamertag)
            : base(session, id, gamertag, true)
        {
        }

        public bool IsDataAvailable
        {
            get { return m_inbox.Count > 0; }
        }

        /// <summary>Sends the writer's packet to every gamer of the session (this one too); the writer is emptied.</summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            Session.Send(this, data.TakeData(), null);
        }

        /// <summary>Sends the writer's packet to one gamer; the writer is emptied.</summary>
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            Session.Send(this, data.TakeData(), recipient);
        }

        /// <summary>Sends the bytes to one gamer.</summary>
        public void SendData(byte[] data, SendDataOptions options, NetworkGamer recipient)
        {
            Session.Send(this, data, recipient);
        }

        /// <summary>Puts the oldest packet into the reader; sender is that gamer's entry in AllGamers.</summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> l_packet = m_inbox.Dequeue();
            data.Fill(l_packet.Value);
            sender = l_packet.Key;
            return l_packet.Value.Length;
        }

        /// <summary>Called by the session when a packet reaches this gamer.</summary>
        internal void Enqueue(NetworkGamer sender, byte[] data)
        {
            m_inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(sender, data));
        }
    }
}
