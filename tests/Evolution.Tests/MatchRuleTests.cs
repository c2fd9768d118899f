using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Evolution.EvGame;
using Evolution.EvGame.EvParty;
using Evolution.EvGameState.EvGameScreens.EvPPScreen;
using Xunit;

namespace Evolution.Tests
{
    public class MatchRuleTests
    {
        static EvParty LiveParty()
        {
            EvPPGamePlayScreen l_screen = Evolution.ScreenManager.GetScreens().OfType<EvPPGamePlayScreen>().FirstOrDefault();
            return l_screen == null ? null : (EvParty)typeof(EvPPGamePlayScreen).GetField("m_party", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(l_screen);
        }

        static string V(Vector3 v) { return v.X + "," + v.Y + "," + v.Z; }
        [Fact]
        public void Explore()
        {
            StringWriter l_log = new StringWriter();
            bool l_done = false;
            GameRun.Play("wait 1\npad A\nwait 3\nkey Enter\nwait 4\npad A\nwait 2\n", (t) =>
            {
                EvParty l_party = LiveParty();
                l_log.WriteLine("{0:0.00} party={1} screens={2}", t, l_party != null, string.Join(",", Evolution.ScreenManager.GetScreens().Select((s) => s.GetType().Name)));
                if (t >= 9 && !l_done && l_party != null)
                {
                    l_done = true;
                    l_log.WriteLine("min {0} max {1} jack {2} r {3} team {4}", l_party.GetType().GetField("m_arrow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(l_party) is EvArrow a ? V(a.MinTargetPos) + " " + V(a.MaxTargetPos) : "", "", V(l_party.Jack.Position), l_party.Jack.Radius, l_party.CurrentTeam);
                    l_log.WriteLine("ball r {0} remaining {1} {2}", l_party.Teams[0].CurrentBall.Radius, l_party.Teams[0].GetRemainingBallsCount(), l_party.Teams[1].GetRemainingBallsCount());
                }
            });
            File.WriteAllText("/tmp/mr/explore.txt", l_log.ToString());
        }
    }
}
