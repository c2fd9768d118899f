/*
 * Drives the game through GameRun.Play with a script of key, pad and wait commands, then checks
 * the items drawn in the recorded frames. Each test goes through the menus to a match and then
 * presses A until the game ends. AssertPlayedToSevenAndBackToMenu finds the end screen, checks the
 * final score and returns every item drawn before that screen, so each test can look for its match
 * messages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

namespace Evolution.Tests
{
    public class MatchTests
    {
        const string START = "wait 1\npad A\nwait 3\n";

        /// <summary>Presses A on pad One every 1.5 s: enough to start, aim, throw and go on until the game ends.</summary>
        static string PressAUntilTheEnd()
        {
            StringBuilder l_script = new StringBuilder();
            // 2000 repeats of a 1.5 s wait give 3000 s of script time, which must outlast a whole
            // match.
            for (int i = 0; i < 2000; i++)
            {
                l_script.Append("pad A\nwait 1.5\n");
            }
            return l_script.ToString();
        }

        /// <summary>The end-of-game screen, with a final score where one team reached 7, then the main menu again.</summary>
        static List<string> AssertPlayedToSevenAndBackToMenu(List<GameRun.Frame> a_frames)
        {
            // The end screen is the first frame that has both the title and a winning-team line.
            GameRun.Frame l_end = a_frames.FirstOrDefault((f) => f.Items.Contains("\"End Game\"") && f.Items.Exists((i) => i.StartsWith("\"Congratulations !\\nTeam ")));
            Assert.NotNull(l_end);
            string l_score = l_end.Items.Single((i) => i.StartsWith("\"Score "));
            // For example "\"Score 7 - 4\"" loses its quotes, then "Score ", and splitting "7 - 4"
            // on " - " gives [7, 4].
            int[] l_points = l_score.Trim('"').Substring("Score ".Length).Split(" - ").Select(int.Parse).ToArray();
            // One side must reach 7 and the other stay below it, so 7 - 7 fails; the score string
            // is the failure message.
            Assert.True(l_points.Max() >= 7 && l_points.Min() < 7, l_score);
            // The search starts at the end frame itself, so the menu must appear at or after it.
            Assert.Contains(a_frames.Skip(a_frames.IndexOf(l_end)), (f) => f.Items.Contains("\"Quick Play\""));
            // Only the items drawn before the end frame are kept, all frames merged into one list.
            return a_frames.Take(a_frames.IndexOf(l_end)).SelectMany((f) => f.Items).ToList();
        }

        [Fact]
        public void QuickPlayIsALotteryMatchAgainstTheCpuToSevenPoints()
        {
            List<string> l_match = AssertPlayedToSevenAndBackToMenu(GameRun.Play(START + "key Enter\nwait 4\n" + PressAUntilTheEnd()));

            Assert.Contains("\"Start Game\"", l_match);
            Assert.Contains("\"Press \"A\" to stop magic balls\"", l_match);
            Assert.Contains("\"Computer stops lottery\"", l_match);
            Assert.Contains("\"CPU is thinking.\\nPlease wait..\"", l_match);
            Assert.Contains("\"Press \"A\" to throw\"", l_match);
        }

        [Fact]
        public void SinglePlayerPurePetanqueBetweenTwoCpusHasNoLottery()
        {
            // Single Player; Single; PurePetanque+; 7 points (the list starts on the last length);
            // the first level; then for both players: character, clothes, CPU, ready, ball.
            string l_player = "key Enter\nwait 1.5\nkey Enter\nwait 1.5\nkey Space\nwait 0.5\nkey Enter\nwait 1.5\nkey Enter\nwait 1.5\n";
            string l_menus = "key Down\nwait 0.5\nkey Enter\nwait 2\nkey Enter\nwait 2\nkey Down\nwait 0.5\nkey Enter\nwait 2\n"
                + "key Up\nwait 0.5\nkey Up\nwait 0.5\nkey Enter\nwait 2\nkey Enter\nwait 6\n" + l_player + l_player;
            List<GameRun.Frame> l_frames = GameRun.Play(START + l_menus + PressAUntilTheEnd());

            // The last character-selection frame is the one shown after both players have chosen.
            GameRun.Frame l_ready = l_frames.Last((f) => f.Items.Contains("\"Selection of the character\""));
            Assert.Equal(2, l_ready.Items.Count((i) => i == "\"Player vs. CPU\""));
            List<string> l_match = AssertPlayedToSevenAndBackToMenu(l_frames);
            Assert.Contains("\"CPU is throwing the jack.\\nPlease wait..\"", l_match);
            // The check is case-sensitive, so only the lowercase words "magic ball" and "lottery"
            // are ruled out.
            Assert.DoesNotContain(l_match, (i) => i.Contains("magic ball") || i.Contains("lottery"));
        }
    }
}
