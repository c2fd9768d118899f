// Stand-in for XNA 3.1: not part of the XNA API. One loopback TCP link between two programs of
// this machine that share a session. It carries frames: a length (int32), a kind (byte) and the
// kind's fields. A background thread reads the frames into the session's queue; the session
// handles them in NetworkSession.Update, on the game thread. TCP keeps every frame reliable and
// in order.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Xna.Framework.StandIn;

namespace Microsoft.Xna.Framework.Net
{
    internal enum FrameKind : byte
    {
        /// <summary>Finder to host: describe the session. Host: Info.</summary>
        Query,
        /// <summary>Host to finder: type, max gamers, gamer count, state, the 8 properties.</summary>
        Info,
        /// <summary>Joiner to host: gamertag. Host: Accepted or Refused.</summary>
        Join,
        /// <summary>Host to joiner: type, max gamers, state, properties, host id, own id, the gamers (id, gamertag).</summary>
        Accepted,
        /// <summary>Host to joiner: the NetworkSessionJoinError.</summary>
        Refused,
        /// <summary>Host to clients: a gamer (id, gamertag) joined.</summary>
        GamerJoined,
        /// <summary>Host to clients: a gamer (id) left.</summary>
        GamerLeft,
        /// <summary>Either way: sender id, recipient id (0xFF: everyone), the packet.</summary>
        Data,
        /// <summary>Host to clients: the session state changed.</summary>
        State,
        /// <summary>Host to clients: the session ended, with its NetworkSessionEndReason.</summary>
        Ended,
    }

    /// <summary>A frame read from a connection; Reader is null when the connection closed.</summary>
    internal sealed class Frame
    {
        public Connection Connection;
        public FrameKind Kind;
        public BinaryReader Reader;
    }

    internal sealed class Connection
    {
        /// <summary>How long a finder or a joiner waits for the host's answer.</summary>
        static readonly TimeSpan s_answer_time = TimeSpan.FromSeconds(10);

        readonly TcpClient m_client;
        readonly NetworkStream m_stream;
        readonly object m_write_lock = new object();
        volatile bool m_closed;

        /// <summary>The remote gamer reached through this connection (host side).</summary>
        public NetworkGamer Gamer;

        Connection(TcpClient client)
        {
            m_client = client;
            m_client.NoDelay = true;
            m_stream = m_client.GetStream();
        }

        /// <summary>Connects to the session hosted on this machine, or returns null when none listens.</summary>
        public static Connection ConnectToLocalHost()
        {
            TcpClient l_client = new TcpClient(AddressFamily.InterNetwork);
            try
            {
                l_client.Connect(IPAddress.Loopback, NetworkSettings.Port);
            }
            catch (SocketException)
            {
                l_client.Dispose();
                return null;
            }
            return new Connection(l_client);
        }

        public static Connection Accepted(TcpClient client)
        {
            return new Connection(client);
        }

        public bool IsClosed
        {
            get { return m_closed; }
        }

        /// <summary>Writes a frame: the kind, then what fill writes. False when the link is gone.</summary>
        public bool Send(FrameKind kind, Action<BinaryWriter> fill)
        {
            MemoryStream l_body = new MemoryStream();
            BinaryWriter l_writer = new BinaryWriter(l_body);
            l_writer.Write(0);
            l_writer.Write((byte)kind);
            if (fill != null)
            {
                fill(l_writer);
            }
            l_writer.Flush();
            byte[] l_bytes = l_body.ToArray();
            BitConverter.TryWriteBytes(new Span<byte>(l_bytes, 0, 4), l_bytes.Length - 4);
            lock (m_write_lock)
            {
                if (m_closed)
                {
                    return false;
                }
                try
                {
                    m_stream.Write(l_bytes, 0, l_bytes.Length);
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
                catch (ObjectDisposedException)
                {
                    return false;
                }
            }
        }

        /// <summary>Reads one frame, waiting for it; null when the link closed.</summary>
        public Frame Receive()
        {
            try
            {
                byte[] l_length = ReadExactly(4);
                if (l_length == null)
                {
                    return null;
                }
                byte[] l_body = ReadExactly(BitConverter.ToInt32(l_length, 0));
                if (l_body == null || l_body.Length == 0)
                {
                    return null;
                }
                Frame l_frame = new Frame();
                l_frame.Connection = this;
                l_frame.Kind = (FrameKind)l_body[0];
                l_frame.Reader = new BinaryReader(new MemoryStream(l_body, 1, l_body.Length - 1));
                return l_frame;
            }
            catch (IOException)
            {
                return null;
            }
            catch (ObjectDisposedException)
            {
                return null;
            }
        }

        /// <summary>Reads one frame on the calling thread, giving up after a while (finder, joiner).</summary>
        public Frame ReceiveAnswer()
        {
            m_stream.ReadTimeout = (int)s_answer_time.TotalMilliseconds;
            Frame l_frame = Receive();
            m_stream.ReadTimeout = Timeout.Infinite;
            return l_frame;
        }

        byte[] ReadExactly(int count)
        {
            byte[] l_data = new byte[count];
            int l_read = 0;
            while (l_read < count)
            {
                int l_got = m_stream.Read(l_data, l_read, count - l_read);
                if (l_got <= 0)
                {
                    return null;
                }
                l_read += l_got;
            }
            return l_data;
        }

        /// <summary>Starts the background thread that puts every frame into the queue, then a
        /// frame with a null Reader when the link closes.</summary>
        public void StartReading(ConcurrentQueue<Frame> queue)
        {
            Thread l_thread = new Thread(() =>
            {
                Frame l_frame;
                while ((l_frame = Receive()) != null)
                {
                    queue.Enqueue(l_frame);
                }
                Frame l_closed = new Frame();
                l_closed.Connection = this;
                queue.Enqueue(l_closed);
            });
            l_thread.IsBackground = true;
            l_thread.Name = "XNA stand-in network reader";
            l_thread.Start();
        }

        public void Close()
        {
            lock (m_write_lock)
            {
                m_closed = true;
            }
            m_client.Dispose();
        }
    }
}
