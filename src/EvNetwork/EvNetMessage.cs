/*
 * Reads and writes network packet data through one static PacketWriter and PacketReader shared by
 * every instance. Writes always append to that shared writer, whichever constructor was used.
 * Reads work only on an instance built with a sending NetworkGamer and otherwise throw
 * NullReferenceException. Nothing here loads the reader, so reads return whatever data was last
 * received into m_packet_reader, and values must be read back in the order they were written.
 */
#region Using Statements
using System;
using Evolution.EvHelpers;
using Evolution.EvGame.EvParty;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework;
#endregion

namespace Evolution.EvNetwork
{
    /// <summary>
    /// Accessor for receiving datas. does a local reception or 
    /// a network message reception.
    /// </summary>
    class EvNetMessage
    {
        /// <summary>
        /// Ignores the network type and leaves m_msg_sender null, so this instance can write, but
        /// every read or XBoxSender call throws.
        /// </summary>
        public EvNetMessage( EvPartyGlobal.EvPartyNetworkType a_network_type ) {}

        public EvNetMessage(NetworkGamer a_sender)
        {
            m_msg_sender = a_sender;
        }

        #region Attributes and Accessors
        private NetworkGamer m_msg_sender;

        /// <summary>
        /// Static, so every instance appends to the same outgoing data.
        /// </summary>
        public static PacketWriter m_packet_writer = new PacketWriter();
        public static PacketReader m_packet_reader = new PacketReader();

        /// <summary>
        /// Throws instead of returning null when no sender was given.
        /// </summary>
        public NetworkGamer XBoxSender
        {
            get
            {
                if( m_msg_sender != null )
                    return m_msg_sender;

                throw new NullReferenceException("no network message");
            }
        }
        #endregion

        #region Read Data
        /// <summary>
        /// read a boolean from the local data acquisition or from
        /// a network packet.
        /// </summary>
        public bool ReadBoolean()
        {
            // The sender is only checked for presence; the data comes from the shared reader, not
            // from that gamer.
            if( m_msg_sender != null )
                return m_packet_reader.ReadBoolean();

            throw new NullReferenceException("no network message");
        }

        /// <summary>
        /// read an int from the local data acquisition or from
        /// a network packet.
        /// </summary>
        public int ReadInt()
        {
            // Same as ReadInt32: both read a four-byte integer from the shared reader.
            if (m_msg_sender != null)
                
                return m_packet_reader.ReadInt32();

            throw new NullReferenceException("not network message");
        }

        /// <summary>
        /// read an int32 from the local data acquisition or from
        /// a network packet.
        /// </summary>
        public int ReadInt32()
        {
            if (m_msg_sender != null)
                return m_packet_reader.ReadInt32();

            throw new NullReferenceException("no network message");
        }

                        /// <summary>
        /// read a float from the local data acquisition or from
        /// a network packet.
        /// </summary>
        public float ReadSingle()
        {
            // Reads a four-byte float, pairing with Write(float).
            if (m_msg_sender != null)
                return m_packet_reader.ReadSingle();

            throw new NullReferenceException("no newtork message");
        }


        /// <summary>
        /// read a string from the local data acquisition or from
        /// a network packet.
        /// </summary>
        public string ReadString()
        {
            if (m_msg_sender != null)
                return m_packet_reader.ReadString();

            throw new NullReferenceException("no network message");
        }

        /// <summary>
        /// read a vector3 from the local data acquisition or from
        /// a network packet.
        /// </summary>
        public Vector3 ReadVector3()
        {
            if (m_msg_sender != null)
                return m_packet_reader.ReadVector3();

            throw new NullReferenceException("no network message");
        }
        #endregion

        #region Write data

        /// <summary>
        /// setup the data to write
        /// </summary>
        public void Write( bool a_data )
        {
            // No sender check: writes are allowed on any instance.
            m_packet_writer.Write(a_data);
        }

        /// <summary>
        /// write an int data.
        /// </summary>
        public void Write(int a_data)
        {
            m_packet_writer.Write(a_data);
        }

        public void Write(float a_data)
        {
            m_packet_writer.Write(a_data);
        }
        
        public void Write(string a_data)
        {
            m_packet_writer.Write(a_data);
        }

        public void Write(Vector3 a_data)
        {
            m_packet_writer.Write(a_data);
        }
        #endregion
    }
}
