// Stand-in for XNA 3.1: writes a packet into memory; LocalNetworkGamer.SendData takes its bytes
// and empties it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        public void Write(Vector3 value)
        {
            Write(value.X);
            Write(value.Y);
            Write(value.Z);
        }

        /// <summary>The packet written so far; the writer is emptied.</summary>
        internal byte[] TakeData()
        {
            Flush();
            MemoryStream l_stream = (MemoryStream)BaseStream;
            byte[] l_data = l_stream.ToArray();
            l_stream.SetLength(0);
            return l_data;
        }
    }
}
