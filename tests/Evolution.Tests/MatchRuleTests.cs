using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Xna.Framework;
using Evolution.EvAI;
using Evolution.EvGame;
using Evolution.EvGame.EvParty;
using Evolution.EvGameState.EvGameScreens;
using Evolution.EvGameState.EvGameScreens.EvPPScreen;
using Evolution.EvPhysics;
using Xunit;
using Length = Evolution.EvGame.EvParty.EvPartyGlobal.EvPartyGameLength;

namespace Evolution.Tests
{
    /// <summary>
    /// The rules a match rests on, checked on the live EvParty of a Quick Play match (field
    /// bounds X -215..215, Z -650..765): the tests lay the jack and balls, then call the rule or
    /// let the match's states run on with pad presses.
    /// </summary>
    public class MatchRuleTests
    {
        const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        const float OUT = 300;
        static readonly Func<float, float, bool> NEAR = (a, b) => Math.Abs(a - b) < 0.001f;

        /// <summary>
        /// Quick Play (its length replaced by a_length while it loads) up to the match's "Start
        /// Game" at 8.1 s; then each command of a_presses at its game time, and each step run on
        /// the live party, inside the game loop, once its time is reached.
        /// </summary>
        static List<GameRun.Frame> Match(Length a_length, (double At, string Command)[] a_presses, params (double At, Action<EvParty> Do)[] a_steps)
        {
            StringBuilder l_script = new StringBuilder("wait 1\npad A\nwait 3\nkey Enter\nwait 4\npad A\n");
            double l_now = 8.1;
            foreach ((double At, string Command) l_press in a_presses.Append((a_steps.Last().At + 0.5, "wait 0")))
            {
                l_script.AppendFormat(CultureInfo.InvariantCulture, "wait {0}\n{1}\n", l_press.At - l_now, l_press.Command);
                l_now = l_press.At + 1.0 / 30;
            }
            int l_next = 0;
            List<GameRun.Frame> l_frames = GameRun.Play(l_script.ToString(), (t) =>
            {
                if (Evolution.ScreenManager.GetScreens().Any((s) => s is EvLoadingScreen))
                {
                    Evolution.ScreenManager.PartyGlobal.m_game_length = a_length;
                }
                if (l_next < a_steps.Length && t >= a_steps[l_next].At)
                {
                    EvPPGamePlayScreen l_screen = Evolution.ScreenManager.GetScreens().OfType<EvPPGamePlayScreen>().Single();
                    a_steps[l_next++].Do((EvParty)typeof(EvPPGamePlayScreen).GetField("m_party", ANY).GetValue(l_screen));
                }
            });
            Assert.Equal(a_steps.Length, l_next);
            return l_frames;
        }

        static void Within(Action<EvParty> a_check)
        {
            Match(Length.Single7, new (double, string)[0], (9, a_check));
        }

        static void Set(EvParty a_party, string a_field, object a_value)
        {
            typeof(EvParty).GetField(a_field, ANY).SetValue(a_party, a_value);
        }

        static EvPartyStateManager States(EvParty a_party)
        {
            return (EvPartyStateManager)typeof(EvParty).GetField("m_state_manager", ANY).GetValue(a_party);
        }

        static string State(EvParty a_party)
        {
            return typeof(EvPartyStateManager).GetField("m_current_state", ANY).GetValue(States(a_party)).GetType().Name;
        }

        /// <summary>
        /// A new mène whose jack a_team has thrown to (x, z), then each (team, x, z) a ball thrown
        /// by that team; both lotteries count as drawn.
        /// </summary>
        static void Lay(EvParty a_party, int a_team, float an_x, float a_z, params (int Team, float X, float Z)[] a_balls)
        {
            a_party.ResetMene();
            Set(a_party, "m_current_team", a_team);
            Set(a_party, "m_jack_owner_team", a_team);
            a_party.Jack.Reset(new Vector3(an_x, 0, a_z));
            Set(a_party, "m_jack_has_been_thrown", true);
            foreach ((int Team, float X, float Z) l_ball in a_balls)
            {
                a_party.Teams[l_ball.Team].SetAPlayerWithRemainingBalls();
                EvBall l_thrown = a_party.Teams[l_ball.Team].PopCurrentBall();
                l_thrown.Reset(new Vector3(l_ball.X, 0, l_ball.Z));
                EvBall[] l_field = a_party.GetBallsOnField();
                l_field[Array.IndexOf(l_field, null)] = l_thrown;
            }
            a_party.Teams[0].MagicBallLotteryDrawn = a_party.Teams[1].MagicBallLotteryDrawn = true;
        }

        [Fact]
        public void MeneScoreCountsTheLeadersBallsBeforeTheOtherTeamsAndTheRemainingBallsWhenTheJackIsOut()
        {
            Within((p) =>
            {
                Lay(p, 0, 0, 0, (0, 10, 0), (0, 0, 20), (1, -30, 0), (0, 40, 0));
                Assert.Equal(new[] { 2, 0 }, p.GetMeneScore(false));
                Assert.False(p.IsEndOfMene());

                Lay(p, 0, 0, 0, (0, 25, 0), (1, 0, -20));
                Assert.Equal(new[] { 0, 1 }, p.GetMeneScore(false));

                // All six balls played: the mène ends with the jack in.
                Lay(p, 0, 0, 0, (0, 10, 0), (1, 20, 0), (0, 30, 0), (1, 40, 0), (0, 50, 0), (1, 60, 0));
                Assert.True(p.IsEndOfMene());

                // Jack out: only a team that still holds balls scores them; both holding gives 0-0.
                Lay(p, 0, OUT, 0, (0, 10, 0), (1, 20, 0), (1, 30, 0), (1, 40, 0));
                Assert.True(p.IsEndOfMene());
                Assert.Equal(new[] { 2, 0 }, p.GetMeneScore(false));
                Lay(p, 0, 0, OUT * 3, (0, 10, 0), (1, 20, 0));
                Assert.True(p.IsEndOfMene());
                Assert.Equal(new[] { 0, 0 }, p.GetMeneScore(false));
            });
        }

        [Fact]
        public void ThreeMissedJacksPassTheJackToTheOtherTeam()
        {
            Action<EvParty> l_miss = (p) =>
            {
                p.Jack.Reset(new Vector3(OUT, 0, 0));
                Set(p, "m_jack_has_been_thrown", true);
                States(p).SetPlayerReactState();
            };
            Action<EvParty> l_missed_once_more = (p) =>
            {
                Assert.Equal("EvPartyWaitForPlayerState", State(p));
                Assert.Equal(0, p.CurrentTeam);
                Assert.False(p.JackHasBeenThrown);
                l_miss(p);
            };
            List<GameRun.Frame> l_frames = Match(Length.Single7, new[] { (9.5, "pad Y"), (10.5, "pad Y"), (11.5, "pad Y"), (12.5, "pad A") },
                (9, (p) => { Lay(p, 0, 0, 0); l_miss(p); Assert.Equal(1, p.JackThrowCount); }),
                (10, (p) => { l_missed_once_more(p); Assert.Equal(2, p.JackThrowCount); }),
                (11, (p) => { l_missed_once_more(p); Assert.Equal(3, p.JackThrowCount); }),
                (12, (p) => Assert.Equal(0, p.CurrentTeam)),
                (13, (p) =>
                {
                    Assert.Equal(1, p.CurrentTeam);
                    Assert.Equal(0, p.JackThrowCount);
                    Assert.Equal("EvPartyWaitForPlayerState", State(p));
                }));
            Assert.NotNull(GameRun.First(l_frames, "\"Next team will throw the jack: Blue\""));
        }

        [Fact]
        public void TheTeamWithoutThePointPlaysNextAndTheScoringTeamThrowsTheNextJack()
        {
            Within((p) =>
            {
                // The first ball after the jack: the jack's team.
                Lay(p, 0, 0, 0);
                Set(p, "m_current_team", 1);
                p.CalculateNewCurrentPlayer();
                Assert.Equal(0, p.CurrentTeam);

                Lay(p, 0, 0, 0, (0, 20, 0));
                p.CalculateNewCurrentPlayer();
                Assert.Equal(1, p.CurrentTeam);

                // The team without the point has no ball left: the other plays on.
                Lay(p, 0, 0, 0, (1, 20, 0), (0, 30, 0), (0, 40, 0), (0, 50, 0));
                p.CalculateNewCurrentPlayer();
                Assert.Equal(1, p.CurrentTeam);

                // A first ball out of the field passes the turn.
                Lay(p, 0, 0, 0, (0, OUT, 0));
                p.RemoveInvalidBalls();
                p.CalculateNewCurrentPlayer();
                Assert.Equal(1, p.CurrentTeam);

                // Next mène: the team that scored throws the jack; nobody scored, the same team.
                Lay(p, 0, 0, 0, (0, 30, 0), (1, 20, 0));
                p.GetMeneScore(false);
                p.CalculateCurrentTeam();
                Assert.Equal(1, p.CurrentTeam);
                Lay(p, 1, OUT, 0, (0, 30, 0), (1, 20, 0));
                Set(p, "m_current_team", 0);
                p.GetMeneScore(false);
                p.CalculateCurrentTeam();
                Assert.Equal(1, p.CurrentTeam);
            });
        }

        /// <summary>
        /// a_team, starting the mène with a_score, has just won it by one point with the last
        /// ball (as the throw hands on to the react state).
        /// </summary>
        static Action<EvParty> WinsAMene(int a_team, int a_score)
        {
            return (p) =>
            {
                int o = 1 - a_team;
                Lay(p, a_team, 0, 0, (a_team, 10, 0), (o, 20, 0), (a_team, 30, 0), (o, 40, 0), (a_team, 50, 0), (o, 60, 0));
                p.Teams[a_team].Score = a_score;
                States(p).SetPlayerReactState();
            };
        }

        /// <summary>For a mène won at each time: Y skips the reaction, A leaves the mène score, then a_a_count A after the points are counted.</summary>
        static (double, string)[] Presses(int a_a_count, params double[] a_times)
        {
            return a_times.SelectMany((t) => new[] { (t + 0.5, "pad Y"), (t + 1, "pad A") }.Concat(Enumerable.Range(0, a_a_count).Select((i) => (t + 2 + i * 0.5, "pad A")))).ToArray();
        }

        [Fact]
        public void ASingleSetEndsAtItsLengthAndABestOfThreeAfterTwoWonSets()
        {
            Match(Length.Single13, Presses(1, 9, 12),
                (9, WinsAMene(0, 6)),
                (11.5, (p) =>
                {
                    Assert.Equal(7, p.Teams[0].Score);
                    Assert.DoesNotContain("EndOf", State(p));
                }),
                (12, WinsAMene(0, 12)),
                (14.5, (p) =>
                {
                    Assert.Equal(13, p.Teams[0].Score);
                    Assert.Equal("EvPartyEndOfGameState", State(p));
                }));

            Match(Length.BestOf313, Presses(2, 9, 12, 15),
                (9, WinsAMene(0, 12)),
                (12, (p) =>
                {
                    Assert.Equal(new[] { 0, 0 }, p.Teams.Select((t) => t.Score));
                    Assert.True(p.TeamHasWonASet(0));
                    Assert.DoesNotContain("EndOf", State(p));
                }),
                (12, WinsAMene(1, 12)),
                (15, (p) =>
                {
                    Assert.True(p.TeamHasWonASet(0) && p.TeamHasWonASet(1));
                    Assert.False(p.IsEndOfGame());
                }),
                (15, WinsAMene(0, 12)),
                (18, (p) =>
                {
                    Assert.True(p.IsEndOfGame());
                    Assert.Equal("EvPartyEndOfGameState", State(p));
                }));
        }

        [Fact]
        public void BallsOutOfTheFieldAreRemovedFromPlayAndScore()
        {
            Within((p) =>
            {
                // The bounds hold: X = 215 is in, 216 and Z = -651 are out.
                Lay(p, 0, 0, 0, (0, 20, 0), (0, 215, 0), (1, 216, 0), (1, 0, -651));
                p.RemoveInvalidBalls();
                Assert.Equal(new[] { false, false, true, true }, p.GetBallsOnField().Take(4).Select((b) => b.OutOfBounds));
                Assert.False(p.IsThereAValidBallOnField(1));
                Assert.Equal(new[] { 2, 0 }, p.GetMeneScore(false));
            });
        }

        [Fact]
        public void TheLotteryFavoursAttackBallsForTheLeaderAndDefenceBallsForTheTrailer()
        {
            Within((p) =>
            {
                EvMagicBallLotery l_lottery = p.MagicBallLotery;
                FieldInfo l_array = typeof(EvMagicBallLotery).GetField("m_random_magic_ball_array", ANY);
                Func<int, float[]> l_weights = (d) =>
                {
                    l_lottery.Start(false, d);
                    object[] l_types = ((Array)l_array.GetValue(l_lottery)).Cast<object>().ToArray();
                    float[] l_weight = l_types.Select((t) => (float)t.GetType().GetField("m_absolute_probability").GetValue(t)).ToArray();
                    // The draw reads each type's running total.
                    Assert.Equal(l_weight.Select((w, i) => l_weight.Take(i + 1).Sum()), l_types.Select((t) => (float)t.GetType().GetField("m_total_probability").GetValue(t)), NEAR);
                    return l_weight;
                };
                float a = 100f / 6;
                // Attract, explosive, magnet, mega big, repulse, super heavy.
                Assert.Equal(new[] { a + 3, a - 2, a - 1, a - 3, a + 1, a + 2 }, l_weights(0), NEAR);
                Assert.Equal(new[] { a - 3, a + 4, a + 5, a + 3, a - 5, a - 4 }, l_weights(3), NEAR);
                Assert.Equal(new[] { a + 6, a - 5, a - 4, a - 6, a + 4, a + 5 }, l_weights(-3), NEAR);
                Assert.Equal(new[] { 0, a + 38, a + 39, a + 37, 0, 0 }, l_weights(20), NEAR);
            });
        }

        [Fact]
        public void TheComputerPointsShootsOrThrowsOutAsTheFieldStands()
        {
            Within((p) =>
            {
                EvDecisionManager l_ai = new EvDecisionManager(p);
                Lay(p, 0, 0, 0);
                Assert.Equal(EvAINode.EvNodeResult.POINTE, l_ai.GetDecision());
                Lay(p, 0, 0, 0, (1, 20, 0));
                Assert.Equal(EvAINode.EvNodeResult.POINTE, l_ai.GetDecision());

                // The other team holds the point: room to point beyond 64, else shoot.
                Lay(p, 0, 0, 0, (1, 70, 0), (0, 100, 0));
                Assert.Equal(EvAINode.EvNodeResult.POINTE, l_ai.GetDecision());
                Lay(p, 0, 0, 0, (1, 30, 0), (0, 100, 0));
                Assert.Equal(EvAINode.EvNodeResult.TIR, l_ai.GetDecision());

                // We hold the point: shoot the opponent's ball between our two, away from both...
                Lay(p, 0, 0, 0, (0, 20, 0), (1, -30, 0), (0, 0, 45));
                Assert.Equal(EvAINode.EvNodeResult.TIR, l_ai.GetDecision());
                // ...unless our points already end the set: throw the jack out.
                p.Teams[0].Score = 6;
                Assert.Equal(EvAINode.EvNodeResult.THROW_OUT, l_ai.GetDecision());
                // Deciding leaves the mene count that the player's reaction then compares with.
                Assert.Equal(new[] { 1, 0 }, (int[])typeof(EvParty).GetField("m_mene_score", ANY).GetValue(p));
            });
        }

        [Fact]
        public void TwoBallsThatMeetExchangeMomentumSeparateAndTellOfTheContact()
        {
            EvPhysicWorld l_world = new EvPhysicWorld(100);
            EvCollisionSphere[] l_balls = { new EvCollisionSphere(), new EvCollisionSphere() };
            for (int i = 0; i < 2; i++)
            {
                l_balls[i].SetState(0.007, 8, new EvPhysicVector3(i * 30, 100, 0), EvPhysicQuaternion.IDENTITY, EvPhysicVector3.ZERO, 1, 0.5, 0.5);
                l_balls[i].m_body.Awake = true;
                l_world.m_balls_list.Add(l_balls[i]);
            }
            l_balls[0].m_body.AddVelocity(new EvPhysicVector3(100, 0, 0));
            List<EvRigidBody> l_hit = new List<EvRigidBody>();
            l_balls[0].m_body.OnBodyCollideBall += (s, e) => l_hit.Add(e.Body);

            for (int i = 0; i < 100; i++)
            {
                l_world.StepPhysics(0.004);
            }

            Assert.Contains(l_balls[1].m_body, l_hit);
            double l_v0 = l_balls[0].m_body.Velocity.X, l_v1 = l_balls[1].m_body.Velocity.X;
            // Equal masses: the momentum is kept and they part at the restitution (0.5) of the closing speed.
            Assert.Equal(100, l_v0 + l_v1, 3);
            Assert.Equal(50, l_v1 - l_v0, 3);
            Assert.True(l_balls[1].m_body.Position.X - l_balls[0].m_body.Position.X >= 16);
        }

        [Fact]
        public void ARollingBallIsDampedOnceAStepAndTheWoodPushesOutABallThatSinksIntoIt()
        {
            EvCollisionSphere l_rolling = new EvCollisionSphere();
            l_rolling.SetState(0.007, 8, new EvPhysicVector3(0, 100, 0), EvPhysicQuaternion.IDENTITY, EvPhysicVector3.ZERO, 0.5, 0.5, 0.5);
            l_rolling.m_body.Awake = true;
            l_rolling.m_body.AddVelocity(new EvPhysicVector3(100, 0, 0));
            l_rolling.m_body.Integrate(1);
            // A damping of 0.5 halves the speed over one second.
            Assert.Equal(50, l_rolling.m_body.Velocity.X, 3);

            // The lower board of the far end, as the match lays it, and a ball at rest 2 units into it.
            EvPhysicWorld l_world = new EvPhysicWorld(100);
            EvCollisionBox l_wood = new EvCollisionBox();
            l_wood.SetState(new EvPhysicVector3(0, 10, 857), EvPhysicQuaternion.IDENTITY, new EvPhysicVector3(300, 10, 10), EvPhysicVector3.ZERO, 0);
            l_world.m_boxes_list.Add(l_wood);
            EvCollisionSphere l_ball = new EvCollisionSphere();
            l_ball.SetState(0.007, 8, new EvPhysicVector3(0, 10, 841), EvPhysicQuaternion.IDENTITY, EvPhysicVector3.ZERO, 1, 0.5, 0.5);
            l_ball.m_body.Awake = true;
            l_world.m_balls_list.Add(l_ball);

            for (int i = 0; i < 10; i++)
            {
                l_world.StepPhysics(0.004);
            }

            Assert.True(l_ball.m_body.Position.Z <= 839.01, "ball at z " + l_ball.m_body.Position.Z);
        }
    }
}
