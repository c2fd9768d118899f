using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.StandIn;
using Evolution.EvGame;
using Xunit;

// The game keeps its state in statics: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evolution.Tests
{
    /// <summary>
    /// Runs the game as Program.Main does, on simulated time, fed with a script of input commands,
    /// and gives back the frames it printed.
    /// </summary>
    static class GameRun
    {
        public class Frame
        {
            public double Time;
            public List<string> Items = new List<string>();
        }

        /// <summary>The commands of the last script that the game did not reach before it exited.</summary>
        public static string Unread;

        public static List<Frame> Play(string a_script)
        {
            return Run(new StringReader(a_script), new StringWriter(), NewFolder(), null);
        }

        /// <summary>
        /// As Play, but the user data folder is a_folder, kept between runs, as a program started
        /// again on this machine finds it.
        /// </summary>
        public static List<Frame> PlayIn(string a_folder, string a_script)
        {
            return Run(new StringReader(a_script), new StringWriter(), a_folder, null);
        }

        /// <summary>Runs the game as Play does, reading the commands from a_script and printing
        /// into an_output, which the script may look at while the game runs.</summary>
        public static List<Frame> Play(TextReader a_script, StringWriter an_output)
        {
            return Run(a_script, an_output, NewFolder(), null);
        }

        /// <summary>
        /// Plays a_script as Play does, and calls a_on_update from inside the game loop after each
        /// update, with the simulated seconds since the start: for tests that set up or read the
        /// running game.
        /// </summary>
        public static List<Frame> Play(string a_script, Action<double> a_on_update)
        {
            return Run(new StringReader(a_script), new StringWriter(), NewFolder(), a_on_update);
        }

        static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), "evolution-tests-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>One start of the program, as a new process makes it.</summary>
        static List<Frame> Run(TextReader a_script, StringWriter an_output, string a_folder, Action<double> a_on_update)
        {
            // Left by the last run: the global resources (their first load reads the party
            // settings) and the storage device chosen then.
            foreach (string l_name in new[] { "m_global_resources_manager", "m_storage_device" })
            {
                typeof(Evolution).GetField(l_name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            Host.Input = a_script;
            Host.Output = an_output;
            Host.RealTime = false;
            Host.UserDataFolder = a_folder;

            using (EvPetankParty l_game = new EvPetankParty())
            {
                if (a_on_update != null)
                {
                    l_game.Components.Add(new Hook(l_game, a_on_update));
                }
                l_game.Run();
            }
            Unread = a_script.ReadToEnd();
            return Parse(an_output.ToString());
        }

        static List<Frame> Parse(string a_text)
        {
            List<Frame> l_frames = new List<Frame>();
            foreach (string l_line in a_text.Split('\n'))
            {
                if (l_line.StartsWith("--- frame "))
                {
                    Frame l_frame = new Frame();
                    string l_time = l_line.Substring(l_line.IndexOf("t=") + 2).Replace(" s", "");
                    l_frame.Time = double.Parse(l_time, System.Globalization.CultureInfo.InvariantCulture);
                    l_frames.Add(l_frame);
                }
                else if (l_line.Length > 0 && l_frames.Count > 0)
                {
                    l_frames[l_frames.Count - 1].Items.Add(l_line.TrimEnd('\r'));
                }
            }
            return l_frames;
        }

        class Hook : Microsoft.Xna.Framework.GameComponent
        {
            Action<double> m_on_update;

            public Hook(Microsoft.Xna.Framework.Game a_game, Action<double> a_on_update) : base(a_game)
            {
                m_on_update = a_on_update;
                UpdateOrder = int.MaxValue;
            }

            public override void Update(Microsoft.Xna.Framework.GameTime a_time)
            {
                m_on_update(a_time.TotalGameTime.TotalSeconds);
            }
        }

        /// <summary>The first frame that shows every one of these items.</summary>
        public static Frame First(List<Frame> a_frames, params string[] an_items)
        {
            return a_frames.FirstOrDefault((f) => an_items.All((i) => f.Items.Contains(i)));
        }
    }
}
