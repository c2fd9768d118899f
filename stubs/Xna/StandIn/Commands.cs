// Stand-in for XNA 3.1: not part of the XNA API. The input commands read from Host.Input, one a
// line, that stand for the keyboard and the game pads: they set the state every
// Keyboard.GetState and GamePad.GetState call of a frame returns.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace Microsoft.Xna.Framework.StandIn
{
    /// <summary>The pad buttons a command can press.</summary>
    [Flags]
    internal enum PadButton
    {
        None = 0,
        A = 1,
        B = 2,
        X = 4,
        Y = 8,
        Start = 16,
        Back = 32,
        LeftShoulder = 64,
        RightShoulder = 128,
        DPadUp = 256,
        DPadDown = 512,
        DPadLeft = 1024,
        DPadRight = 2048,
    }

    internal static class Commands
    {
        private enum Kind
        {
            Key,
            Button,
            Stick,
            Wait,
            Invite,
        }

        /// <summary>One parsed command line.</summary>
        private class Command
        {
            public Kind Kind;
            public Keys Key;
            public int Pad;
            public PadButton Button;
            public bool RightStick;
            public Vector2 Stick;
            public TimeSpan Duration;
        }

        /// <summary>The lines read by the background thread (real time only).</summary>
        private class LineQueue
        {
            public ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
            public volatile bool Done;
        }

        private static KeyboardState s_keyboard;
        private static GamePadState[] s_pads = MakePads(null, false);

        private static TextReader s_reader;
        private static LineQueue s_queue;
        private static bool s_end_of_input;
        private static bool s_pad_two_connected;
        private static Command s_current;
        private static TimeSpan s_start;
        private static bool s_first_frame;

        internal static KeyboardState KeyboardState
        {
            get { return s_keyboard; }
        }

        internal static GamePadState GetPadState(PlayerIndex a_player_index)
        {
            return s_pads[(int)a_player_index];
        }

        internal static ButtonState StateOf(PadButton a_pressed, PadButton a_button)
        {
            return (a_pressed & a_button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }

        /// <summary>Called by Game.Run before the first frame: starts reading Host.Input.</summary>
        internal static void Start()
        {
            s_current = null;
            s_end_of_input = false;
            s_pad_two_connected = false;
            s_reader = Host.Input;
            s_queue = null;
            if (Host.RealTime)
            {
                // Read on a thread, so the frames go on while standard input is idle.
                LineQueue l_queue = new LineQueue();
                TextReader l_reader = s_reader;
                Thread l_thread = new Thread(() =>
                {
                    string l_line;
                    while ((l_line = l_reader.ReadLine()) != null)
                        l_queue.Lines.Enqueue(l_line);
                    l_queue.Done = true;
                });
                l_thread.IsBackground = true;
                l_thread.Start();
                s_queue = l_queue;
            }
            Publish(null);
        }

        /// <summary>
        /// Called by Game.Run at the start of each frame, with the game time of that frame: runs the
        /// commands and fixes the frame's input state. True once the commands are used up.
        /// </summary>
        internal static bool BeginFrame(TimeSpan a_time)
        {
            while (true)
            {
                if (s_current == null)
                {
                    string l_line = NextLine();
                    if (l_line == null)
                    {
                        Publish(null);
                        return s_end_of_input;
                    }
                    l_line = l_line.Trim();
                    if (l_line.Length == 0 || l_line.StartsWith("#"))
                        continue;
                    s_current = Parse(l_line);
                    if (s_current == null)
                    {
                        Console.Error.WriteLine("unknown command: " + l_line);
                        continue;
                    }
                    if (s_current.Pad == 1)
                        s_pad_two_connected = true;
                    s_start = a_time;
                    s_first_frame = true;
                }

                if (s_current.Kind == Kind.Invite)
                {
                    s_current = null;
                    NetworkSession.AcceptInvitationFromHost();
                    continue;
                }
                if (s_current.Kind == Kind.Wait)
                {
                    if (IsRunning(a_time))
                    {
                        Publish(null);
                        return false;
                    }
                    s_current = null;
                    continue;
                }

                // A press: at least one frame pressed, then one frame released.
                if (s_first_frame || IsRunning(a_time))
                {
                    s_first_frame = false;
                    Publish(s_current);
                }
                else
                {
                    s_current = null;
                    Publish(null);
                }
                return false;
            }
        }

        /// <summary>
        /// Whether the timed command still runs at a_time. Within a millisecond of its end counts as
        /// ended, because FrameTime is rounded down to whole ticks (60 frames make one second).
        /// </summary>
        private static bool IsRunning(TimeSpan a_time)
        {
            return s_current.Duration - (a_time - s_start) > TimeSpan.FromMilliseconds(1);
        }

        /// <summary>The next line, or null when none is available now (or at the end of input).</summary>
        private static string NextLine()
        {
            if (s_end_of_input)
                return null;
            string l_line;
            if (s_queue == null)
            {
                l_line = s_reader.ReadLine();
                if (l_line == null)
                    s_end_of_input = true;
                return l_line;
            }
            bool l_done = s_queue.Done;
            if (s_queue.Lines.TryDequeue(out l_line))
                return l_line;
            if (l_done)
                s_end_of_input = true;
            return null;
        }

        /// <summary>Parses a command line; null if it is not a command.</summary>
        private static Command Parse(string a_line)
        {
            string[] l_words = a_line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            Command l_command = new Command();
            int l_index = 0;
            bool l_hold = l_words[0] == "hold";
            if (l_hold)
                l_index++;
            int l_left = l_words.Length - l_index;
            string l_verb = l_left > 0 ? l_words[l_index] : "";

            if (!l_hold && l_verb == "invite" && l_left == 1)
            {
                l_command.Kind = Kind.Invite;
                return l_command;
            }
            if (!l_hold && l_verb == "wait" && l_left == 2)
            {
                l_command.Kind = Kind.Wait;
                return ParseSeconds(l_words[l_index + 1], l_command);
            }
            if (l_verb == "key" && l_left == (l_hold ? 3 : 2))
            {
                l_command.Kind = Kind.Key;
                if (!Enum.TryParse(l_words[l_index + 1], true, out l_command.Key)
                    || !Enum.IsDefined(typeof(Keys), l_command.Key) || l_command.Key == Keys.None)
                    return null;
                return l_hold ? ParseSeconds(l_words[l_index + 2], l_command) : l_command;
            }
            if (l_verb == "pad" || l_verb == "pad2")
            {
                l_command.Pad = l_verb == "pad2" ? 1 : 0;
                l_index++;
                l_left--;
                if (!l_hold && l_left == 5 && l_words[l_index] == "stick")
                    return ParseStick(l_words, l_index + 1, l_command);
                if (l_left == (l_hold ? 2 : 1))
                {
                    l_command.Kind = Kind.Button;
                    if (!Enum.TryParse(l_words[l_index], true, out l_command.Button)
                        || !Enum.IsDefined(typeof(PadButton), l_command.Button) || l_command.Button == PadButton.None)
                        return null;
                    return l_hold ? ParseSeconds(l_words[l_index + 1], l_command) : l_command;
                }
                return null;
            }
            if (!l_hold && l_verb == "stick" && l_left == 5)
                return ParseStick(l_words, l_index + 1, l_command);
            return null;
        }

        /// <summary>Parses "left|right X Y SECONDS" from a_index.</summary>
        private static Command ParseStick(string[] a_words, int a_index, Command a_command)
        {
            a_command.Kind = Kind.Stick;
            if (a_words[a_index] == "right")
                a_command.RightStick = true;
            else if (a_words[a_index] != "left")
                return null;
            float l_x;
            float l_y;
            if (!float.TryParse(a_words[a_index + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out l_x)
                || !float.TryParse(a_words[a_index + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out l_y))
                return null;
            a_command.Stick = new Vector2(l_x, l_y);
            return ParseSeconds(a_words[a_index + 3], a_command);
        }

        private static Command ParseSeconds(string a_word, Command a_command)
        {
            double l_seconds;
            if (!double.TryParse(a_word, NumberStyles.Float, CultureInfo.InvariantCulture, out l_seconds) || l_seconds < 0)
                return null;
            a_command.Duration = TimeSpan.FromSeconds(l_seconds);
            return a_command;
        }

        /// <summary>Fixes the state of the frame: what a_pressed holds down, or nothing.</summary>
        private static void Publish(Command a_pressed)
        {
            // The keyboard state holds at most one key down at a time, so no two keys can be held
            // together. A keyboard read through XNA's Keyboard.GetState reports every key held
            // down at once.
            s_keyboard = new KeyboardState(a_pressed != null && a_pressed.Kind == Kind.Key ? new Keys[] { a_pressed.Key } : new Keys[0]);
            s_pads = MakePads(a_pressed, s_pad_two_connected);
        }

        private static GamePadState[] MakePads(Command a_pressed, bool a_pad_two_connected)
        {
            PadButton[] l_buttons = new PadButton[2];
            Vector2[] l_left = new Vector2[2];
            Vector2[] l_right = new Vector2[2];
            if (a_pressed != null && a_pressed.Kind == Kind.Button)
                l_buttons[a_pressed.Pad] = a_pressed.Button;
            if (a_pressed != null && a_pressed.Kind == Kind.Stick)
            {
                if (a_pressed.RightStick)
                    l_right[a_pressed.Pad] = a_pressed.Stick;
                else
                    l_left[a_pressed.Pad] = a_pressed.Stick;
            }
            GamePadState[] l_pads = new GamePadState[4];
            // Pad one reports connected in every frame, whatever the commands say, unlike XNA,
            // where GamePad.GetState reports a pad connected only while one is plugged in. Pad two
            // counts as connected from the first command that names pad2 until the next Start.
            l_pads[0] = new GamePadState(true, l_buttons[0], l_left[0], l_right[0]);
            l_pads[1] = new GamePadState(a_pad_two_connected, l_buttons[1], l_left[1], l_right[1]);
            return l_pads;
        }
    }
}
