// Stand-in for XNA 3.1: reads a received packet; LocalNetworkGamer.ReceiveData refills it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        public Vector3 ReadVector3()
        {
            float l_x = ReadSingle();
            float l_y = ReadSingle();
            float l_z = ReadSingle();
            return new Vector3(l_x, l_y, l_z);
        }

        /// <summary>Replaces the content with a packet, read from its start.</summary>
        internal void Fill(byte[] data)
        {
            MemoryStream l_stream = (MemoryStream)BaseStream;
            l_stream.SetLength(0);
            l_stream.Write(data, 0, data.Length);
            l_stream.Position = 0;
        }
    }
}
