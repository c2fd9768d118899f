// Stand-in for XNA 3.1: not part of the XNA API. The settings of the headless host that
// replaces the window, the keyboard, the game pads and the screen: where commands are read
// from, where frames are printed, whether time is real or simulated, where user data lives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.StandIn
{
    public static class Host
    {
        /// <summary>Where the input commands are read, one a line (standard input by default).</summary>
        public static TextReader Input = Console.In;

        /// <summary>Where each changed frame is printed (standard output by default).</summary>
        public static TextWriter Output = Console.Out;

        /// <summary>True: frames are paced at about 60 a second of real time. False: each frame
        /// advances the clock by FrameTime at once (tests).</summary>
        public static bool RealTime = true;

        public static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        /// <summary>The folder under which storage devices keep their containers.</summary>
        public static string UserDataFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "EvolutionPetanque");
    }

    /// <summary>What the stand-in SpriteBatch drew during the current frame, printed when it changes.</summary>
    public static class FrameLog
    {
        static List<string> s_current = new List<string>();
        static List<string> s_last = new List<string>();
        static readonly object s_lock = new object();

        /// <summary>Called by SpriteBatch.DrawString. A line break prints as \n, so each item keeps one line.</summary>
        public static void RecordString(string text)
        {
            lock (s_lock) s_current.Add("\"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"");
        }

        /// <summary>Called by SpriteBatch.Draw for a texture that has an asset name.</summary>
        public static void RecordTexture(string name)
        {
            lock (s_lock) s_current.Add("[" + name + "]");
        }

        /// <summary>Called by the game loop after each frame: prints the frame if it differs from the last printed.</summary>
        public static void EndFrame(long frame, TimeSpan time)
        {
            List<string> l_frame;
            lock (s_lock)
            {
                l_frame = s_current;
                s_current = new List<string>();
                if (l_frame.SequenceEqual(s_last))
                    return;
                s_last = l_frame;
            }
            TextWriter l_out = Host.Output;
            l_out.WriteLine("--- frame {0}, t={1:0.00} s", frame, time.TotalSeconds);
            foreach (string l_item in l_frame)
                l_out.WriteLine(l_item);
            l_out.Flush();
        }
    }
}
