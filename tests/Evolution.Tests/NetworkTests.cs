/*
 * Tests network play by driving the game with NetworkRun scripts of key and pad commands while the
 * test side plays the other machine, either through XNA NetworkSession calls or through a second
 * game program. Each test chains Do (commands), Then (actions), Until and UntilShown (waits on a
 * condition or on shown text) into a Script, runs it with PlayPaid, and then asserts on captured
 * values, output or frames. Properties fills session settings by position, and Receives turns a
 * packet wait into a script condition. Every test calls UseFreePort first, and sessions created on
 * the test side are disposed after the run.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Net;
using Xunit;
using Msg = Evolution.EvGameState.EvGameScreens.EvPPScreen.EvPPCharacterSelectScreenNetwork.EvPartyNetworkMessage;

namespace Evolution.Tests
{
    /// <summary>
    /// Network play between two machines of this computer: the game under test, and as the other
    /// machine either a second program of the game or a session of the stand-in that plays the
    /// other side's messages.
    /// </summary>
    public class NetworkTests
    {
        /// <summary>
        /// The game under test signs in under this gamertag, so it appears in the "Server: "
        /// titles, in slot requests and in the "left." messages.
        /// </summary>
        static readonly string Tag = NetworkRun.Gamertag;

        // Player Match → Create Session → Single, Lottery, best of 13, Normal, first level.
        const string HostSession = NetworkRun.ToPlayLink + "key Enter\nwait 1.5\nkey Enter\nwait 1.5\n"
            + "key Enter\nwait 1.5\nkey Enter\nwait 1.5\nkey Enter\nwait 1.5\nkey Enter\nwait 1.5\nkey Enter\nwait 3\n";

        /// <summary>
        /// Fills property slots 0 to n-1 in argument order and leaves later slots unset; for
        /// example, Properties(1, 0, 2, 1, 0) sets five slots.
        /// </summary>
        static NetworkSessionProperties Properties(params int[] a_values)
        {
            NetworkSessionProperties l_properties = new NetworkSessionProperties();
            for (int i = 0; i < a_values.Length; i++)
                l_properties[i] = a_values[i];
            return l_properties;
        }

        /// <summary>Pumps the session until a packet of this kind comes; gives its reader after the kind.</summary>
        static Func<bool> Receives(Func<NetworkSession> a_session, Msg a_kind, Action<PacketReader> a_read = null)
        {
            // Each call reads at most one packet; a null reader means nothing arrived, and a
            // packet of another kind makes the condition false, so the wait keeps polling.
            return () =>
            {
                PacketReader l_reader = NetworkRun.Receive(a_session());
                // The null check comes first so ReadInt32 is never called on a missing packet.
                if (l_reader == null || l_reader.ReadInt32() != (int)a_kind)
                    return false;
                // The callback reads the remaining fields in the order the sender wrote them,
                // right after the kind.
                a_read?.Invoke(l_reader);
                return true;
            };
        }

        [Fact]
        public void HostCreatesASessionFoundByItsSettingsThatSendsTheGameTypeToWhoJoins()
        {
            NetworkRun.UseFreePort();
            // These locals are captured by the lambdas and filled as the script runs, so later
            // steps see the results of earlier ones.
            IAsyncResult l_find = null, l_other_level = null, l_join = null;
            NetworkSession l_client = null;
            int[] l_game_type = null;
            NetworkRun.Script l_script = new NetworkRun.Script().Do(HostSession)
                .UntilShown("\"Server: " + Tag + "\"")
                .Then(() =>
                {
                    // The two searches differ only in the last property; with the first level
                    // chosen, only the one ending in 0 should match (checked after the run).
                    l_find = NetworkSession.BeginFind(NetworkSessionType.PlayerMatch, 1, Properties(1, 0, 2, 1, 0), null, null);
                    l_other_level = NetworkSession.BeginFind(NetworkSessionType.PlayerMatch, 1, Properties(1, 0, 2, 1, 3), null, null);
                })
                .Until("the searches", () => l_find.IsCompleted && l_other_level.IsCompleted)
                .Then(() => l_join = NetworkSession.BeginJoin(NetworkSession.EndFind(l_find)[0], null, null))
                .Until("the join", () => l_join.IsCompleted)
                .Then(() => l_client = NetworkSession.EndJoin(l_join))
                .Until("the game type", Receives(() => l_client, Msg.SERVER_SEND_GAME_TYPE,
                    (r) => l_game_type = new[] { r.ReadInt32(), r.ReadInt32(), r.ReadBoolean() ? 1 : 0 }));
            // The script, not a using block, creates the client, so the finally block disposes it
            // even if the run fails.
            try
            {
                NetworkRun.PlayPaid(l_script);
            }
            finally
            {
                // l_client stays null if the script stopped before EndJoin.
                l_client?.Dispose();
            }

            // The search has already completed inside the script, so EndFind here does not wait.
            Assert.Empty(NetworkSession.EndFind(l_other_level));
            // A Single match allows two gamers.
            Assert.Equal(2, l_client.MaxGamers);
            // The boolean is stored as 0 or 1 so all three values compare as one int array.
            Assert.Equal(new[] { 1, 1, 0 }, l_game_type);  // Single, Normal, slot 1 free
            // Output holds the shown text, so this title confirms 13 points, best of sets, Lottery
            // mode and the first level.
            Assert.Contains("\"13 points en 2 sets gagnants Lottery mode Provence Villa\"", l_script.Output.ToString());
        }

        [Fact]
        public void FindCustomizedSessionJoinsTheMatchingHostAndTakesASlot()
        {
            NetworkRun.UseFreePort();
            // The other machine hosts a System Link session: Single, PurePetanque, 7 points, Normal, first level.
            NetworkSession l_host = NetworkSession.EndCreate(NetworkSession.BeginCreate(
                NetworkSessionType.SystemLink, 1, 2, 0, Properties(1, 1, 0, 1, 0), null, null));
            // Stored as "slot gamertag" so one string comparison checks both fields.
            string l_slot_request = null;
            // After the join, the host sends the game type straight to the new gamer, then sends
            // it again to everyone once the client asks for it, and accepts slot 0 under the name
            // "Host".
            NetworkRun.Script l_script = new NetworkRun.Script()
                .Do(NetworkRun.ToPlayLink + "key Down\nkey Enter\nwait 1.5\nkey Down\nkey Down\nkey Enter\nwait 1.5\n"
                    + "key Enter\nwait 1.5\nkey Down\nkey Enter\nwait 1.5\nkey Up\nkey Up\nkey Enter\nwait 1.5\nkey Enter\nwait 1.5\nkey Enter\n")
                .Until("the join", () => { l_host.Update(); return l_host.AllGamers.Count == 2; })
                .Then(() => NetworkRun.Send(l_host, l_host.AllGamers[1], (int)Msg.SERVER_SEND_GAME_TYPE, 1, 1, false))
                .Until("the question", Receives(() => l_host, Msg.CLIENT_ASK_GAME_TYPE))
                .Then(() => NetworkRun.Send(l_host, null, (int)Msg.SERVER_SEND_GAME_TYPE, 1, 1, false))
                .UntilShown("\"Player 2 has to take a decision !\"")
                .Do("key Enter\n")
                .Until("the slot request", Receives(() => l_host, Msg.CLIENT_CONNECT_TO_SLOT,
                    (r) => l_slot_request = r.ReadInt32() + " " + r.ReadString()))
                .Then(() => NetworkRun.Send(l_host, null, (int)Msg.SERVER_ACCEPT_CLIENT_CONNECT_TO_SLOT, 0, "Host"))
                .UntilShown("\"Server: Host\"");
            // l_host is created before the script runs, so the using block ends the session once
            // the run finishes or fails.
            using (l_host)
            {
                NetworkRun.PlayPaid(l_script);
            }

            // The client asked for slot 0 under its own gamertag.
            Assert.Equal("0 " + Tag, l_slot_request);
        }

        [Fact]
        public void InvitationJoinsTheSessionHostedHere()
        {
            // The same port goes to the other program so both machines share it.
            int l_port = NetworkRun.UseFreePort();
            List<GameRun.Frame> l_frames;
            // The other program's first commands take it past the splash screen.
            using (NetworkRun.OtherProgram l_other = new NetworkRun.OtherProgram(l_port, "wait 1\npad A\nwait 3\n"))
            {
                NetworkRun.Script l_script = new NetworkRun.Script().Do(HostSession)
                    .UntilShown("\"Server: " + Tag + "\"")
                    .Then(() => l_other.Send("invite\nwait 1\n"))
                    .Until("the other's slot menu", () => l_other.Output.Contains("\"Player 2 has to take a decision !\""))
                    .Then(() => l_other.Send("key Enter\nwait 1\n"))
                    .Until("the other's slot", () => l_other.Output.Contains("\"Server: " + Tag + "\""))
                    .Do("wait 0.5\n");
                // Frames are kept so the host's screen can be checked after the other program is
                // disposed.
                l_frames = NetworkRun.PlayPaid(l_script);
                // This is checked inside the using block while the other program's output is still
                // available.
                Assert.Contains("\"Joining the invited session.\"", l_other.Output);
            }
            // The host shows the name of who took slot 2, beside its own title.
            Assert.NotNull(GameRun.First(l_frames, "\"Server: " + Tag + "\"", "\"" + Tag + "\""));
        }

        [Fact]
        public void QuittingTheMatchOnOneMachineEndsItOnTheOther()
        {
            int l_port = NetworkRun.UseFreePort();
            // Four confirmations with short waits; both machines use them to pass the same menus
            // after hosting or joining.
            const string l_choose = "key Enter\nwait 0.5\nkey Enter\nwait 0.5\nkey Enter\nwait 0.5\nkey Enter\nwait 0.5\n";
            List<GameRun.Frame> l_frames;
            using (NetworkRun.OtherProgram l_other = new NetworkRun.OtherProgram(l_port, "wait 1\npad A\nwait 3\n"))
            {
                // Unlike the invitation test, the invite is sent without first waiting for the
                // host's title.
                NetworkRun.Script l_script = new NetworkRun.Script().Do(HostSession + l_choose)
                    .Then(() => l_other.Send("invite\nwait 1\n"))
                    .Until("the other's slot menu", () => l_other.Output.Contains("\"Player 2 has to take a decision !\""))
                    .Then(() => l_other.Send("key Enter\nwait 1\n" + l_choose + "wait 3\npad A\n"))
                    .Until("the match on the other", () => l_other.Output.Contains("\"Team Orange\""))
                    .Then(() => l_other.Send("key Escape\nwait 1.5\nkey Enter\nwait 3\n"))
                    .UntilShown("\"End Game\"")
                    .Do("wait 0.5\n");
                l_frames = NetworkRun.PlayPaid(l_script);
                // The other machine went through the quit confirmation before leaving.
                Assert.Contains("\"Are you sure you want to quit this game?\"", l_other.Output);
            }
            // Both programs run under the same gamertag, so the host's notice names Tag for the
            // machine that quit.
            Assert.NotNull(GameRun.First(l_frames, "\"End Game\"", "\"" + Tag + " left.\""));
        }

        [Fact]
        public void ClientRebuildsItsSlotMenuOnDeclineAndFreedSlotThenLeavesWhenTheHostEnds()
        {
            // A four-gamer host whose first property is 2, so the client sees three free slots.
            NetworkRun.UseFreePort();
            NetworkSession l_host = NetworkSession.EndCreate(NetworkSession.BeginCreate(
                NetworkSessionType.SystemLink, 1, 4, 0, Properties(2, 0, 2, 1, 0), null, null));
            // A double: the three client slots read "Player 3", "Player 2", "Player 4".
            const string l_slot = "\"Player 3 has to take a decision !\"";
            // Built as a separate statement because later conditions call l_script.Showing on this
            // same script.
            NetworkRun.Script l_script = new NetworkRun.Script();
            // The decline removes the requested slot from the menu, the disconnect message for
            // slot 1 brings it back, and disposing the host sends the client back to the main
            // menu.
            l_script.Do(NetworkRun.ToPlayLink + "key Down\nkey Enter\nwait 1.5\nkey Down\nkey Enter\n")
                .Until("the join", () => { l_host.Update(); return l_host.AllGamers.Count == 2; })
                .Then(() => NetworkRun.Send(l_host, l_host.AllGamers[1], (int)Msg.SERVER_SEND_GAME_TYPE, 2, 1, false, false, false))
                .Until("the question", Receives(() => l_host, Msg.CLIENT_ASK_GAME_TYPE))
                .Then(() => NetworkRun.Send(l_host, null, (int)Msg.SERVER_SEND_GAME_TYPE, 2, 1, false, false, false))
                .UntilShown(l_slot)
                .Do("key Enter\n")
                .Until("the slot request", Receives(() => l_host, Msg.CLIENT_CONNECT_TO_SLOT))
                // That slot went to someone else first: the menu offers the two others...
                .Then(() => NetworkRun.Send(l_host, null, (int)Msg.SERVER_DECLINE_CLIENT_CONNECT_TO_SLOT, true, "Other", false, false))
                .Until("a menu without that slot", () => l_script.Showing("\"Player 2 has to take a decision !\"")
                    && l_script.Showing("\"Player 4 has to take a decision !\"") && !l_script.Showing(l_slot))
                // ...until that player leaves.
                .Then(() => NetworkRun.Send(l_host, null, (int)Msg.SERVER_SEND_CLIENT_DISCONNECTED, 1))
                .Until("the freed slot", () => l_script.Showing(l_slot))
                .Then(() => l_host.Dispose())
                .UntilShown("\"The host ended the session.\"")
                .Until("the main menu", () => l_script.Showing("\"Single Player\""));
            // l_host may already be disposed by the script; the using block covers runs that stop
            // earlier.
            using (l_host)
            {
                NetworkRun.PlayPaid(l_script);
            }
        }

        [Fact]
        public void HostFreesTheSlotOfAClientThatLeaves()
        {
            NetworkRun.UseFreePort();
            // These locals are captured by the script's lambdas and filled in as it runs.
            NetworkSession l_client = null;
            IAsyncResult l_find = null;
            IAsyncResult l_join = null;
            NetworkRun.Script l_script = new NetworkRun.Script();
            // The search passes no properties, so any Player Match session of this host is found;
            // the client takes slot 0 as "Guest", then leaves by disposing its session.
            l_script.Do(HostSession)
                .UntilShown("\"Server: " + Tag + "\"")
                .Then(() => l_find = NetworkSession.BeginFind(NetworkSessionType.PlayerMatch, 1, null, null, null))
                .Until("the search", () => l_find.IsCompleted)
                .Then(() => l_join = NetworkSession.BeginJoin(NetworkSession.EndFind(l_find)[0], null, null))
                .Until("the join", () => l_join.IsCompleted)
                .Then(() => l_client = NetworkSession.EndJoin(l_join))
                .Then(() => NetworkRun.Send(l_client, l_client.Host, (int)Msg.CLIENT_CONNECT_TO_SLOT, 0, "Guest"))
                .Until("the acceptance", Receives(() => l_client, Msg.SERVER_ACCEPT_CLIENT_CONNECT_TO_SLOT))
                .UntilShown("\"Guest\"")
                .Then(() => l_client.Dispose())
                .Until("the freed slot", () => l_script.Showing("\"" + Tag + " left.\"") && !l_script.Showing("\"Guest\""));
            // Disposes the client if the run stops before the script's own Dispose.
            try
            {
                NetworkRun.PlayPaid(l_script);
            }
            finally
            {
                l_client?.Dispose();
            }
        }
    }
}
