using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Evolution.Tests
{
    public class MenuTests
    {
        // Splash, then the main menu with "Quick Play" selected.
        const string MENU = "wait 1\npad A\nwait 5\n";
        const string OPTIONS = "key Down\nkey Down\nkey Down\nkey Enter\nwait 2\n";
        // On the options screen: music volume up two steps, "Invert Arrow Axis" ticked.
        const string CHANGES = "key Right\nkey Right\nkey Down\nkey Down\nkey Down\nkey Down\nkey Enter\n";
        const string VALIDATE = "key Down\nkey Down\nkey Down\nkey Down\nkey Enter\nwait 2\n";
        // Quick Play, its loading screen and tutorial picture, then the match's start screen.
        const string MATCH = "key Enter\nwait 8\npad A\nwait 4\npad A\nwait 3\n";

        static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), "evolution-tests-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>What the frame draws right after the label: a check box's picture.</summary>
        static string After(GameRun.Frame a_frame, string a_label)
        {
            return a_frame.Items[a_frame.Items.IndexOf("\"" + a_label + "\"") + 1];
        }

        /// <summary>How many times the item comes on screen.</summary>
        static int Openings(List<GameRun.Frame> a_frames, string an_item)
        {
            return Enumerable.Range(0, a_frames.Count).Count((i) => a_frames[i].Items.Contains(an_item) && (i == 0 || !a_frames[i - 1].Items.Contains(an_item)));
        }

        [Fact]
        public void ValidatedOptionsAreSavedAtExitAndReadAtTheNextStart()
        {
            string l_folder = NewFolder();
            GameRun.PlayIn(l_folder, MENU + OPTIONS + CHANGES + VALIDATE);
            List<GameRun.Frame> l_frames = GameRun.PlayIn(l_folder, MENU + OPTIONS);

            Assert.Equal("[Textures/2D/Buttons/checkbox_on]", After(l_frames.Last(), "Invert Arrow Axis"));
            Assert.Equal(0.7f, Evolution.ScreenManager.PartyGlobal.m_music_volume, 3);
        }

        [Fact]
        public void CancelledOptionsKeepThePreviousValues()
        {
            List<GameRun.Frame> l_frames = GameRun.PlayIn(NewFolder(), MENU + OPTIONS + CHANGES + "key Escape\nwait 2\nkey Enter\nwait 2\n");

            Assert.Equal("[Textures/2D/Buttons/checkbox_off]", After(l_frames.Last(), "Invert Arrow Axis"));
            Assert.Equal(0.5f, Evolution.ScreenManager.PartyGlobal.m_music_volume);
        }

        [Fact]
        public void NothingIsSavedWithoutAStorageDevice()
        {
            // Pad Two passes the splash screen: no gamer is signed in on it, so no storage device
            // is chosen (and no "Buy the Game" entry is listed).
            string l_folder = NewFolder();
            List<GameRun.Frame> l_frames = GameRun.PlayIn(l_folder, "wait 1\npad2 A\nwait 5\n" + OPTIONS + CHANGES + VALIDATE);

            Assert.DoesNotContain("\"Buy the Game\"", GameRun.First(l_frames, "\"Quick Play\"").Items);
            Assert.True(Evolution.ScreenManager.PartyGlobal.m_invert_arrow_axis);
            Assert.False(Directory.Exists(l_folder) && Directory.EnumerateFiles(l_folder, "*", SearchOption.AllDirectories).Any());
        }

        [Fact]
        public void HelpPagesOpenAndCloseWithEnterOrEscape()
        {
            List<GameRun.Frame> l_frames = GameRun.Play(MENU + "key Down\nkey Down\nkey Down\nkey Down\nkey Enter\nwait 2\n"
                + "key Enter\nwait 2\nkey Enter\nwait 2\nkey Down\nkey Enter\nwait 2\nkey Escape\nwait 2\nkey Down\nkey Enter\nwait 2\nkey Escape\nwait 2\n");

            foreach (string l_page in new[] { "[Textures/2D/HelpMagic]", "[Textures/2D/TutPadConfig]", "[Textures/2D/credits]" })
            {
                Assert.Equal(1, Openings(l_frames, l_page));
            }
            Assert.Equal(new[] { "\"Magic balls\"", "\"Controls\"", "\"Show Credits\"" }, l_frames.Last().Items.Where((i) => i.StartsWith("\"")).Take(3));
        }

        [Fact]
        public void InTrialTheBuyEntryAndPlayerVsPlayerOpenTheBuyScreenAndTheMarketplaceSellsNothing()
        {
            // "Buy the Game" (Up from the first entry), X (Space) asks the marketplace; then
            // "Player vs Player", closed with pad A.
            List<GameRun.Frame> l_frames = GameRun.Play(MENU + "key Up\nkey Enter\nwait 2\nkey Space\nwait 2\n"
                + "key Down\nkey Down\nkey Down\nkey Enter\nwait 2\npad A\nwait 2\n");

            Assert.Equal(2, Openings(l_frames, "[Textures/2D/demoscreen_EN]"));
            Assert.NotNull(GameRun.First(l_frames, "[Textures/2D/demoscreen_EN]", "\"Buy the Game\"", "\"Back\""));
            Assert.True(Guide.IsTrialMode);
            Assert.Contains("\"Buy the Game\"", l_frames.Last().Items);
            Assert.DoesNotContain("[Textures/2D/demoscreen_EN]", l_frames.Last().Items);
        }

        [Fact]
        public void PaidGameListsNoTrialEntriesAndPlayerVsPlayerOpensTheNetworkMenu()
        {
            Guide.SimulateTrialMode = false;
            try
            {
                List<GameRun.Frame> l_frames = GameRun.Play(MENU + "key Down\nkey Enter\nwait 2\n");

                Assert.DoesNotContain(l_frames.SelectMany((f) => f.Items), (i) => i == "\"Quick Play\"" || i == "\"Buy the Game\"" || i.Contains("demoscreen"));
                Assert.Contains("\"System Link\"", l_frames.Last().Items);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void PauseStopsTheMatchResumeGoesOnQuitReturnsToTheMainMenu()
        {
            // Escape pauses (at 21.1 s), Escape resumes (23.2 s), Start pauses again (25.2 s),
            // "Quit Game" then Enter on the confirmation.
            FieldInfo l_paused = typeof(EvPhysics.EvPhysicWorld).GetField("m_game_paused", BindingFlags.NonPublic | BindingFlags.Instance);
            List<bool> l_physics = new List<bool>();
            List<GameRun.Frame> l_frames = GameRun.Play(MENU + MATCH + "key Escape\nwait 2\nkey Escape\nwait 2\npad Start\nwait 2\nkey Down\nkey Enter\nwait 2\nkey Enter\nwait 6\n",
                (t) => { if (Math.Abs(t - 22) < 0.01 || Math.Abs(t - 24.5) < 0.01) l_physics.Add((bool)l_paused.GetValue(Evolution.PhysicWorld)); });

            string[] l_entries = { "\"Resume Game\"", "\"Quit Game\"", "\"Toggle onscreen help\"", "\"Help\"" };
            GameRun.Frame l_pause = GameRun.First(l_frames, l_entries);
            Assert.NotNull(l_pause);
            // Nothing of the match moves while the menu is open: no frame until it is resumed.
            Assert.DoesNotContain(l_frames, (f) => f.Time > l_pause.Time + 0.1 && f.Time < 23);
            Assert.Equal(new[] { true, false }, l_physics);
            GameRun.Frame l_resumed = l_frames.First((f) => f.Time > 23 && !f.Items.Contains("\"Paused\""));
            Assert.Contains("\"Player 1 has to take a decision !\"", l_resumed.Items);
            Assert.NotNull(GameRun.First(l_frames, "\"Are you sure you want to quit this game?\""));
            Assert.Contains("\"Quick Play\"", l_frames.Last().Items);
        }

        [Fact]
        public void ExitEntryAsksThenEndsTheProgram()
        {
            // The exit entry, Escape cancels the confirmation; the entry again, Enter ends the game.
            List<GameRun.Frame> l_frames = GameRun.Play(MENU + "key Up\nkey Up\nkey Enter\nwait 1.5\nkey Escape\nwait 1.5\nkey Enter\nwait 1.5\nkey Enter\nwait 10\n");

            Assert.Equal(2, Openings(l_frames, "\"Are you sure you want to exit?\""));
            Assert.Equal("wait 10\n", GameRun.Unread);
        }
    }
}
