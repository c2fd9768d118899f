using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.StandIn;

namespace Evolution.Tests
{
    /// <summary>
    /// What the network tests share: a free loopback port, a script that waits for the other
    /// machine while the game runs on, a second program of the game, and packets written and read
    /// as the game's messages are (ints and strings after the message kind).
    /// </summary>
    static class NetworkRun
    {
        public static readonly string Gamertag = Gamer.SignedInGamers[PlayerIndex.One].Gamertag;

        /// <summary>A free port, taken by this process's sessions; the second program gets it too.</summary>
        public static int UseFreePort()
        {
            TcpListener l_listener = new TcpListener(IPAddress.Loopback, 0);
            l_listener.Start();
            int l_port = ((IPEndPoint)l_listener.LocalEndpoint).Port;
            l_listener.Stop();
            NetworkSettings.Port = l_port;
            return l_port;
        }

        /// <summary>Input commands, actions and conditions, in order. While a condition is false the
        /// game runs on at about real time (a frame every few milliseconds).</summary>
        public class Script : TextReader
        {
            readonly Queue<object> m_items = new Queue<object>();
            public readonly StringWriter Output = new StringWriter();

            public Script Do(string a_commands)
            {
                foreach (string l_line in a_commands.Split('\n', StringSplitOptions.RemoveEmptyEntries))
                    m_items.Enqueue(l_line);
                return this;
            }

            public Script Then(Action an_action)
            {
                m_items.Enqueue(an_action);
                return this;
            }

            public Script Until(string a_what, Func<bool> a_condition)
            {
                m_items.Enqueue(new KeyValuePair<string, Func<bool>>(a_what, a_condition));
                return this;
            }

            /// <summary>Waits until the game itself has printed the text.</summary>
            public Script UntilShown(string a_text)
            {
                return Until("the game shows " + a_text, () => Output.ToString().Contains(a_text));
            }

            /// <summary>True when the last frame the game printed holds the text.</summary>
            public bool Showing(string a_text)
            {
                string l_all = Output.ToString();
                int l_last = l_all.LastIndexOf("--- frame ");
                return l_last >= 0 && l_all.IndexOf(a_text, l_last) >= 0;
            }

            public override string ReadLine()
            {
                while (m_items.Count > 0)
                {
                    object l_item = m_items.Peek();
                    if (l_item is string)
                        return (string)m_items.Dequeue();
                    if (l_item is Action)
                    {
                        m_items.Dequeue();
                        ((Action)l_item)();
                        continue;
                    }
                    KeyValuePair<string, Func<bool>> l_wait = (KeyValuePair<string, Func<bool>>)l_item;
                    if (l_wait.Value())
                    {
                        m_items.Dequeue();
                        m_start = DateTime.MinValue;
                        continue;
                    }
                    if (m_start == DateTime.MinValue)
                        m_start = DateTime.UtcNow;
                    if (DateTime.UtcNow - m_start > TimeSpan.FromSeconds(60))
                        throw new TimeoutException("waited in vain for: " + l_wait.Key);
                    Thread.Sleep(5);
                    return "wait 0.01";
                }
                return null;
            }

            DateTime m_start = DateTime.MinValue;
        }

        /// <summary>Runs the game on the script, with the marketplace paid, and gives back its frames.</summary>
        public static List<GameRun.Frame> PlayPaid(Script a_script)
        {
            Guide.SimulateTrialMode = false;
            try
            {
                return GameRun.Play(a_script, a_script.Output);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        /// <summary>The game's commands from the splash screen to the Play Link menu (paid).</summary>
        public const string ToPlayLink = "wait 1\npad A\nwait 2.5\nkey Down\nkey Enter\nwait 1.5\n";

        /// <summary>A second program of the game, as `dotnet Evolution.dll` starts it, on this port.</summary>
        public class OtherProgram : IDisposable
        {
            readonly Process m_process;
            readonly StringBuilder m_output = new StringBuilder();

            public OtherProgram(int a_port, string a_commands)
            {
                ProcessStartInfo l_start = new ProcessStartInfo("dotnet");
                l_start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Evolution.dll"));
                l_start.RedirectStandardInput = true;
                l_start.RedirectStandardOutput = true;
                l_start.Environment["XNA_STANDIN_NET_PORT"] = a_port.ToString();
                l_start.Environment["XDG_DATA_HOME"] = Path.Combine(Path.GetTempPath(), "evolution-tests-" + Guid.NewGuid().ToString("N"));
                m_process = Process.Start(l_start);
                m_process.OutputDataReceived += (s, e) => { lock (m_output) m_output.AppendLine(e.Data); };
                m_process.BeginOutputReadLine();
                Send(a_commands);
            }

            public void Send(string a_commands)
            {
                m_process.StandardInput.Write(a_commands);
                m_process.StandardInput.Flush();
            }

            public string Output
            {
                get { lock (m_output) return m_output.ToString(); }
            }

            public void Dispose()
            {
                m_process.StandardInput.Close();
                if (!m_process.WaitForExit(10000))
                    m_process.Kill();
                m_process.Dispose();
            }
        }

        /// <summary>Sends a message of the game's kind: the kind, then ints and strings.</summary>
        public static void Send(NetworkSession a_session, NetworkGamer a_to, params object[] a_fields)
        {
            PacketWriter l_writer = new PacketWriter();
            foreach (object l_field in a_fields)
            {
                if (l_field is string)
                    l_writer.Write((string)l_field);
                else if (l_field is bool)
                    l_writer.Write((bool)l_field);
                else
                    l_writer.Write((int)l_field);
            }
            a_session.LocalGamers[0].SendData(l_writer, SendDataOptions.ReliableInOrder, a_to);
        }

        /// <summary>Pumps the session; the next packet from another machine, or null.</summary>
        public static PacketReader Receive(NetworkSession a_session)
        {
            a_session.Update();
            LocalNetworkGamer l_gamer = a_session.LocalGamers[0];
            while (l_gamer.IsDataAvailable)
            {
                PacketReader l_reader = new PacketReader();
                NetworkGamer l_sender;
                l_gamer.ReceiveData(l_reader, out l_sender);
                if (!l_sender.IsLocal)
                    return l_reader;
            }
            return null;
        }
    }
}
