/*
 * Plays from the splash screen through the main menu to a confirmed exit with one command script,
 * then checks the recorded frames and the commands left unread.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Evolution.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashPadAMainMenuAndConfirmedExit()
        {
            // Pad A passes the splash screen, Escape opens the exit question, and Enter confirms
            // it.
            List<GameRun.Frame> l_frames = GameRun.Play("wait 1\npad A\nwait 5\nkey Escape\nwait 1.5\nkey Enter\nwait 10\n");

            // The first frame must hold exactly the splash texture and its prompt, in that order.
            Assert.Equal(new[] { "[Textures/2D/splashscreen0]", "\"[A] Press A to continue.\"" }, l_frames[0].Items);

            GameRun.Frame l_menu = GameRun.First(l_frames, "[Textures/2D/MenuBG]", "\"Quick Play\"");
            Assert.NotNull(l_menu);
            string[] l_entries = { "\"Quick Play\"", "\"Single Player\"", "\"Player vs Player\"", "\"Toggle onscreen help\"", "\"Help\"", "\"Exit to Live Arcade\"", "\"Buy the Game\"" };
            // Where keeps the frame's order, so this checks the menu entries' order as well as
            // their presence and ignores other items.
            Assert.Equal(l_entries, l_menu.Items.Where((i) => l_entries.Contains(i)));

            Assert.NotNull(GameRun.First(l_frames, "\"Are you sure you want to exit?\""));
            // Enter on the confirmation ends the game: the last command is never reached.
            Assert.Equal("wait 10\n", GameRun.Unread);
        }
    }
}
