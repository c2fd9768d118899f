/*
 * Runs one match on a level: it loads settings, builds two teams, the jack, fixed ball slots with
 * matching shadows, particle systems, sound emitters and static physics walls. The constructor
 * loads settings and sizes the arrays, LoadContent creates the jack, arrow, shadows and effects
 * and reads the physics settings, and Initialize then wires them together, so Initialize must
 * follow LoadContent. Update and Render forward each frame to an EvPartyStateManager, while the
 * helpers below rank balls, score, pick who plays, throw, aim for computer players, set cameras
 * and draw HUD parts. Ranking queries share one scratch list, refilled and sorted around the
 * static EvBall.JackPosition.
 */
using System;
using System.Collections.Generic;
using Evolution.EvSettings;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Evolution.EvGraphics;
using Evolution.EvCameras;
using Evolution.EvPhysics;
using Evolution.EvInput;
using Evolution.EvGameState;
using Evolution.EvHelpers;
using Evolution.EvGraphics.EvParticles;
using Evolution.EvAI;
using EvolvA;

namespace Evolution.EvGame.EvParty
{
    /// <summary>
    /// Logic
    /// </summary>
    internal class EvParty
    {
        #region Static members
        /// <summary>
        /// Mass given to the jack in Initialize, and restored with SetMass whenever the jack is
        /// reset in ResetMene and SetBallAndCameraAimPosition.
        /// </summary>
        public const float JACK_MASS = 0.0025f;
        /// <summary>
        /// Seconds of the current player's animation that must pass before IsTimeToThrow returns
        /// true for a standing throw; BeginThrow copies this value or the sitting one into
        /// m_throw_time.
        /// </summary>
        public const float STAND_THROW_TIME = 1.9f;
        public const float SIT_THROW_TIME = 1.91f;

        /// <summary>
        /// Offset from the hand bone at which the ball in hand is placed. UpdateCurrentBallAtHand
        /// rotates it by the bone matrix with TransformNormal, so it follows the hand's
        /// orientation, and then adds it as a translation.
        /// </summary>
        private readonly static Vector3 BALL_OFFSET = new Vector3(2, 7, 0);
        /// <summary>
        /// Index into the current player's WorldTransforms that UpdateCurrentBallAtHand treats as
        /// the hand.
        /// </summary>
        public const int BONE_HAND_INDEX = 31;

        /// <summary>
        /// Static, so it is shared by every EvParty and each constructor sets it back to
        /// START_TEAM. It indexes m_teams, and OppositeTeam and the many 0/1 swaps below assume
        /// there are exactly two teams.
        /// </summary>
        protected static int m_current_team = 0;
        private const float BLOCKSIZE = 20;
        private const int START_TEAM = 0;

        /// <summary>
        /// Loaded from the content directory by LoadSettings into m_game_settings.
        /// </summary>
        private const string GAMES_SETTINGS_FILENAME = "Party.xml";
        /// <summary>
        /// Party settings file used only when there is no screen manager, as with the parameterless
        /// constructor; otherwise a per-level file is read.
        /// </summary>
        private const string PARTY_SETTINGS_FILENAME = "PartySettings.xml";

        /// <summary>
        /// Prefix of the per-level files: with level 2 chosen, LoadSettings reads "level2.xml" and
        /// "level2Glow.xml", and LoadPhysicsSettings loads "level2Physics" through the content
        /// manager.
        /// </summary>
        private const string LEVEL_SETTINGS_COMMON_FILE_NAME = "level";
        private const string LEVEL_PHYSICS_SETTINGS_FILE_NAME = "Physics";


        /// <summary>
        /// In degrees. It is passed as is to m_arrow.Reset, and through MathHelper.ToRadians it
        /// becomes the launch angle for computer shots and throw-outs.
        /// </summary>
        private const float ARROW_ANGLE_RESET = 30.0f;

        /// <summary>
        /// Static, filled at the end of LoadContent. Initialize reads the jack's friction and
        /// restitution from it, so it stays null until LoadContent has run.
        /// </summary>
        private static EvPhysicsSettings m_physic_settings = null;

        /// <summary>
        /// Shadow sizes for the jack and the balls. The REAL_SIZE pair is used when the game mode
        /// is RealSize, and the other pair in every other mode.
        /// </summary>
        private const float JACK_SHADOW_SIZE = 6;
        private const float BALL_SHADOW_SIZE = 12;
        private const float JACK_REAL_SIZE_SHADOW_SIZE = 3;
        private const float BALL_REAL_SIZE_SHADOW_SIZE = 6;
        private const float CHARACTER_SHOW_SIZE = 35;

        private const string SHADOW_FILE_NAME = "ball_shadow";
        /// <summary>
        /// Used by IsThereAnEasyShot: a shot counts as easy only if no other ball of the aiming
        /// team lies within this distance of the targeted ball.
        /// </summary>
        private const float MIN_DIST_TO_SHOOT = 24.0f;
        /// <summary>
        /// Distance from the jack at which IsThereSafeBallIfShoot stops counting protecting balls,
        /// while the other team still holds balls.
        /// </summary>
        internal const float MIN_DISTANCE_TO_POINT = 64.0f;
        /// <summary>
        /// Stretch applied to a computer heavy-ball pointing distance: a target 250 units from the
        /// arrow is moved to 250 × 1.12 = 280 units along the same floor direction.
        /// </summary>
        private const float HEAVY_BALL_POINTE_FACTOR = 1.12f;

        /// <summary>
        /// Screen rectangles handed to the lottery draw. Team 0 uses the pair at X 420 and team 1
        /// the pair at X 810; each pair is stacked 53 pixels apart.
        /// </summary>
        public static readonly Rectangle TEAM_0_MAGIC_BALL_0 = new Rectangle(420, 33, 50, 50);
        public static readonly Rectangle TEAM_0_MAGIC_BALL_1 = new Rectangle(420, 86, 50, 50);
        public static readonly Rectangle TEAM_1_MAGIC_BALL_0 = new Rectangle(810, 33, 50, 50);
        public static readonly Rectangle TEAM_1_MAGIC_BALL_1 = new Rectangle(810, 86, 50, 50);

        public static readonly Rectangle TEAM_0_MAGIC_BALL_AIM_0 = new Rectangle(100, 230, 100, 100);
        public static readonly Rectangle TEAM_0_MAGIC_BALL_AIM_1 = new Rectangle(100, 350, 100, 100);
        public static readonly Rectangle TEAM_1_MAGIC_BALL_AIM_0 = new Rectangle(1100, 230, 100, 100);
        public static readonly Rectangle TEAM_1_MAGIC_BALL_AIM_1 = new Rectangle(1100, 350, 100, 100);
        #endregion


        #region Members
        /// <summary>
        /// Seconds a warning vibration lasts. VibrateToWarnPlayer copies it into
        /// m_vibration_duration, and Update counts that down.
        /// </summary>
        private float VIBRATION_DURATION = 0.3f;
        /// <summary>
        /// Seconds loaded into m_party_timer by ResetTimer at every ResetMene. EndOfPartyTimer
        /// turns true once UpdateTimer has brought the timer below zero.
        /// </summary>
        private float MAXIMUM_TIME_TO_PLAY = 60;
        /// <summary>
        /// Spin given to every thrown ball except the jack, which ThrowBall launches with zero
        /// angular speed.
        /// </summary>
        protected readonly Vector3 BALL_DEFAULT_ANGULAR_SPEED = Vector3.Left * 20;
        /// <summary>
        /// Per-level coefficients, paired with POINT_FACTOR_PERCENT and indexed by the chosen level
        /// in Initialize, so the level index must lie in 0..3. ComputesFinalPointTarget places the
        /// landing spot at d × factor + d² × percent from the arrow, where d is the floor distance
        /// to the aimed position. On level 0 with d = 400, that gives 400 × 0.6 + 160000 × 0.000065
        /// = 240 + 10.4 = 250.4.
        /// </summary>
        private readonly float[] POINT_FACTOR = { 0.6f, 0.5f, 0.69f, 0.535f };
        private readonly float[] POINT_FACTOR_PERCENT = { 0.000065f, 0.000065f, 0.000072f, 0.000062f };

        /// <summary>
        /// Camera behaviours chosen through SetCamera; CAMERA_MODE_CHASE has no action there.
        /// </summary>
        private enum PetCameraMode
        {
            CAMERA_MODE_PLAY,
            CAMERA_MODE_LOCK_JACK,
            CAMERA_MODE_LOCK_CURRENT_BALL,
            CAMERA_MODE_CHASE,
            CAMERA_MODE_PRECEDE_CHASE,
        }

        /// <summary>
        /// Aiming arrow. Its position is the throw start, and its MinTargetPos/MaxTargetPos bound
        /// every in-field check for the jack and the balls. Its angle, force and erratic floor
        /// direction feed ThrowBall.
        /// </summary>
        protected EvArrow m_arrow;

        /// <summary>
        /// Defaults for the playing camera. SetBallAndCameraAimPosition overwrites all three from
        /// the current player's stand or sit camera values.
        /// </summary>
        private float m_cam_start_pitch = -15.796618f;
        private float m_cam_start_yaw = 180.61f;
        /// <summary>
        /// Lock-jack camera defaults. InitializeCamera replaces them with values from the party
        /// settings, and the parameterless SetLockJackCamera uses them.
        /// </summary>
        private float m_camera_lock_jack_distance_to_target = 100.0f;
        private float m_camera_lock_jack_pitch = -20.0f;
        private float m_camera_lock_jack_yaw;
        private Vector3 m_cam_start_position = new Vector3(0, 279.966f, -1000);

        /// <summary>
        /// Created by LoadContent when still null. UnloadContent unloads it only after every
        /// particle system has been removed from the game.
        /// </summary>
        private ContentManager m_content_manager = null;
        /// <summary>
        /// Team balls thrown during the current mene. ThrowBall puts each one in the first null
        /// slot, and ResetMene clears all slots. Slot i is paired with m_balls_shadows_array[i], so
        /// both arrays must keep the same length. A ball that left the field stays in its slot and
        /// is skipped by the OutOfBounds checks.
        /// </summary>
        protected EvBall[] m_balls_on_field_array;
        protected EvShadowPill[] m_balls_shadows_array;
        /// <summary>
        /// One shadow per player. UpdatesShadows uses the first half for team 0 and the second half
        /// for team 1.
        /// </summary>
        private EvShadowPill[] m_characters_shadow;
        /// <summary>
        /// Refilled by each ranking query with the in-bound balls and then sorted, so it holds the
        /// last query's ranking. SetPlayerReactState reads it right after CalculateMeneScore; the
        /// jack-out branch of that method leaves the list untouched.
        /// </summary>
        private List<EvBall> m_nearest_balls_list;
        /// <summary>
        /// Points each team would score from the current layout. CalculateMeneScore writes them,
        /// and GetMeneScore returns this same array.
        /// </summary>
        private int[] m_mene_score = new int[2];
        private PetCameraMode m_cam_mode;

        private EvModel m_field;

        private Vector3 m_field_collision_offset = new Vector3(-6, 100, -700);
        protected EvBall m_jack;
        /// <summary>
        /// Set when the jack leaves the hand. While it is false, the object in hand, the object
        /// thrown and the object reset to the start are the jack rather than a team ball.
        /// SetPlayerReactState clears it again when the jack lands out of bounds.
        /// </summary>
        protected bool m_jack_has_been_thrown = false;
        /// <summary>
        /// Team that last held the jack throw. It is the fallback team to play when neither team
        /// holds points.
        /// </summary>
        private int m_jack_owner_team = 0;
        private EvShadowPill m_jack_shadow ;
        /// <summary>
        /// Sets won by each team; IsEndOfGame ends the game when either reaches two.
        /// </summary>
        private int[] m_won_set_count = new int[2];
        /// <summary>
        /// Consecutive jack throws that landed out of bounds. SetPlayerReactState raises it or
        /// zeroes it, and TeamMissedJackThrow3Times zeroes it.
        /// </summary>
        private int m_jack_throw_count = 0;
        /// <summary>
        /// Animation time, in seconds, that IsTimeToThrow waits for; BeginThrow picks the stand or
        /// the sit value.
        /// </summary>
        private float m_throw_time = STAND_THROW_TIME;


        protected EvTeam[] m_teams = new EvTeam[2];

        /// <summary>
        /// Team score that ends a set in IsEndOfSet. The constructor sets 7 or 13 from the chosen
        /// game length and otherwise keeps this initial 7.
        /// </summary>
        private int m_end_of_mene_score = 7;

        private EvMagicBallLotery m_magic_ball_lotery;
        private EvParticlesSystem m_magic_attract_pig_emitter;
        private EvParticlesSystem m_magic_attract_pig_hand_system;
        private EvParticlesSystem m_magic_explosive_emitter;
        private EvParticlesSystem m_magic_explosive_hand_system;
        private EvParticlesSystem m_magic_repulsive_emitter;
        private EvParticlesSystem m_magic_repulsive_hand_system;
        private EvParticlesSystem m_magic_heavy_ball_emitter;
        private EvParticlesSystem m_magic_heavy_hand_system;
        private EvParticlesSystem m_magic_magnetic_emitter;
        private EvParticlesSystem m_magic_magnetic_hand_system;
        /// <summary>
        /// Music cue started by StartMusic; StopMusic stops it and drops it.
        /// </summary>
        private Cue m_music_cue;

        private EvGameSettings m_game_settings;


        private EvPartyHud m_party_hud;
        /// <summary>
        /// Countdown in seconds. ResetTimer sets it to MAXIMUM_TIME_TO_PLAY, UpdateTimer lowers it,
        /// and RenderTimer shows it only in certain ranges.
        /// </summary>
        private float m_party_timer = 0;


        /// <summary>
        /// True while the current player throws sitting. It selects the sit bone, the sit camera
        /// pose and the sit throw time.
        /// </summary>
        private bool m_sit_play = false;
        /// <summary>
        /// Sound emitters built from the settings entries, at the same index as their entry. An
        /// entry with no particle system of the same name stays null, and Start, Update and Stop
        /// skip it.
        /// </summary>
        private EvSonourousParticleEmitter[] m_sonorous_emitters_array;
        private EvParticlesSystem[] m_sonorous_emitters_system_array;
        private EvSonourousParticleEmitter[] m_fireworks_sonorous_emitters_array;
        private EvParticlesSystem[] m_fireworks_sonorous_emitters_system_array;

        /// <summary>
        /// Set once a throw leaves a valid ball on the field. While it is false,
        /// CalculateNewCurrentPlayer gives the turn to the other team after each throw that leaves
        /// no valid ball.
        /// </summary>
        private bool m_first_valid_ball_has_been_played;
        /// <summary>
        /// Static party settings filled by LoadSettings, where a null load result is replaced by a
        /// default instance; exposed through the static Settings property.
        /// </summary>
        private static EvPartySettings m_settings = null;



        /// <summary>
        /// World position the thrown object starts from, which is also where the arrow sits. It is
        /// computed by SetBallAndCameraAimPosition.
        /// </summary>
        protected Vector3 m_start_position;
        protected EvPartyStateManager m_state_manager;
        /// <summary>
        /// Fade value stored by Update; it becomes the alpha of the score text and of the lottery
        /// drawing.
        /// </summary>
        private byte m_transition_alpha = 255;




        private EvParticlesSystem m_ground_impact_particles_system;
        private EvParticlesSystem m_wood_impact_particles_system;
        private EvParticlesSystem m_trail_system;
        private EvParticlesSystem[] m_ball_team_system; 
        private EvParticlesSystem m_big_ball_hand_system;
        private EvParticlesSystem[] m_team_big_ball_system;

        private EvParticlesSystem m_collision_ball_system;
        private EvParticlesSystem m_invisible_contact_system;
        private EvParticlesSystem m_ball_point_system;
        private EvParticlesSystem m_big_ball_point_system;

        private EvParticlesSystem m_jack_arrow;


        /// <summary>
        /// Seconds of pad vibration left. Update counts it down and turns the motors off once it
        /// has run out while m_vibration_started is set.
        /// </summary>
        private float m_vibration_duration = 0;
        private bool m_vibration_started = false;

        /// <summary>
        /// Stored by Update. While it is true, the HUD, score, timer and lottery drawing methods
        /// draw nothing.
        /// </summary>
        private bool m_is_recovered = true;

        /// <summary>
        /// Chosen in Initialize: the magic decision tree in the TestingAIDecisions mode, and the
        /// plain decision manager otherwise.
        /// </summary>
        private EvAI.EvDecisionManager m_decision_manager;
        /// <summary>
        /// Keeps ComputerUpdateArrow from asking for a new decision until it is cleared through the
        /// DecisionTaken property.
        /// </summary>
        private bool m_decision_taken = false;
        /// <summary>
        /// Aim point and launch angle that UpdateArrow hands to the arrow. Computer decisions write
        /// both. For a human player, or before the jack is thrown, the target simply mirrors the
        /// arrow's own target.
        /// </summary>
        protected Vector3 m_decision_target = Vector3.Zero;
        protected float m_decision_angle;
        /// <summary>
        /// Level coefficients copied from POINT_FACTOR and POINT_FACTOR_PERCENT; they stay 0 until
        /// Initialize runs.
        /// </summary>
        private float m_level_point_factor = 0;
        private float m_level_point_factor_percent = 0;
        #endregion


        #region Members Properties

        internal bool DecisionTaken
        {
            get { return m_decision_taken; }
            set { m_decision_taken = value; }
        }

        protected float ArrowAngle
        {
            get { return m_arrow.Angle; }
        }

        public Vector3 CameraAimPosition
        {
            get { return m_cam_start_position; }
        }

        public float CameraAimPitch
        {
            get { return m_cam_start_pitch; }
        }

        public float CameraAimYaw
        {
            get { return m_cam_start_yaw; }
        }

        public ContentManager PartyContentManager
        {
            get { return m_content_manager; }
        }


        public EvPlayer CurrentPlayer
        {
            get { return m_teams[m_current_team].GetCurrentPlayer(); }
        }

        /// <summary>
        /// Numbers players so that team 0 gets odd numbers and team 1 even ones. Player index 1 of
        /// team 1 gives 1 × 2 + 1 + 1 = 4, and player index 0 of team 0 gives 1.
        /// </summary>
        public int CurrentPlayerNumber
        {
            get { return (m_teams[m_current_team].CurrentPlayerIndex * 2 + m_current_team + 1); }
        }

        public int CurrentTeam
        {
            get { return m_current_team; }
        }


        /// <summary>
        /// Only two teams exist, so the opposite of 0 is 1 and of anything else is 0.
        /// </summary>
        public int OppositeTeam
        {
            get { return m_current_team == 0 ? 1 : 0; }
        }

        public bool CurrentTeamHasGotMagicBall
        {
            get { return m_teams[m_current_team].HasGotMagicBall(); }
        }
        public bool CurrentTeamHasHumanPlayer
        {
            get { return m_teams[m_current_team].HasGotHumanPlayer(); }
        }
        public EvMagicBallLotery.EvMagicBallType CurrentTeamMagicBall
        {
            get { return m_teams[m_current_team].CurrentMagicBall; }
        }
        public EvMagicBallLotery.EvMagicBallType CurrentTeamNextMagicBall
        {
            get { return m_teams[m_current_team].NextMagicBall; }
        }
        public bool CurrentTeamLotteryOccured
        {
            get { return m_teams[m_current_team].MagicBallLotteryDrawn; }
        }
        /// <summary>
        /// True only once the countdown has gone below zero; a timer of exactly zero still counts
        /// as time left.
        /// </summary>
        internal bool EndOfPartyTimer
        {
            get { return m_party_timer < 0; }
        }

        protected Vector3 ErraticDirectionOnFloor
        {
            get { return m_arrow.ErraticDirectionOnFloor; }
        }


        public int EndOfMeneScore
        {
            get { return m_end_of_mene_score; }
        }

        public EvGameSettings GameSettings
        {
            get { return m_game_settings; }
        }

        protected float InitialErraticVelocity
        {
            get { return m_arrow.InitialErraticVelocity; }
        }

        public EvBall Jack
        {
            get { return m_jack; }
        }

        public bool JackHasBeenThrown
        {
            get { return m_jack_has_been_thrown; }
        }

        /// <summary>
        /// Writable so the state logic can clear or adjust the count of out-of-bounds jack throws
        /// kept in m_jack_throw_count.
        /// </summary>
        public int JackThrowCount
        {
            get { return m_jack_throw_count; }
            set { m_jack_throw_count = value; }
        }

        public bool LotteryEffectFinished
        {
            get  { return m_magic_ball_lotery.EffectFinished; }
        }

        public bool LotteryStopped
        {
            get { return m_magic_ball_lotery.Stopped; }
            set {  m_magic_ball_lotery.Stopped = value; }
        }

        public EvMagicBallLotery MagicBallLotery
        {
            get { return m_magic_ball_lotery; }
        }

        public bool SitPlay
        {
            get { return m_sit_play; }
        }

        public static EvPartySettings Settings
        {
            get { return m_settings; }
        }



        protected Vector3 TargetPosition
        {
            get { return m_arrow.TargetPosition; }
            set { m_arrow.TargetPosition = value; }
        }

        public EvTeam[] Teams
        {
            get { return m_teams; }
        }

        #endregion

        #region Members Methods



        /// <summary>
        /// Needs a screen manager for the game settings, the game length and the chosen level. With
        /// null, as from the parameterless constructor, it skips those steps and reads
        /// PartySettings.xml.
        /// </summary>
        public EvParty(EvScreenManager a_screen_manager)
        {
            // Must run first: every later step reads m_game_settings or m_settings, which
            // LoadSettings fills.
            LoadSettings(a_screen_manager);


            m_current_team = START_TEAM;
            if (a_screen_manager != null)
            {
                m_game_settings.Initialize(a_screen_manager.PartyGlobal);

                #region Score Calculation
                // Single7 gives a target of 7, and Single13 and BestOf313 give 13. Any other
                // length keeps the field's initial 7.
                switch (a_screen_manager.PartyGlobal.m_game_length)
                {
                    case EvPartyGlobal.EvPartyGameLength.Single7:
                        m_end_of_mene_score = 7;

                        break;
                    case EvPartyGlobal.EvPartyGameLength.Single13:
                    case EvPartyGlobal.EvPartyGameLength.BestOf313:
                        m_end_of_mene_score = 13;

                        break;
                }

                #endregion
            }

            for (int i = 0; i < 2; i++)
            {
                // Each team gets half of the players: 6 players make two teams of 3. Integer
                // division truncates an odd count.
                m_teams[i] = new EvTeam(m_game_settings.PlayerCount / 2,
                                            m_game_settings.ArrowPosition,
                                            i, 
                                            m_game_settings);
            }


            // Ball slots hold every team ball of a mene: 6 for a two-player game and 12 for four
            // or six players. Any other count leaves both arrays null, and the list capacity read
            // just below then throws, so PlayerCount must be 2, 4 or 6.
            switch (m_game_settings.PlayerCount)
            {
                case 2:
                    m_balls_on_field_array = new EvBall[6];
                    m_balls_shadows_array = new EvShadowPill[6];
                    break;
                case 4:
                case 6:
                    m_balls_on_field_array = new EvBall[12];
                    m_balls_shadows_array = new EvShadowPill[12];
                    break;
            }   

            m_characters_shadow = new EvShadowPill[m_game_settings.PlayerCount];
            m_nearest_balls_list = new List<EvBall>(m_balls_on_field_array.Length);
            m_field_collision_offset = m_game_settings.ArrowPosition;

            if (Evolution.SoundManager != null)
            {
                // The streamed bank name uses the same "music" + LevelFileName stem as the cue
                // that StartMusic plays.
                Evolution.SoundManager.SetStreamedWaveBank("music" + m_game_settings.LevelFileName + ".xwb");
            }

            // The HUD receives this party, so it is built last, once the teams and settings exist.
            m_party_hud = new EvPartyHud(this);
        }

        /// <summary>
        /// For test purpose already
        /// </summary>
        public EvParty()
            : this(null)
        {
            
        }

        /// <summary>
        /// Scores the current layout into m_mene_score. With the jack in bounds, the team owning
        /// the nearest in-bound ball leads, and it scores one point per ball in the unbroken run of
        /// its balls from the front of the ranking: A, A, B, A gives the leader 2. With the jack
        /// out of bounds, a team scores the number of balls it still holds, but only when the other
        /// team holds none.
        /// </summary>
        private void CalculateMeneScore(bool a_start_particles_point)
        {
            // Zeroed first, so a layout with no in-bound ball reports 0 to 0.
            m_mene_score[0] = m_mene_score[1] = 0;
            if (IsJackIsWithinBound())
            {
                m_nearest_balls_list.Clear();
                foreach (EvBall l_ball in m_balls_on_field_array)
                {
                    if (l_ball != null && !l_ball.OutOfBounds)
                    {
                        m_nearest_balls_list.Add(l_ball);
                    }
                }
                if (m_nearest_balls_list.Count > 0)
                {
                    // The code below reads the sorted list as ranked outward from the jack, so the
                    // jack position is published to EvBall before sorting.
                    EvBall.JackPosition = m_jack.Position;

                    m_nearest_balls_list.Sort();

                    int l_current_team_index;

                    // The owner of the front ball is the leader; a front ball that team 0 does not
                    // own is taken as team 1's.
                    if (m_teams[0].OwnThisBall(m_nearest_balls_list[0]))
                    {
                        l_current_team_index = 0;
                    }
                    else
                    {
                        l_current_team_index = 1;
                    }

                    for (int i = 0; i < m_nearest_balls_list.Count; i++)
                    {
                        // The run stops at the first ball of the other team, so leader balls
                        // further back do not count.
                        if (!m_teams[l_current_team_index].OwnThisBall(m_nearest_balls_list[i]))
                        {
                            break;
                        }

                        m_mene_score[l_current_team_index]++;

                        if (a_start_particles_point)
                        {
                            // Optional point effect on each counted ball, requested by
                            // CalculateNewCurrentPlayer when the new ranking is shown.
                            m_nearest_balls_list[i].StartBallPointParticles();
                        }

                    }
                }
            }
            else
            {
                // Jack out of bounds: 3 balls held against 0 gives 3 to 0. When both teams or
                // neither still hold balls, both scores stay 0.
                if (m_teams[0].HasGotBall())
                {
                    if (!m_teams[1].HasGotBall())
                    {
                        m_mene_score[0] = m_teams[0].GetRemainingBallsCount();
                    }
                }
                else if (m_teams[1].HasGotBall())
                {
                    m_mene_score[1] = m_teams[1].GetRemainingBallsCount();
                }
            }
        }


        /// <summary>
        /// Virtual. It first clears the team's magic-ball selection. It then asks the team to
        /// switch player, vibrates the pad when the switch is accepted, and returns whether it was.
        /// </summary>
        internal virtual bool ChangeCurrentPlayer()
        {
            UnselectedMagicBall();


            if (m_teams[m_current_team].ChangeCurrentPlayer())
            {
                VibrateToWarnPlayer();
                return true;
            }
            return false;
        }

        internal bool CanChangeCurrentPlayer()
        {
           return m_teams[m_current_team].CanChangeCurrentPlayer();
        }


        /// <summary>
        /// Drawn only while m_is_recovered is false. The text alpha follows TransitionAlpha, so the
        /// score fades with the screen transition.
        /// </summary>
        internal void DisplayScore()
        {
            if (!m_is_recovered)
            {
                string l_score_string = string.Format(ResourcePetanque.Score, m_teams[0].Score, m_teams[1].Score);

                Color l_color = new Color(255, 255, 255, TransitionAlpha);
                Evolution.FontManager.DrawString(l_score_string, EvMessagePositionHelper.m_score_pos, l_color, EvFont.EvFontAlignment.BottomLeft, 0, 1.4f);
            }
        }

        internal void RenderArrow()
        {
            m_arrow.Render(this.CurrentPlayer.HumanPlayer);
        }

        /// <summary>
        /// Draws the jack, ball and character shadows with alpha blending, testing depth without
        /// writing it, so overlapping shadows do not hide one another. RenderShadow is called on
        /// every slot, used or not, so LoadContent must have created all of them.
        /// </summary>
        public void RenderBallsShadows()
        {

            Evolution.AlphaBlending = true;
            Evolution.Device.RenderState.AlphaTestEnable = false;
            Evolution.Device.RenderState.DepthBufferWriteEnable = false;
            Evolution.Device.RenderState.DepthBufferEnable = true;

            m_jack_shadow.RenderShadow();
            for (int l_index = 0; l_index < m_balls_shadows_array.Length; l_index++)
            {
                m_balls_shadows_array[l_index].RenderShadow();
            }
            for (int l_index = 0; l_index < m_characters_shadow.Length; l_index++)
            {
                m_characters_shadow[l_index].RenderShadow();
            }
 
        }

        /// <summary>
        /// Sets the opaque model states: no culling, alpha test against a fixed reference, and
        /// depth writes on. Each model render here sets the same block itself, because
        /// RenderBallsShadows leaves depth writes off. The team ball is drawn only after the jack
        /// has left the hand; before that, RenderJack draws the jack.
        /// </summary>
        internal void RenderCurrentBall()
        {
            Evolution.AlphaBlending = false;
            Evolution.Device.RenderState.CullMode = CullMode.None;
            Evolution.Device.RenderState.AlphaTestEnable = true;
            Evolution.Device.RenderState.AlphaFunction = CompareFunction.GreaterEqual;
            Evolution.Device.RenderState.ReferenceAlpha = 0x5a;

            Evolution.Device.RenderState.DepthBufferWriteEnable = true;
            Evolution.Device.RenderState.DepthBufferEnable = true;
            

            if (m_jack_has_been_thrown)
            {
                m_teams[m_current_team].CurrentBall.Render();
            }
        }

        internal void RenderField()
        {
            Evolution.AlphaBlending = false;
            Evolution.Device.RenderState.CullMode = CullMode.None;
            Evolution.Device.RenderState.AlphaTestEnable = true;
            Evolution.Device.RenderState.AlphaFunction = CompareFunction.GreaterEqual;
            Evolution.Device.RenderState.ReferenceAlpha = 0x5a;

            Evolution.Device.RenderState.DepthBufferWriteEnable = true;
            Evolution.Device.RenderState.DepthBufferEnable = true;

            m_field.Render();
        }

        internal void RenderJack()
        {

            Evolution.AlphaBlending = false;
            Evolution.Device.RenderState.CullMode = CullMode.None;
            Evolution.Device.RenderState.AlphaTestEnable = true;
            Evolution.Device.RenderState.AlphaFunction = CompareFunction.GreaterEqual;
            Evolution.Device.RenderState.ReferenceAlpha = 0x5a;
            Evolution.Device.RenderState.DepthBufferWriteEnable = true;
            Evolution.Device.RenderState.DepthBufferEnable = true;
            
            m_jack.Render();
        }

        /// <summary>
        /// Picks the left or right pair of lottery rectangles by the current team, and draws
        /// nothing while m_is_recovered is set.
        /// </summary>
        internal void RenderMagicBallLotery()
        {
            if (!m_is_recovered)
            {
                if (m_current_team == 0)
                {
                    m_magic_ball_lotery.Draw(TEAM_0_MAGIC_BALL_0,
                                             TEAM_0_MAGIC_BALL_1,
                                             TransitionAlpha);
                }
                else
                {
                    m_magic_ball_lotery.Draw(TEAM_1_MAGIC_BALL_0,
                                             TEAM_1_MAGIC_BALL_1,
                                             TransitionAlpha);
                }
            }
        }

        

        /// <summary>
        /// Chooses a watch position from the settings array by the floor quadrant of the arrow
        /// target, with a random pick inside a block of four. Z ≥ -100 with X ≥ 0 uses the block
        /// from 0, Z ≥ -100 with X &lt; 0 the block from 4, Z &lt; -100 with X ≥ 0 the block from
        /// 8, and otherwise the block from 12. The array must therefore extend past index 12 by as
        /// many entries as GetRandomInt(0, 4) can return.
        /// </summary>
        private Vector3 FindCameraWatchPosition()
        {
            if (m_arrow.TargetPosition.Z >= -100)
            {
                if (m_arrow.TargetPosition.X >= 0)
                {
                    return m_settings.WatchCameraPositionsArray[EvRandom.GetRandomInt(0, 4)];
                }
                else
                {
                    return m_settings.WatchCameraPositionsArray[4 + EvRandom.GetRandomInt(0, 4)];
                }
            }
            else
            {
                if (m_arrow.TargetPosition.X >= 0)
                {
                    return m_settings.WatchCameraPositionsArray[8 + EvRandom.GetRandomInt(0, 4)];
                }
                else
                {
                    return m_settings.WatchCameraPositionsArray[12 + EvRandom.GetRandomInt(0, 4)];
                }
            }
        }

        public EvBall[] GetBallsOnField()
        {
            return m_balls_on_field_array;
        }

        /// <summary>
        /// Picks the ball a computer shot aims at. If the given team leads, the target is the first
        /// ball after its leading run, which is the opponent's ball nearest the jack; otherwise it
        /// is the ball nearest the jack. Returns Vector3.Zero when no ball is in bounds, or when
        /// the leading run covers every ball.
        /// </summary>
        private Vector3 GetBallToShoot(int a_current_team_index)
        {

            m_nearest_balls_list.Clear();
            foreach (EvBall l_ball in m_balls_on_field_array)
            {
                if (l_ball != null && !l_ball.OutOfBounds)
                {
                    m_nearest_balls_list.Add(l_ball);
                }
            }
            if (m_nearest_balls_list.Count > 0)
            {
                EvBall.JackPosition = m_jack.Position;
                m_nearest_balls_list.Sort();

                int l_current_team_index;
                if (m_teams[0].OwnThisBall(m_nearest_balls_list[0]))
                {
                    l_current_team_index = 0;
                }
                else
                {
                    l_current_team_index = 1;
                }

                if (a_current_team_index == l_current_team_index)
                {
                    int i;
                    for (i = 0; i < m_nearest_balls_list.Count; i++)
                    {
                        if (!m_teams[l_current_team_index].OwnThisBall(m_nearest_balls_list[i]))
                        {
                            break;
                        }
                    }

                    if (i < m_nearest_balls_list.Count)
                    {
                        // The target is pushed along the floor, away from the arrow, by a tenth of
                        // the ball radius: the negative factor reverses the ball-to-arrow
                        // direction. A ball of radius 10 is aimed at 1 unit behind its centre.
                        Vector3 l_target = m_nearest_balls_list[i].Position;
                        Vector3 l_arrow_target_pos = m_arrow.Position - l_target;
                        l_arrow_target_pos.Y = 0;
                        l_arrow_target_pos.Normalize();

                        l_arrow_target_pos *= (m_nearest_balls_list[i].Radius * -0.1f);
                        l_target += l_arrow_target_pos;
                        return l_target;
                    }
                    return Vector3.Zero;


                    
                }
                else
                {
                    // The opponent leads, so its front ball is the target, with the same
                    // tenth-of-radius push beyond the centre.
                    Vector3 l_target = m_nearest_balls_list[0].Position;
                    Vector3 l_arrow_target_pos = m_arrow.Position - l_target;
                    l_arrow_target_pos.Y = 0;
                    l_arrow_target_pos.Normalize();

                    l_arrow_target_pos *= (m_nearest_balls_list[0].Radius * -0.1f);
                    l_target += l_arrow_target_pos;
                    return l_target;
                }
            }
            return Vector3.Zero;
        }

        /// <summary>
        /// Returns the distance from the jack to the nearest in-bound ball of the given team. When
        /// that team does not lead, this is the first ball after the leader's run; when it leads,
        /// it is the front ball. A ball with greater Z than the jack counts double, so a ball 30
        /// units away on that side returns 60. float.MaxValue means no such ball.
        /// </summary>
        internal float GetFirstOppositeTeamBallDistanceToJack(int an_opposite_team_index)
        {
            m_nearest_balls_list.Clear();
            foreach (EvBall l_ball in m_balls_on_field_array)
            {
                if (l_ball != null && !l_ball.OutOfBounds)
                {
                    m_nearest_balls_list.Add(l_ball);
                }
            }
            if (m_nearest_balls_list.Count > 0)
            {
                EvBall.JackPosition = m_jack.Position;
                m_nearest_balls_list.Sort();

                int l_current_team_index;
                if (m_teams[0].OwnThisBall(m_nearest_balls_list[0]))
                {
                    l_current_team_index = 0;
                }
                else
                {
                    l_current_team_index = 1;
                }

                if (an_opposite_team_index != l_current_team_index)
                {
                    int i;
                    for (i = 0; i < m_nearest_balls_list.Count; i++)
                    {
                        if (!m_teams[l_current_team_index].OwnThisBall(m_nearest_balls_list[i]))
                        {
                            break;
                        }
                    }

                    if (i < m_nearest_balls_list.Count)
                    {
                        if(m_nearest_balls_list[i].Position.Z > m_jack.Position.Z)
                        {
                            return 2 * Vector3.Distance(m_nearest_balls_list[i].Position, 
                                                    m_jack.Position);
                        }
                        else
                        {
                            return Vector3.Distance(m_nearest_balls_list[i].Position,
                                                    m_jack.Position);
                        }
                    }
                    return float.MaxValue;
                }
                else
                {
                    if (m_nearest_balls_list[0].Position.Z > m_jack.Position.Z)
                    {
                        return 2 * Vector3.Distance(m_nearest_balls_list[0].Position, 
                                                    m_jack.Position);
                    }
                    else
                    {
                        return Vector3.Distance(m_nearest_balls_list[0].Position,
                                                    m_jack.Position);
                    }
                    
                }
            }
            return float.MaxValue;
        }

        /// <summary>
        /// Finds, in ranking order, the first SUPER_HEAVY magic ball not owned by the current team.
        /// It aims a tenth of that ball's radius beyond its centre, as GetBallToShoot does, and
        /// returns Vector3.Zero when there is no such ball.
        /// </summary>
        private Vector3 GetHeavyBallToShoot(int a_current_team_index)
        {
            m_nearest_balls_list.Clear();
            foreach (EvBall l_ball in m_balls_on_field_array)
            {
                if (l_ball != null && !l_ball.OutOfBounds)
                {
                    m_nearest_balls_list.Add(l_ball);
                }
            }
            if (m_nearest_balls_list.Count > 0)
            {
                EvBall.JackPosition = m_jack.Position;
                m_nearest_balls_list.Sort();

                int i;
                for (i = 0; i < m_nearest_balls_list.Count; i++)
                {
                    if (!m_teams[this.CurrentTeam].OwnThisBall(m_nearest_balls_list[i]) && 
                        m_nearest_balls_list[i].MagicBallType == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_SUPER_HEAVY)
                    {
                        break;
                    }
                }
                if (i < m_nearest_balls_list.Count)
                {
                    Vector3 l_target = m_nearest_balls_list[i].Position;
                    Vector3 l_arrow_target_pos = m_arrow.Position - l_target;
                    l_arrow_target_pos.Y = 0;
                    l_arrow_target_pos.Normalize();

                    l_arrow_target_pos *= (m_nearest_balls_list[i].Radius * -0.1f);
                    l_target += l_arrow_target_pos;
                    return l_target;
                }
                return Vector3.Zero;
            }
            return Vector3.Zero;
        }


        /// <summary>
        /// Copies the lottery outcome into the current team. The first magic ball is always copied;
        /// the second only for teams of more than one player, matching the two-result draw
        /// StartLottery asks for in that case.
        /// </summary>
        internal void GetLotteryResult()
        {
            m_teams[m_current_team].MagicBall = (EvMagicBallLotery.EvMagicBallType)m_magic_ball_lotery.Result;

            if (Teams[m_current_team].Players.Length > 1)
            {
                m_teams[m_current_team].SecondMagicBall = (EvMagicBallLotery.EvMagicBallType)m_magic_ball_lotery.ResultSecond;
            }
            m_teams[m_current_team].MagicBallLotteryDrawn = true;
        }

        /// <summary>
        /// Recomputes and returns the field array itself, so a caller that keeps it sees it change
        /// at the next computation or at ResetMene.
        /// </summary>
        public int[] GetMeneScore(bool a_start_point_particles)
        {
            CalculateMeneScore(a_start_point_particles);
            return m_mene_score;
        }

        /// <summary>
        /// Finds a pointing landing spot toward the given position that avoids opponent balls,
        /// searching on both sides. Each search may shift its own copy of the position; the side
        /// whose copy moved less wins, and ties go to the side tried first.
        /// </summary>
        private Vector3 GetPointTarget(Vector3 a_virtual_jack_position)
        {
            Vector3 l_target;

            Vector3 l_virtual_jack_position_left = a_virtual_jack_position;

            //get close to jack wall
            Vector3 l_floor_start_pos = new Vector3(m_arrow.Position.X,
                                                    0,
                                                    m_arrow.Position.Z);
            // The first search shifts the position toward X = 0: a jack at negative X sets
            // goes_to_the_left, which adds to X in FindAWayWithoutObstacles.
            bool l_goes_left = (m_jack.Position.X < 0) ? true : false;

            FindAWayWithoutObstacles(ref l_virtual_jack_position_left, ref l_floor_start_pos, l_goes_left, out l_target);
            Vector3 l_target_left = l_target;


            l_goes_left = !l_goes_left;
            Vector3 l_virtual_jack_position_right = a_virtual_jack_position;
            FindAWayWithoutObstacles(ref l_virtual_jack_position_right, ref l_floor_start_pos, l_goes_left, out l_target);

            float l_distance_left = Vector3.Distance(l_virtual_jack_position_left, a_virtual_jack_position);
            float l_distance_right = Vector3.Distance(l_virtual_jack_position_right, a_virtual_jack_position);

            if (l_distance_left <= l_distance_right)
            {
                l_target = l_target_left;
            }

            return l_target;

        }


        /// <summary>
        /// Repeatedly computes the landing spot for virtual_jack_position and casts a ray from the
        /// arrow toward it, testing each opponent ball as a sphere of twice its radius. A hit
        /// counts only when it lies beyond the landing distance and short of the full distance,
        /// that is, on the rolling part of the path. On a hit the position moves half a radius
        /// sideways and half a radius in +Z. The loop repeats while the moved position stays inside
        /// the arrow target bounds, and stops when nothing is hit or the position leaves them.
        /// </summary>
        private void FindAWayWithoutObstacles(ref Vector3 virtual_jack_position, ref Vector3 floor_start_pos, bool goes_to_the_left, out Vector3 final_target)
        {
            float l_distance = float.MaxValue;
            bool l_blocked = false;
            
            do
            {
                // final_target is computed here at the start of each pass, so when the loop ends
                // on an out-of-bounds shift it still holds the spot for the previous position.
                ComputesFinalPointTarget(virtual_jack_position, out final_target, out l_distance);
                l_blocked = false;

                foreach (EvBall l_ball in m_balls_on_field_array)
                {
                    if (l_ball != null)
                    {
                        // The ray starts at the arrow's X and Z, at the height of the tested
                        // ball's radius, and runs along the floor direction to the landing spot.
                        Ray l_ray = new Ray(new Vector3(m_arrow.Position.X, l_ball.Radius, m_arrow.Position.Z), Vector3.Normalize(final_target - floor_start_pos));
                        if (m_teams[(CurrentTeam != 0) ? 0 : 1].OwnThisBall(l_ball))
                        {
                            BoundingSphere l_ball_bounding_sphere = new BoundingSphere(l_ball.Position, l_ball.Radius * 2);

                            float? l_intersection_ray_distance = null;
                            l_intersection_ray_distance = l_ray.Intersects(l_ball_bounding_sphere);

                            if (l_intersection_ray_distance.HasValue &&
                                l_intersection_ray_distance < l_distance &&
                                        l_intersection_ray_distance > (l_distance * m_level_point_factor + l_distance * l_distance * m_level_point_factor_percent)
                                        )
                            {
                                
                                // Only the first hit of a pass is handled. With radius 10 the
                                // position moves 5 in X and 5 in Z before the next pass.
                                if (goes_to_the_left)
                                {
                                    virtual_jack_position.X += (l_ball.Radius * 0.5f);
                                }
                                else
                                {
                                    virtual_jack_position.X -= (l_ball.Radius * 0.5f);
                                }

                                virtual_jack_position.Z += (l_ball.Radius * 0.5f);

                                if ((virtual_jack_position.X <= m_arrow.MaxTargetPos.X) &&
                                    (virtual_jack_position.Z <= m_arrow.MaxTargetPos.Z) &&
                                    (virtual_jack_position.X >= m_arrow.MinTargetPos.X) &&
                                    (virtual_jack_position.Z >= m_arrow.MinTargetPos.Z))
                                {
                                    l_blocked = true;
                                    break;

                                }
                                else
                                {
                                    l_blocked = false;

                                    break;
                                }

                            }
                        }
                    }
                }

            } while (l_blocked);
        }

        /// <summary>
        /// Outputs the floor distance d from the arrow to the given position, and a floor point on
        /// that line at d × factor + d² × percent from the arrow; on level 0 with d = 400 the spot
        /// lies 250.4 units out. Y is zeroed before measuring, so d is a floor distance, and again
        /// on the result, so the spot lies at Y = 0.
        /// </summary>
        private void ComputesFinalPointTarget(Vector3 virtual_jack_position, out Vector3 final_target, out float distance)
        {
            Vector3 l_direction_to_jack = virtual_jack_position - m_arrow.Position;
            l_direction_to_jack.Y = 0;
            distance = l_direction_to_jack.Length();
            l_direction_to_jack.Normalize();

            l_direction_to_jack *= (distance * m_level_point_factor + distance * distance * m_level_point_factor_percent);
            l_direction_to_jack += m_arrow.Position;
            l_direction_to_jack.Y = 0;

            final_target = l_direction_to_jack;
        }

        /// <summary>
        /// Returns the team to play next, based on the in-bound ball nearest the jack by squared
        /// distance. The team not owning that ball plays if it still holds balls, and the owner
        /// plays otherwise. With no in-bound ball, the turn swaps when both teams hold balls, and
        /// otherwise goes to whichever team does. Before the jack is thrown, or while slot 0 is
        /// empty, the current team is kept.
        /// </summary>
        private int GetNextTeam()
        {
            int l_team = m_current_team;
            if (m_jack_has_been_thrown && m_balls_on_field_array[0] != null)
            {
                EvBall l_ball_to_check = null;
                float l_distance = float.MaxValue;
                float l_ball_jack_dist;
                foreach (EvBall l_ball in m_balls_on_field_array)
                {
                    if (l_ball != null && !l_ball.OutOfBounds)
                    {
                        l_ball_jack_dist = Vector3.DistanceSquared(l_ball.Position,
                                                        m_jack.Position);
                        if (l_ball_jack_dist < l_distance)
                        {
                            l_distance = l_ball_jack_dist;
                            l_ball_to_check = l_ball;
                        }
                    }
                }
                if (l_ball_to_check != null)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        if (m_teams[i].OwnThisBall(l_ball_to_check))
                        {
                            l_team = (i == 1) ? 0 : 1;

                            if (m_teams[l_team].HasGotBall())
                            {
                                return l_team;
                            }
                            l_team = (l_team == 1) ? 0 : 1;
                            m_teams[l_team].HasGotBall();
                        }
                    }
                }
                else
                {
                    if (m_teams[0].HasGotBall() && m_teams[1].HasGotBall())
                    {
                        l_team = (l_team != 0) ? 0 : 1;
                    }
                    else if (m_teams[0].HasGotBall())
                    {
                        l_team = 0;
                    }
                    else if (m_teams[1].HasGotBall())
                    {
                        l_team = 1;
                    }
                }
            }
            return l_team;
        }

        /// <summary>
        /// True once either team no longer holds all its balls, that is, after the first team ball
        /// has left a hand.
        /// </summary>
        private bool HasAtLeastOneBallPlayed()
        {
            return !m_teams[0].HasAllBalls() || !m_teams[1].HasAllBalls();
        }

        /// <summary>
        /// This and the checks below each test both magic-ball slots of the current team for one
        /// type. ThrowBall sets a slot back to MAGIC_BALL_LAST_ELT once its ball is thrown.
        /// </summary>
        internal bool HasCurrentTeamHasGotHeavyBall()
        {
            return m_teams[CurrentTeam].MagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_SUPER_HEAVY ||
                m_teams[CurrentTeam].SecondMagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_SUPER_HEAVY;
        }

        internal bool HasCurrentTeamHasGotRepulsiveBall()
        {
            return m_teams[CurrentTeam].MagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_REPULSE ||
                m_teams[CurrentTeam].SecondMagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_REPULSE;
        }

        internal bool HasCurrentTeamHasGotMagnetBall()
        {
            return m_teams[CurrentTeam].MagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MAGNET ||
                m_teams[CurrentTeam].SecondMagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MAGNET;
        }

        internal bool HasCurrentTeamHasGotAttractPigBall()
        {
            return m_teams[CurrentTeam].MagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_ATTRACT_PIG ||
                m_teams[CurrentTeam].SecondMagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_ATTRACT_PIG;
        }

        internal bool HasCurrentTeamHasGotMegaBigBall()
        {
            return m_teams[CurrentTeam].MagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MEGA_BIG ||
                m_teams[CurrentTeam].SecondMagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MEGA_BIG;
        }

        internal bool HasCurrentTeamHasGotExplosiveBall()
        {
            return m_teams[CurrentTeam].MagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_EXPLOSIV ||
                m_teams[CurrentTeam].SecondMagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_EXPLOSIV;
        }

        public void Initialize(EvScreenManager a_screen_manager)
        {
            // The TestingAIDecisions mode swaps in the magic decision tree; every other mode uses
            // the plain decision manager.
            if (a_screen_manager.PartyGlobal.m_game_mode == EvPartyGlobal.EvPartyGameMode.TestingAIDecisions)
            {
                m_decision_manager = new EvDecisionTreeMagic(this);

            }
            else
            {
                m_decision_manager = new EvDecisionManager(this);
            }
            // Reads the factor arrays by level index, so the chosen level must be 0 to 3.
            m_level_point_factor = POINT_FACTOR[a_screen_manager.PartyGlobal.m_choosen_level];
            m_level_point_factor_percent = POINT_FACTOR_PERCENT[a_screen_manager.PartyGlobal.m_choosen_level];

            // Registers the particle systems before the jack and the teams receive them. They
            // exist only if LoadContent ran without NoParticles.
            InitializeParticlesEmitter(a_screen_manager);
            InitializeCollisionBoxes();

            // The jack gets its mass, the ground impact and jack arrow effects, and its friction
            // and restitution from the physics settings loaded by LoadContent; the other effect
            // slots are null. m_start_position is still its default here;
            // SetBallAndCameraAimPosition and ResetMene place the jack afterwards.
            m_jack.Init(JACK_MASS,
                        m_start_position,
                        Quaternion.Identity,  
                        m_ground_impact_particles_system, 
                        null, 
                        null, 
                        m_jack_arrow, 
                        null, 
                        null, null, 
                        null, 
                        null, 
                        null, 
                        null, 
                        null, 
                        null, 
                        null, 
                        null, 
                        null, 
                        null, 
                        null,
                        null, 
                        null, 
                        null, 
                        this, 
                        Int32.MaxValue, 
                        m_physic_settings.m_jack_friction, 
                        m_physic_settings.m_jack_restitution);

            for (int i = 0; i < 2; i++)
            {
                // The per-team effect arrays are null-checked because LoadContent leaves them null
                // when NoParticles is set.
                m_teams[i].Initialize(m_settings.FillLightColor,
                                        m_settings.BackLightColor, 
                                        m_ground_impact_particles_system, 
                                        m_wood_impact_particles_system, 
                                        m_trail_system, 
                                        null, 
                                        (m_ball_team_system != null) ? m_ball_team_system[i] : null , 
                                        m_collision_ball_system, 
                                        m_ball_point_system, 
                                        m_invisible_contact_system, 
                                        m_magic_attract_pig_emitter, 
                                        m_magic_magnetic_emitter, 
                                        m_magic_explosive_emitter, 
                                        m_magic_repulsive_emitter, 
                                        m_magic_heavy_ball_emitter, 
                                        m_big_ball_point_system, 
                                        (m_team_big_ball_system != null) ? m_team_big_ball_system[i] : null, 
                                        m_big_ball_hand_system, 
                                        m_magic_attract_pig_hand_system,
                                        m_magic_explosive_hand_system,
                                        m_magic_magnetic_hand_system,
                                        m_magic_repulsive_hand_system,
                                        m_magic_heavy_hand_system,
                                        this,
                                        i,
                                        m_content_manager);

                m_teams[i].SetPlayersClothes(i, m_game_settings, m_content_manager);
            }



            // Must follow LoadContent's LoadSonorousEmitters, which built the system arrays that
            // settings entries are matched against here.
            InitializesSonorousEmitters();
            // Computes the start pose that InitializeCamera copies into the free camera just
            // after.
            SetBallAndCameraAimPosition();
            InitializeCamera();





            #region Score
            m_won_set_count[0] = 0;
            m_won_set_count[1] = 0;
            #endregion

            // ResetMene needs the teams, jack, arrow and shadows set up above. It also clears the
            // ball slots and magic balls for the first mene.
            ResetMene();

            InitializeStateManager();

            m_party_hud.Initialize(a_screen_manager, m_content_manager);

        }

        /// <summary>
        /// Virtual, so a derived party can supply its own state manager. Update and Render both
        /// forward to it, so it must exist before the first frame.
        /// </summary>
        protected virtual void InitializeStateManager()
        {
            m_state_manager = new EvPartyStateManager(this);
        }

        /// <summary>
        /// Puts the free camera at the start pose with its own input off. It then reads the
        /// lock-jack distance, pitch and yaw, and the lock camera limits, from the settings; pitch
        /// limits are stored in degrees there and converted to radians.
        /// </summary>
        public void InitializeCamera()
        {
            EvFreeCamera l_free_cam = (EvFreeCamera)EvCameraManager.GetCamera(EvCameraManager.CameraType.FREE_CAMERA);

            l_free_cam.Position = m_cam_start_position;
            l_free_cam.Pitch = m_cam_start_pitch;
            l_free_cam.Yaw = m_cam_start_yaw;
            l_free_cam.UpdateInput = false;
            l_free_cam.UpdateInternals();

            EvLockCamera l_lock_free_cam = (EvLockCamera)EvCameraManager.GetCamera(EvCameraManager.CameraType.LOCK_CAMERA);

            m_camera_lock_jack_distance_to_target = EvParty.Settings.LockJackCameraDistanceToTarget;
            m_camera_lock_jack_pitch = EvParty.Settings.LockJackCameraPitch;
            m_camera_lock_jack_yaw = EvParty.Settings.LockJackCameraYaw;
            l_lock_free_cam.MinPitch = MathHelper.ToRadians(EvParty.Settings.LockJackCameraMinPitch);
            l_lock_free_cam.MaxPitch = MathHelper.ToRadians(EvParty.Settings.LockJackCameraMaxPitch);
            l_lock_free_cam.MaxDistance = EvParty.Settings.LockJackCameraMaxDistanceToTarget;
            l_lock_free_cam.MinDistance = EvParty.Settings.LockJackCameraMinDistanceToTarget;
        }

        /// <summary>
        /// Adds eight static boxes, all of mass 0, to the physics world: a low and a tall box at
        /// each end (Z = ±857) and at each side (X = ±310). At an end, the low box has half extents
        /// 300, 10, 10 and centre Y 10, so it spans Y 0 to 20. The tall box, with half height 200,
        /// is centred at 10 + 10 + 200 = 220 and spans 20 to 420, resting on the low one.
        /// </summary>
        private void InitializeCollisionBoxes()
        {
            EvPhysicVector3 l_half_extend = new EvPhysicVector3(300, 10, 10);
            EvPhysicVector3 l_position = new EvPhysicVector3(0, l_half_extend.Y, 857);
            EvPhysicVector3 l_up_half_extend = new EvPhysicVector3(300, 200, 10);
            EvPhysicVector3 l_up_position = new EvPhysicVector3(0, l_position.Y + l_half_extend.Y + l_up_half_extend.Y, 857);

            EvPhysicQuaternion l_rotation = EvPhysicQuaternion.IDENTITY;
            EvPhysicVector3 l_angularSpeed = new EvPhysicVector3();

            float l_mass = 0;

            Evolution.AddPhysicObject(l_mass, l_half_extend, l_position, l_rotation, l_angularSpeed, true, new EvPhysicVector3());
            Evolution.AddPhysicObject(l_mass, l_up_half_extend, l_up_position, l_rotation, l_angularSpeed, true, new EvPhysicVector3());

            // Mirrors the end pair to the other end of the field at negative Z.
            l_position.Z = -l_position.Z;

            Evolution.AddPhysicObject(l_mass, l_half_extend, l_position, l_rotation, l_angularSpeed, true, new EvPhysicVector3());

            l_up_position.Z = l_position.Z;
            Evolution.AddPhysicObject(l_mass, l_up_half_extend, l_up_position, l_rotation, l_angularSpeed, true, new EvPhysicVector3());

            l_position.Clear();
            l_position.X = 310;
            l_position.Y = l_half_extend.Y;

            // Side boxes turn the long axis to Z with a half length of 857, so they run the whole
            // field length between the end lines, with a half thickness of 10 in X.
            l_half_extend.Z = 857;
            l_half_extend.X = 10;
            Evolution.AddPhysicObject(l_mass, l_half_extend, l_position, l_rotation, l_angularSpeed, true, new EvPhysicVector3());

            l_up_half_extend = l_half_extend;
            l_up_half_extend.Y = 200;
            l_up_position = l_position;
            l_up_position.Y = l_position.Y + l_half_extend.Y + l_up_half_extend.Y;

            Evolution.AddPhysicObject(l_mass, l_up_half_extend, l_up_position, l_rotation, l_angularSpeed, true, new EvPhysicVector3());

            l_position.X = -l_position.X;

            Evolution.AddPhysicObject(l_mass, l_half_extend, l_position, l_rotation, l_angularSpeed, true, new EvPhysicVector3());

            l_up_position.X = l_position.X;
            Evolution.AddPhysicObject(l_mass, l_up_half_extend, l_up_position, l_rotation, l_angularSpeed, true, new EvPhysicVector3());
        }

        /// <summary>
        /// Registers each particle system as a game component so the game updates and draws it, and
        /// sets draw order bands. Trails and team effects use 100 to 112, sound emitters 120
        /// upward, fireworks 130 upward, impacts and magic effects 141 to 148, hand effects 150 to
        /// 154, and the jack arrow 160, last. Nothing happens with NoParticles, since the systems
        /// were never created.
        /// </summary>
        private void InitializeParticlesEmitter(EvScreenManager a_screen_manager)
        {

            if (!Evolution.NoParticles)
            {

                a_screen_manager.Game.Components.Add(m_ground_impact_particles_system);
                a_screen_manager.Game.Components.Add(m_wood_impact_particles_system);
                a_screen_manager.Game.Components.Add(m_trail_system);

                a_screen_manager.Game.Components.Add(m_ball_team_system[0]);
                a_screen_manager.Game.Components.Add(m_ball_team_system[1]);
                a_screen_manager.Game.Components.Add(m_jack_arrow);

                a_screen_manager.Game.Components.Add(m_collision_ball_system);
                a_screen_manager.Game.Components.Add(m_invisible_contact_system);
                a_screen_manager.Game.Components.Add(m_ball_point_system);

                a_screen_manager.Game.Components.Add(m_magic_attract_pig_emitter);
                a_screen_manager.Game.Components.Add(m_magic_magnetic_emitter);
                a_screen_manager.Game.Components.Add(m_magic_explosive_emitter);
                a_screen_manager.Game.Components.Add(m_magic_repulsive_emitter);
                a_screen_manager.Game.Components.Add(m_magic_heavy_ball_emitter);
                a_screen_manager.Game.Components.Add(m_big_ball_point_system);

                a_screen_manager.Game.Components.Add(m_team_big_ball_system[0]);
                a_screen_manager.Game.Components.Add(m_team_big_ball_system[1]);
                a_screen_manager.Game.Components.Add(m_big_ball_hand_system);
                a_screen_manager.Game.Components.Add(m_magic_attract_pig_hand_system);
                a_screen_manager.Game.Components.Add(m_magic_explosive_hand_system);
                a_screen_manager.Game.Components.Add(m_magic_magnetic_hand_system);
                a_screen_manager.Game.Components.Add(m_magic_repulsive_hand_system);
                a_screen_manager.Game.Components.Add(m_magic_heavy_hand_system);


                m_trail_system.DrawOrder = 100;
                m_ball_team_system[0].DrawOrder = 105;
                m_ball_team_system[1].DrawOrder = 106;
                m_magic_heavy_ball_emitter.DrawOrder = 107;
                m_team_big_ball_system[0].DrawOrder = 108;
                m_team_big_ball_system[1].DrawOrder = 109;
                m_big_ball_hand_system.DrawOrder = 110;
                m_ball_point_system.DrawOrder = 111;
                m_big_ball_point_system.DrawOrder = 112;

                if (m_sonorous_emitters_system_array != null)
                {
                    for (int i = 0; i < m_sonorous_emitters_system_array.Length; i++)
                    {
                        a_screen_manager.Game.Components.Add(m_sonorous_emitters_system_array[i]);
                        m_sonorous_emitters_system_array[i].DrawOrder = 120 + i;
                    }
                }

                if (m_fireworks_sonorous_emitters_system_array != null)
                {
                    for (int j = 0; j < m_fireworks_sonorous_emitters_system_array.Length; j++)
                    {
                        a_screen_manager.Game.Components.Add(m_fireworks_sonorous_emitters_system_array[j]);
                        m_fireworks_sonorous_emitters_system_array[j].DrawOrder = 130 + j;
                    }
                }

                m_ground_impact_particles_system.DrawOrder = 141;
                m_wood_impact_particles_system.DrawOrder = 142;
                m_collision_ball_system.DrawOrder = 143;
                m_invisible_contact_system.DrawOrder = 144;
                m_magic_attract_pig_emitter.DrawOrder = 145;
                m_magic_magnetic_emitter.DrawOrder = 146;
                m_magic_explosive_emitter.DrawOrder = 147;
                m_magic_repulsive_emitter.DrawOrder = 148;

                m_magic_attract_pig_hand_system.DrawOrder = 150;
                m_magic_explosive_hand_system.DrawOrder = 151;
                m_magic_magnetic_hand_system.DrawOrder = 152;
                m_magic_repulsive_hand_system.DrawOrder = 153;
                m_magic_heavy_hand_system.DrawOrder = 154;
                m_jack_arrow.DrawOrder = 160;
            }
        }

        /// <summary>
        /// For each settings entry, finds the loaded system with the same name and wraps it with
        /// the entry's sound, keeping index i aligned with the settings so the Start methods can
        /// read that entry's EMITTER_POSITION. An entry with no match, as when NoParticles left the
        /// system array empty, stays null.
        /// </summary>
        private void InitializesSonorousEmitters()
        {
            if (m_settings.SONOROUS_EMITTERS != null)
            {
                m_sonorous_emitters_array = new EvSonourousParticleEmitter[m_settings.SONOROUS_EMITTERS.Length];

                for (int i = 0; i < m_settings.SONOROUS_EMITTERS.Length; i++)
                {
                    for (int j = 0; j < m_sonorous_emitters_system_array.Length; j++)
                    {
                        if (m_sonorous_emitters_system_array[j].Name == m_settings.SONOROUS_EMITTERS[i].EMITTER_SYSTEM_NAME)
                        {
                            m_sonorous_emitters_array[i] = new EvSonourousParticleEmitter(m_sonorous_emitters_system_array[j], m_settings.SONOROUS_EMITTERS[i].EMITTER_SOUND_NAME);
                            break;
                        }
                    }
                }
            }

            if (m_settings.FIREWORKS_EMITTERS != null)
            {
                m_fireworks_sonorous_emitters_array = new EvSonourousParticleEmitter[m_settings.FIREWORKS_EMITTERS.Length];

                for (int i = 0; i < m_settings.FIREWORKS_EMITTERS.Length; i++)
                {
                    for (int j = 0; j < m_fireworks_sonorous_emitters_system_array.Length; j++)
                    {
                        if (m_fireworks_sonorous_emitters_system_array[j].Name == m_settings.FIREWORKS_EMITTERS[i].EMITTER_SYSTEM_NAME)
                        {
                            m_fireworks_sonorous_emitters_array[i] = new EvSonourousParticleEmitter(m_fireworks_sonorous_emitters_system_array[j], m_settings.FIREWORKS_EMITTERS[i].EMITTER_SOUND_NAME);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the accumulated team scores, not the mene points: 13 to 9 with a target of 13
        /// ends the set.
        /// </summary>
        internal bool IsEndOfSet()
        {
            return m_teams[0].Score >= m_end_of_mene_score || m_teams[1].Score >= m_end_of_mene_score;
        }

        /// <summary>
        /// Two won sets end the game; TeamHasWonASet checks for exactly one.
        /// </summary>
        internal bool IsEndOfGame()
        {
            return m_won_set_count[0] >= 2 || m_won_set_count[1] >= 2;
        }

        /// <summary>
        /// A mene can end only after the jack is thrown, and does so when the jack is out of bounds
        /// or neither team holds a ball.
        /// </summary>
        internal bool IsEndOfMene()
        {
            if (m_jack_has_been_thrown)
            {
                if (!IsJackIsWithinBound() ||
                    (!m_teams[0].HasGotBall() &&
                    !m_teams[1].HasGotBall()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Inclusive box test on X and Z against the arrow target limits; the jack's height is
        /// ignored.
        /// </summary>
        private bool IsJackIsWithinBound()
        {
            if ((m_jack.Position.X <= m_arrow.MaxTargetPos.X) &&
                (m_jack.Position.Z <= m_arrow.MaxTargetPos.Z) &&
                (m_jack.Position.X >= m_arrow.MinTargetPos.X) &&
                (m_jack.Position.Z >= m_arrow.MinTargetPos.Z))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Reads the global game length; only BestOf313 is played over more than one set.
        /// </summary>
        internal bool IsAOneSetParty()
        {
            return Evolution.ScreenManager.PartyGlobal.m_game_length != EvPartyGlobal.EvPartyGameLength.BestOf313;
        }

        /// <summary>
        /// Compares the current player's animation time with the stand or sit time chosen by
        /// BeginThrow.
        /// </summary>
        internal bool IsTimeToThrow()
        {
            return m_teams[m_current_team].GetCurrentPlayer().CurrentAnimationTime.TotalSeconds >= m_throw_time;
        }

        /// <summary>
        /// True when the given team leads and, just after the first opponent ball that ends its
        /// run, the next ball is its own again: A, A, B, A gives true for A. Gives false with the
        /// jack out of bounds, no ball in bounds, or a run that covers every ball.
        /// </summary>
        internal bool IsThereA2PointShoot(int a_current_team)
        {
            if (IsJackIsWithinBound())
            {
                m_nearest_balls_list.Clear();

                foreach (EvBall l_ball in m_balls_on_field_array)
                {
                    if (l_ball != null && !l_ball.OutOfBounds)
                    {
                        m_nearest_balls_list.Add(l_ball);
                    }
                }
                if (m_nearest_balls_list.Count > 0)
                {
                    EvBall.JackPosition = m_jack.Position;
                    m_nearest_balls_list.Sort();

                    int l_current_team_index;

                    if (m_teams[0].OwnThisBall(m_nearest_balls_list[0]))
                    {
                        l_current_team_index = 0;
                    }
                    else
                    {
                        l_current_team_index = 1;
                    }

                    int i;

                    for (i = 0; i < m_nearest_balls_list.Count; i++)
                    {
                        if (!m_teams[l_current_team_index].OwnThisBall(m_nearest_balls_list[i]))
                        {
                            break;
                        }
                    }

                    if ((l_current_team_index == a_current_team) && (i + 1 < m_nearest_balls_list.Count) && m_teams[l_current_team_index].OwnThisBall(m_nearest_balls_list[i + 1]))
                    {
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// With the jack in bounds and a ball on the field, a team that does not lead gets true.
        /// For the leader, the target is the first opponent ball after its run, and the shot is
        /// easy when none of the team's other in-bound balls lies within MIN_DIST_TO_SHOOT of it:
        /// an own ball 20 units away gives false, and 30 units gives true. A leader with no
        /// opponent ball in bounds gets false.
        /// </summary>
        internal bool IsThereAnEasyShot(int a_current_team)
        {
            if (IsJackIsWithinBound())
            {
                m_nearest_balls_list.Clear();

                foreach (EvBall l_ball in m_balls_on_field_array)
                {
                    if (l_ball != null && !l_ball.OutOfBounds)
                    {
                        m_nearest_balls_list.Add(l_ball);
                    }
                }
                if (m_nearest_balls_list.Count > 0)
                {
                    EvBall.JackPosition = m_jack.Position;
                    m_nearest_balls_list.Sort();

                    int l_current_team_index;

                    if (m_teams[0].OwnThisBall(m_nearest_balls_list[0]))
                    {
                        l_current_team_index = 0;
                    }
                    else
                    {
                        l_current_team_index = 1;
                    }

                    int i;

                    for (i = 0; i < m_nearest_balls_list.Count; i++)
                    {
                        if (!m_teams[l_current_team_index].OwnThisBall(m_nearest_balls_list[i]))
                        {
                            break;
                        }
                    }
                    if (l_current_team_index == a_current_team)
                    {
                        if (i < m_nearest_balls_list.Count)
                        {
                            float l_min_dist = float.MaxValue;
                            bool l_one_ball_is_in_the_way = false;
                            float l_dist;
                            foreach (EvBall l_ball in m_balls_on_field_array)
                            {
                                if (l_ball != null && !l_ball.OutOfBounds && l_ball != m_nearest_balls_list[i] && 
                                    m_teams[a_current_team].OwnThisBall(l_ball))
                                {
                                    l_one_ball_is_in_the_way = true;
                                    l_dist = Vector3.Distance(l_ball.Position, m_nearest_balls_list[i].Position);
                                    if (l_dist < l_min_dist)
                                    {
                                        l_min_dist = l_dist;
                                    }
                                }
                            }
                            return (l_one_ball_is_in_the_way) ? (l_min_dist > MIN_DIST_TO_SHOOT) : true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True as soon as one slot holds a ball still flagged in bounds; an empty field gives
        /// false.
        /// </summary>
        public bool IsThereAValidBallOnField()
        {
            for (int i = 0; i < m_balls_on_field_array.Length; i++)
            {
                if (m_balls_on_field_array[i] != null && !m_balls_on_field_array[i].OutOfBounds)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test limited to balls the given team owns.
        /// </summary>
        public bool IsThereAValidBallOnField(int a_team_index)
        {
            for (int i = 0; i < m_balls_on_field_array.Length; i++)
            {
                if (m_balls_on_field_array[i] != null && !m_balls_on_field_array[i].OutOfBounds && m_teams[a_team_index].OwnThisBall(m_balls_on_field_array[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the ball nearest the jack is a SUPER_HEAVY magic ball of the opposite team;
        /// false with the jack out of bounds or no ball in bounds.
        /// </summary>
        internal bool IsThereOppositeHeavyBallOnFieldLeading()
        {
            if (IsJackIsWithinBound())
            {
                m_nearest_balls_list.Clear();

                foreach (EvBall l_ball in m_balls_on_field_array)
                {
                    if (l_ball != null && !l_ball.OutOfBounds)
                    {
                        m_nearest_balls_list.Add(l_ball);
                    }
                }
                if (m_nearest_balls_list.Count > 0)
                {
                    EvBall.JackPosition = m_jack.Position;
                    m_nearest_balls_list.Sort();


                    if (m_teams[OppositeTeam].OwnThisBall(m_nearest_balls_list[0]) && m_nearest_balls_list[0].MagicBallType ==
                                EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_SUPER_HEAVY)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts the non-leader balls from rank 1 outward, stopping at the leader's next ball. It
        /// also stops at a ball more than MIN_DISTANCE_TO_POINT from the jack while the team other
        /// than a_team_index still holds balls. Returns true when that other team holds no ball, or
        /// when the count is not zero and exceeds that team's remaining balls. Example: A, B, B, A
        /// with both B balls within 64 and 1 ball remaining gives 2 &gt; 1, so true.
        /// </summary>
        public bool IsThereSafeBallIfShoot(int a_team_index)
        {
            if (IsJackIsWithinBound())
            {
                m_nearest_balls_list.Clear();

                foreach (EvBall l_ball in m_balls_on_field_array)
                {
                    if (l_ball != null && !l_ball.OutOfBounds)
                    {
                        m_nearest_balls_list.Add(l_ball);
                    }
                }
                if (m_nearest_balls_list.Count > 0)
                {
                    EvBall.JackPosition = m_jack.Position;
                    m_nearest_balls_list.Sort();

                    int l_current_team_index;

                    if (m_teams[0].OwnThisBall(m_nearest_balls_list[0]))
                    {
                        l_current_team_index = 0;
                    }
                    else
                    {
                        l_current_team_index = 1;
                    }

                    int i;
                    int l_security_ball_count = 0;
                    for (i = 1; i < m_nearest_balls_list.Count; i++)
                    {
                        if (m_teams[l_current_team_index].OwnThisBall(m_nearest_balls_list[i]))
                        {
                            break;
                        }

                        if ((m_teams[(a_team_index != 0) ? 0 : 1].GetRemainingBallsCount() > 0) &&
                            (Vector3.Distance(m_jack.Position, m_nearest_balls_list[i].Position) > MIN_DISTANCE_TO_POINT))
                        {
                            break;
                        }
                        l_security_ball_count++;
                    }


                    if ((m_teams[(a_team_index != 0) ? 0 : 1].GetRemainingBallsCount() == 0) || ((l_security_ball_count != 0) &&
                        (l_security_ball_count > m_teams[(a_team_index != 0) ? 0 : 1].GetRemainingBallsCount())))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when the two balls nearest the jack both belong to the opposite team and their
        /// centres are closer than 3.8 times the sum of their radii; radii 4 and 4 give a limit of
        /// 30.4.
        /// </summary>
        internal bool IsThereTwoOppositeTeamCloseLeadingBalls()
        {
            if (IsJackIsWithinBound())
            {
                m_nearest_balls_list.Clear();

                foreach (EvBall l_ball in m_balls_on_field_array)
                {
                    if (l_ball != null && !l_ball.OutOfBounds)
                    {
                        m_nearest_balls_list.Add(l_ball);
                    }
                }
                if (m_nearest_balls_list.Count > 0)
                {

                    EvBall.JackPosition = m_jack.Position;
                    m_nearest_balls_list.Sort();

                    int i;

                    for (i = 0; i < m_nearest_balls_list.Count; i++)
                    {
                        if (!m_teams[OppositeTeam].OwnThisBall(m_nearest_balls_list[i]))
                        {
                            break;
                        }
                    }

                    if (i >= 2)
                    {
                        float l_dist = Vector3.Distance(m_nearest_balls_list[0].Position, m_nearest_balls_list[1].Position);
                        if (l_dist < 3.8f * (m_nearest_balls_list[0].Radius + m_nearest_balls_list[1].Radius))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the arrow, field, jack, particle systems, shadows, sound emitter systems and
        /// lottery, then loads the physics settings. It needs the arrays sized by the constructor,
        /// and must run before Initialize, which uses all of these.
        /// </summary>
        public void LoadContent()
        {
            if (m_content_manager == null)
            {
                m_content_manager = new ContentManager(Evolution.ScreenManager.Game.Services);
            }

            m_arrow = new EvArrow("fleche01", "target", m_content_manager);
            m_field = new EvModel(m_game_settings.LevelFileName, false, m_content_manager);

            m_jack = new EvBall("cochonnet", m_content_manager);


            if (!Evolution.NoParticles)
            {


                // Impact effects have one settings file per level, for example
                // "ground_puff_level1" for level 1.
                string l_particles_settings_file_path = "ground_puff_level" + Evolution.ScreenManager.PartyGlobal.m_choosen_level;


                m_ground_impact_particles_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                        m_content_manager,
                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "wood_puff_level" + Evolution.ScreenManager.PartyGlobal.m_choosen_level;
                m_wood_impact_particles_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                        m_content_manager,
                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "ball_trail";

                m_trail_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                        m_content_manager,
                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "jack_arrow";
                m_jack_arrow = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                        m_content_manager,
                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "team1_ball";
                m_ball_team_system = new EvParticlesSystem[2];
                m_ball_team_system[0] = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                    m_content_manager,
                                                    l_particles_settings_file_path);

                l_particles_settings_file_path = "team2_ball";
                m_ball_team_system[1] = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                    m_content_manager,
                                                    l_particles_settings_file_path);

                l_particles_settings_file_path = "team1_ball_big";
                m_team_big_ball_system = new EvParticlesSystem[2];
                m_team_big_ball_system[0] = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                    m_content_manager,
                                                    l_particles_settings_file_path);

                l_particles_settings_file_path = "team2_ball_big";
                m_team_big_ball_system[1] = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                    m_content_manager,
                                                    l_particles_settings_file_path);

                l_particles_settings_file_path = "sparks";
                m_collision_ball_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                    m_content_manager,
                                                    l_particles_settings_file_path);

                l_particles_settings_file_path = "desintegrate";
                m_invisible_contact_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "ball_point";
                m_ball_point_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                   m_content_manager,
                                                   l_particles_settings_file_path);

                l_particles_settings_file_path = "ball_point_big";
                m_big_ball_point_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                    m_content_manager,
                                                    l_particles_settings_file_path);


                l_particles_settings_file_path = "bigball_hand";
                m_big_ball_hand_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                    m_content_manager,
                                                    l_particles_settings_file_path);

                l_particles_settings_file_path = "jack_to_ball";
                m_magic_attract_pig_emitter = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);
                l_particles_settings_file_path = "jack_to_ball_hand";
                m_magic_attract_pig_hand_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "magnetic";
                m_magic_magnetic_emitter = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "magnetic_hand";
                m_magic_magnetic_hand_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "explosion";
                m_magic_explosive_emitter = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "explosion_hand";
                m_magic_explosive_hand_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "repulsiv";
                m_magic_repulsive_emitter = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "repulsiv_hand";
                m_magic_repulsive_hand_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "heavy_ball";
                m_magic_heavy_ball_emitter = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);

                l_particles_settings_file_path = "heavy_ball_hand";
                m_magic_heavy_hand_system = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                                        m_content_manager,
                                                        l_particles_settings_file_path);

                
            }

            // Ball and jack shadows use the smaller sizes only in RealSize mode.
            for (int i = 0; i < m_balls_shadows_array.Length; i++)
            {
                if (Evolution.ScreenManager.PartyGlobal.m_game_mode != EvPartyGlobal.EvPartyGameMode.RealSize)
                {
                    m_balls_shadows_array[i] = new EvShadowPill(
                            m_content_manager,
                            BALL_SHADOW_SIZE,
                            SHADOW_FILE_NAME);
                }
                else
                {
                    m_balls_shadows_array[i] = new EvShadowPill(
                            m_content_manager,
                            BALL_REAL_SIZE_SHADOW_SIZE,
                            SHADOW_FILE_NAME);
                }
                m_balls_shadows_array[i].LoadContent();
            }
            if (Evolution.ScreenManager.PartyGlobal.m_game_mode != EvPartyGlobal.EvPartyGameMode.RealSize)
            {
                m_jack_shadow = new EvShadowPill(
                        m_content_manager,
                        JACK_SHADOW_SIZE,
                        SHADOW_FILE_NAME);
            }
            else
            {
                m_jack_shadow = new EvShadowPill(
                        m_content_manager,
                        JACK_REAL_SIZE_SHADOW_SIZE,
                        SHADOW_FILE_NAME);
            }
            m_jack_shadow.LoadContent();

            for (int i = 0; i < m_characters_shadow.Length; i++)
            {
                m_characters_shadow[i] = new EvShadowPill(
                        m_content_manager,
                        CHARACTER_SHOW_SIZE,
                        SHADOW_FILE_NAME);
                m_characters_shadow[i].LoadContent();
                // Character shadows start visible; ThrowBall and ThrowJack switch on the ball and
                // jack shadows.
                m_characters_shadow[i].Visible = true;
            }

            //////FIRE WORKS
            LoadSonorousEmitters();

            m_magic_ball_lotery = new EvMagicBallLotery(m_content_manager);
            m_magic_ball_lotery.LoadContent();

            // Loaded last, through the content manager created above.
            LoadPhysicsSettings(Evolution.ScreenManager);
        }

        /// <summary>
        /// Loads the game settings, then the party settings from the per-level file, or from
        /// PartySettings.xml without a screen manager. A null party-settings result falls back to a
        /// default instance. Level glow settings are applied only when both they and the glow post
        /// effect exist. Finally the light direction and colours from the party settings are
        /// published to the engine.
        /// </summary>
        private void LoadSettings(EvScreenManager a_screen_manager)
        {
            m_game_settings = (EvGameSettings)EvSettings.EvSettings.Load(System.IO.Path.Combine(EvDirectories.ContentDirectory, GAMES_SETTINGS_FILENAME), typeof(EvGameSettings));

            string l_path = null;

            if (a_screen_manager != null)
            {
                l_path = LEVEL_SETTINGS_COMMON_FILE_NAME + a_screen_manager.PartyGlobal.m_choosen_level + ".xml";
            }
            else
            {
                l_path = PARTY_SETTINGS_FILENAME;
            }

            m_settings = (EvPartySettings)EvSettings.EvSettings.Load(System.IO.Path.Combine(EvDirectories.ContentDirectory, l_path), typeof(EvPartySettings));
            if (m_settings == null)
            {
                m_settings = new EvPartySettings();
            }


            if (a_screen_manager != null)
            {
                l_path = LEVEL_SETTINGS_COMMON_FILE_NAME + a_screen_manager.PartyGlobal.m_choosen_level + "Glow.xml";
                EvGlowEffectSettings l_glow_settings = (EvGlowEffectSettings)EvSettings.EvSettings.Load(System.IO.Path.Combine(EvDirectories.ContentDirectory, l_path), typeof(EvGlowEffectSettings));
                if (l_glow_settings != null && Evolution.GlowPostEffect != null)
                {
                    Evolution.GlowPostEffect.SetSettings(l_glow_settings);
                }
            }


            //Ligth Setup
            Evolution.LightDirection = m_settings.LigthDirection;
            Evolution.DirectionalColor = new Color(m_settings.LightColorDiffuse);
            Evolution.HemiDirection = m_settings.HemiDirection;
            Evolution.SkyColor = m_settings.SkyColor;
            Evolution.GroundColor = m_settings.GroundColor;
        }

        /// <summary>
        /// Loads through the content pipeline, so the path carries no extension, and copies floor
        /// friction, restitution and gravity into the physics world. The drag for heavy balls is
        /// ten times the normal floor friction: 0.3 gives 3.
        /// </summary>
        public void LoadPhysicsSettings(EvScreenManager a_screen_manager)
        {
            string l_path = LEVEL_SETTINGS_COMMON_FILE_NAME + a_screen_manager.PartyGlobal.m_choosen_level + LEVEL_PHYSICS_SETTINGS_FILE_NAME;
            l_path = System.IO.Path.Combine(EvDirectories.ContentDirectory, l_path);
            m_physic_settings = m_content_manager.Load<EvPhysicsSettings>(l_path);

            Evolution.PhysicWorld.PlaneFriction = m_physic_settings.m_plane_friction;
            Evolution.PhysicWorld.PlaneResitution = m_physic_settings.m_plane_restitution;

            Evolution.m_gravity_magnitude = m_physic_settings.m_y_gravity_magnitude;
            // Gravity points down the Y axis with the loaded magnitude, and is set both on the
            // static vector and on the world's gravity force.
            EvPhysicVector3.Gravity = new EvPhysicVector3(0, -Evolution.m_gravity_magnitude, 0);
            Evolution.PhysicWorld.Gravity.Gravity = EvPhysicVector3.Gravity;

            Evolution.PhysicWorld.DragOnFloor.FrictionCoefficient = m_physic_settings.m_friction_on_floor;
            Evolution.PhysicWorld.DragOnFloorHeavyBall.FrictionCoefficient = 10*m_physic_settings.m_friction_on_floor;
        }

        /// <summary>
        /// Creates one particle system per distinct system name in the settings. Each entry scans
        /// the temporary array and stops at a system with the same name, or creates one in the
        /// first empty slot, so distinct names fill the front: names X, Y, X give two systems, X
        /// and Y. The front l_count systems are then copied into an exactly sized array; with
        /// NoParticles nothing is created and the array is empty.
        /// </summary>
        private void LoadSonorousEmitters()
        {
            if (m_settings.SONOROUS_EMITTERS != null)
            {
                EvParticlesSystem[] l_particle_system = new EvParticlesSystem[m_settings.SONOROUS_EMITTERS.Length];

                int l_count = 0;

                for (int i = 0; i < m_settings.SONOROUS_EMITTERS.Length; i++)
                {
                    for (int j = 0; j < l_particle_system.Length; j++)
                    {
                        if (l_particle_system[j] == null)
                        {
                            if (!Evolution.NoParticles)
                            {
                                l_particle_system[j] = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                        m_content_manager,
                                        m_settings.SONOROUS_EMITTERS[i].EMITTER_SYSTEM_NAME);
                                l_count++;
                            }
                            break;
                        }
                        else if (l_particle_system[j].Name == m_settings.SONOROUS_EMITTERS[i].EMITTER_SYSTEM_NAME)
                        {
                            break;
                        }
                    }
                }

                m_sonorous_emitters_system_array = new EvParticlesSystem[l_count];
                for (int i = 0; i < l_count; i++)
                {
                    m_sonorous_emitters_system_array[i] = l_particle_system[i];
                }
            }

            if (m_settings.FIREWORKS_EMITTERS != null)
            {
                EvParticlesSystem[] l_particle_system = new EvParticlesSystem[m_settings.FIREWORKS_EMITTERS.Length];

                int l_count = 0;

                for (int i = 0; i < m_settings.FIREWORKS_EMITTERS.Length; i++)
                {
                    for (int j = 0; j < l_particle_system.Length; j++)
                    {
                        if (l_particle_system[j] == null)
                        {
                            if (!Evolution.NoParticles)
                            {
                                l_particle_system[j] = new EvParticlesSystem(Evolution.ScreenManager.Game,
                                        m_content_manager,
                                        m_settings.FIREWORKS_EMITTERS[i].EMITTER_SYSTEM_NAME);
                                l_count++;
                            }
                            break;
                        }
                        else if (l_particle_system[j].Name == m_settings.FIREWORKS_EMITTERS[i].EMITTER_SYSTEM_NAME)
                        {
                            break;
                        }
                    }
                }

                m_fireworks_sonorous_emitters_system_array = new EvParticlesSystem[l_count];
                for (int i = 0; i < l_count; i++)
                {
                    m_fireworks_sonorous_emitters_system_array[i] = l_particle_system[i];
                }
            }
        }

        /// <summary>
        /// Stores this frame's fade and recovered flags for drawing, advances the state manager,
        /// then moves shadows and sound emitters, and finally runs the vibration countdown.
        /// </summary>
        public virtual void Update(byte a_transition_alpha, bool a_is_recovered)
        {

            m_transition_alpha = a_transition_alpha;
            m_is_recovered= a_is_recovered;
            
            m_state_manager.Update();
            
            UpdatesShadows();

            #region Update fireworks
            if (m_sonorous_emitters_array != null)
            {
                for (int i = 0; i < m_sonorous_emitters_array.Length; i++)
                {
                    if (m_sonorous_emitters_array[i] != null)
                    {
                        m_sonorous_emitters_array[i].Update(
                           Evolution.GameTimer,
                           m_sonorous_emitters_array[i].Position);
                    }
                }
            }

            if (m_fireworks_sonorous_emitters_array != null)
            {
                for (int i = 0; i < m_fireworks_sonorous_emitters_array.Length; i++)
                {
                    if (m_fireworks_sonorous_emitters_array[i] != null)
                    {
                        m_fireworks_sonorous_emitters_array[i].Update(
                           Evolution.GameTimer,
                           m_fireworks_sonorous_emitters_array[i].Position);
                    }
                }
            }
            #endregion

            // Counts down by elapsed time. The motors are turned off on the first frame after it
            // runs out, and clearing m_vibration_started keeps that from repeating.
            if (m_vibration_duration > 0)
            {
                m_vibration_duration -= (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                if (m_vibration_started)
                {
                    EvGamePadsManager.GetGamePad(GetGamePadPlayerIndex()).SetVibration(0, 0);
                    m_vibration_started = false;
                }
            }

        }

        /// <summary>
        /// Moves at most one point per team per call from the caller's array into the team scores,
        /// with a sound for each point. {2, 0} needs two calls to empty, and leaves team 0 two
        /// points higher. The caller's array contents are changed.
        /// </summary>
        internal void UpdateAnimatedScore(ref int[] a_score)
        {
            
        
            if (a_score[0] > 0)
            {
                m_teams[0].Score += 1;
                a_score[0]--;
                if (Evolution.SoundManager != null)
                {
                    Evolution.SoundManager.Play2DCue("ballTakesPoint");
                }
            }
            if (a_score[1] > 0)
            {
                m_teams[1].Score += 1;
                a_score[1]--;
                if (Evolution.SoundManager != null)
                {
                    Evolution.SoundManager.Play2DCue("ballTakesPoint");
                }
            }
            
        }

        internal void NewUpdateTeams()
        {
            foreach (EvTeam l_team in m_teams)
            {
                l_team.NewUpdate();
            }
        }

        /// <summary>
        /// Each particle system is disabled, hidden, removed from the game components and dropped;
        /// the null checks let this run when NoParticles left them unset. Shadows are disposed,
        /// sound emitters are stopped before their systems are removed, and the content manager is
        /// unloaded last, after every component that draws from it has been removed.
        /// </summary>
        public void UnloadContent()
        {
            #region Particle suppresion
            if (m_ground_impact_particles_system != null)
            {
                m_ground_impact_particles_system.Enabled = false;
                m_ground_impact_particles_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_ground_impact_particles_system);
                m_ground_impact_particles_system = null;
            }

            if (m_wood_impact_particles_system != null)
            {
                m_wood_impact_particles_system.Enabled = false;
                m_wood_impact_particles_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_wood_impact_particles_system);
                m_wood_impact_particles_system = null;
            }

            if (m_trail_system != null)
            {
                m_trail_system.Enabled = false;
                m_trail_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_trail_system);
                m_trail_system = null;
            }

            if (m_jack_arrow != null)
            {
                m_jack_arrow.Enabled = false;
                m_jack_arrow.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_jack_arrow);
                m_jack_arrow = null;
            }
            if (m_ball_team_system != null)
            {
                if (m_ball_team_system[0] != null)
                {
                    m_ball_team_system[0].Enabled = false;
                    m_ball_team_system[0].Visible = false;
                    Evolution.ScreenManager.Game.Components.Remove(m_ball_team_system[0]);
                    m_ball_team_system[0] = null;
                }
                if (m_ball_team_system[1] != null)
                {
                    m_ball_team_system[1].Enabled = false;
                    m_ball_team_system[1].Visible = false;
                    Evolution.ScreenManager.Game.Components.Remove(m_ball_team_system[1]);
                    m_ball_team_system[1] = null;
                }
            }
            if (m_team_big_ball_system != null)
            {
                if (m_team_big_ball_system[0] != null)
                {
                    m_team_big_ball_system[0].Enabled = false;
                    m_team_big_ball_system[0].Visible = false;
                    Evolution.ScreenManager.Game.Components.Remove(m_team_big_ball_system[0]);
                    m_team_big_ball_system[0] = null;
                }
                if (m_team_big_ball_system[1] != null)
                {
                    m_team_big_ball_system[1].Enabled = false;
                    m_team_big_ball_system[1].Visible = false;
                    Evolution.ScreenManager.Game.Components.Remove(m_team_big_ball_system[1]);
                    m_team_big_ball_system[1] = null;
                }
            }

            if (m_collision_ball_system != null)
            {
                m_collision_ball_system.Enabled = false;
                m_collision_ball_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_collision_ball_system);
                m_collision_ball_system = null;
            }


            if (m_invisible_contact_system != null)
            {
                m_invisible_contact_system.Enabled = false;
                m_invisible_contact_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_invisible_contact_system);
                m_invisible_contact_system = null;
            }

            if (m_ball_point_system != null)
            {
                m_ball_point_system.Enabled = false;
                m_ball_point_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_ball_point_system);
                m_ball_point_system = null;
            }

            if (m_big_ball_point_system != null)
            {
                m_big_ball_point_system.Enabled = false;
                m_big_ball_point_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_big_ball_point_system);
                m_big_ball_point_system = null;
            }

            if (m_big_ball_hand_system != null)
            {
                m_big_ball_hand_system.Enabled = false;
                m_big_ball_hand_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_big_ball_hand_system);
                m_big_ball_hand_system = null;
            }

            if (m_magic_attract_pig_emitter != null)
            {
                m_magic_attract_pig_emitter.Enabled = false;
                m_magic_attract_pig_emitter.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_magic_attract_pig_emitter);
                m_magic_attract_pig_emitter = null;
            }

            if (m_magic_attract_pig_hand_system != null)
            {
                m_magic_attract_pig_hand_system.Enabled = false;
                m_magic_attract_pig_hand_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_magic_attract_pig_hand_system);
                m_magic_attract_pig_hand_system = null;
            }

            if (m_magic_magnetic_emitter != null)
            {
                m_magic_magnetic_emitter.Enabled = false;
                m_magic_magnetic_emitter.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_magic_magnetic_emitter);
                m_magic_magnetic_emitter = null;
            }

            if (m_magic_magnetic_hand_system != null)
            {
                m_magic_magnetic_hand_system.Enabled = false;
                m_magic_magnetic_hand_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_magic_magnetic_hand_system);
                m_magic_magnetic_hand_system = null;
            }


            if (m_magic_explosive_emitter != null)
            {
                m_magic_explosive_emitter.Enabled = false;
                m_magic_explosive_emitter.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_magic_explosive_emitter);
                m_magic_explosive_emitter = null;
            }

            if (m_magic_explosive_hand_system != null)
            {
                m_magic_explosive_hand_system.Enabled = false;
                m_magic_explosive_hand_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_magic_explosive_hand_system);
                m_magic_explosive_hand_system = null;
            }

            if (m_magic_repulsive_emitter != null)
            {
                m_magic_repulsive_emitter.Enabled = false;
                m_magic_repulsive_emitter.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_magic_repulsive_emitter);
                m_magic_repulsive_emitter = null;
            }

            if (m_magic_repulsive_hand_system != null)
            {
                m_magic_repulsive_hand_system.Enabled = false;
                m_magic_repulsive_hand_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_magic_repulsive_hand_system);
                m_magic_repulsive_hand_system = null;
            }

            if (m_magic_heavy_ball_emitter != null)
            {
                m_magic_heavy_ball_emitter.Enabled = false;
                m_magic_heavy_ball_emitter.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_magic_heavy_ball_emitter);
                m_magic_heavy_ball_emitter = null;
            }

            if (m_magic_heavy_hand_system != null)
            {
                m_magic_heavy_hand_system.Enabled = false;
                m_magic_heavy_hand_system.Visible = false;
                Evolution.ScreenManager.Game.Components.Remove(m_magic_heavy_hand_system);
                m_magic_heavy_hand_system = null;
            }
            
            #endregion

            for (int i = 0; i < m_balls_shadows_array.Length; i++)
            {
                if (m_balls_shadows_array[i] != null)
                {
                    m_balls_shadows_array[i].Dispose();
                    m_balls_shadows_array[i] = null;
                }
            }

            if (m_jack_shadow != null)
            {
                m_jack_shadow.Dispose();
            }

            for (int i = 0; i < m_characters_shadow.Length; i++)
            {
                if (m_characters_shadow[i] != null)
                {
                    m_characters_shadow[i].Dispose();
                    m_characters_shadow[i] = null;
                }
            }

            #region Stop Sound
            StopSonorousEmitters();

            if (m_sonorous_emitters_system_array != null)
            {
                for (int i = 0; i < m_sonorous_emitters_system_array.Length; i++)
                {
                    if (m_sonorous_emitters_system_array[i] != null)
                    {
                        m_sonorous_emitters_system_array[i].Enabled = false;
                        m_sonorous_emitters_system_array[i].Visible = false;
                        Evolution.ScreenManager.Game.Components.Remove(m_sonorous_emitters_system_array[i]);
                        m_sonorous_emitters_system_array[i] = null;
                    }
                }
            }
            #endregion

            #region Clean fireworks
            //////FIRE WORKS
            StopSonorousEmittersFireworks();

            if (m_fireworks_sonorous_emitters_system_array != null)
            {
                for (int i = 0; i < m_fireworks_sonorous_emitters_system_array.Length; i++)
                {
                    if (m_fireworks_sonorous_emitters_system_array[i] != null)
                    {
                        m_fireworks_sonorous_emitters_system_array[i].Enabled = false;
                        m_fireworks_sonorous_emitters_system_array[i].Visible = false;
                        Evolution.ScreenManager.Game.Components.Remove(m_fireworks_sonorous_emitters_system_array[i]);
                        m_fireworks_sonorous_emitters_system_array[i] = null;
                    }
                }
            }
            #endregion

            m_content_manager.Unload();
        }

        /// <summary>
        /// The computer decision runs first, so the arrow receives this frame's target and angle.
        /// </summary>
        internal void UpdateArrow(EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel a_normal_difficulty)
        {
            ComputerUpdateArrow();

            m_arrow.Update((float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds,
                            GetGamePadPlayerIndex(),
                            a_normal_difficulty,
                            CurrentPlayer.HumanPlayer,
                            m_decision_target,
                            m_decision_angle);
        }

        /// <summary>
        /// For a computer player after the jack is thrown, asks the decision manager once, and lets
        /// the chosen action set posture, target, angle and magic ball. A result not listed changes
        /// nothing but still sets DecisionTaken. In every other case the decision target copies the
        /// arrow's own target, so UpdateArrow passes back an unchanged aim.
        /// </summary>
        protected void ComputerUpdateArrow()
        {

            if (m_jack_has_been_thrown && !CurrentPlayer.HumanPlayer)
            {
                if (!this.DecisionTaken)
                {
                    EvAI.EvAINode.EvNodeResult l_decision = m_decision_manager.GetDecision();
                    switch (l_decision)
                    {
                        case EvAI.EvAINode.EvNodeResult.POINTE:
                            ComputerPointe();
                            break;
                        case EvAI.EvAINode.EvNodeResult.TIR:
                            ComputerShoot();
                            break;
                        case EvAI.EvAINode.EvNodeResult.THROW_OUT:
                            ComputerThrowOut(l_decision);
                            break;
                        case EvAI.EvAINode.EvNodeResult.TIR_HEAVY_BALL:
                            ComputerShootHeavyBall();
                            break;
                        case EvAI.EvAINode.EvNodeResult.POINTE_HEAVY_BALL:
                            ComputerPointeHeavyBall();
                            break;
                        case EvAI.EvAINode.EvNodeResult.POINTE_REPULSIVE_BALL:
                            ComputerPointRepulsiveBall();
                            break;
                        case EvAI.EvAINode.EvNodeResult.POINTE_MAGNET_BALL:
                            ComputerPointMagnetBall();
                            break;
                        case EvAI.EvAINode.EvNodeResult.POINTE_ATTRACT_PIG:
                            ComputerPointAttractPigBall();
                            break;
                        case EvAI.EvAINode.EvNodeResult.SHOOT_HEAVY_WITH_EXPLOSIVE:
                            ComputerShootHeavyWithExplosiveBall();
                            break;
                        case EvAI.EvAINode.EvNodeResult.SHOOT_EXPLOSIVE_IN_HOLE:
                            ComputerShootExplosive();
                            break;
                        case EvAI.EvAINode.EvNodeResult.SHOOT_MEGA_BIG:
                            ComputerShootMegaBig();
                            break;
                    }
                    this.DecisionTaken = true;
                }
            }
            else
            {
                m_decision_target = m_arrow.TargetPosition;
            }

        }

        /// <summary>
        /// Shoots standing at the centre of the whole leading run of the opposite team (a count of
        /// 0 means no limit), using the explosive ball.
        /// </summary>
        private void ComputerShootExplosive()
        {
            this.StandUp();
            m_decision_target = GetTeamLeadingBallsBarycentre(this.OppositeTeam, 0);
            GetMagicBallOfType(EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_EXPLOSIV);
        }

        /// <summary>
        /// Same as the explosive shot, but averages only the first two balls of the opposing run,
        /// using the mega big ball.
        /// </summary>
        private void ComputerShootMegaBig()
        {
            this.StandUp();
            m_decision_target = GetTeamLeadingBallsBarycentre(this.OppositeTeam, 2);
            GetMagicBallOfType(EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MEGA_BIG);
        }

        /// <summary>
        /// Targets the opposing super heavy ball found by GetHeavyBallToShoot, using the explosive
        /// ball.
        /// </summary>
        private void ComputerShootHeavyWithExplosiveBall()
        {
            this.StandUp();
            m_decision_target = GetHeavyBallToShoot(this.CurrentTeam);
            GetMagicBallOfType(EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_EXPLOSIV);
        }

        /// <summary>
        /// Points sitting toward the average position of the team's own in-bound balls, avoiding
        /// opponent balls on the way. The angle is 45° when own balls lie on the rolling path and
        /// 55° otherwise; the path test reads the target set just before it.
        /// </summary>
        private void ComputerPointAttractPigBall()
        {
            this.Sit();
            m_decision_target = GetPointTarget(GetTeamBallsBarycentre(this.CurrentTeam));

            if (IsThereAnyTeamBallOnTheWay())
            {
                m_decision_angle = MathHelper.ToRadians(45);
            }
            else
            {
                m_decision_angle = MathHelper.ToRadians(55);
            }
            GetMagicBallOfType(EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_ATTRACT_PIG);
        }

        /// <summary>
        /// Averages the in-bound balls of the team: balls at (10, 0, 0) and (30, 0, 20) give (20,
        /// 0, 10). With no ball, the result is Vector3.Zero.
        /// </summary>
        private Vector3 GetTeamBallsBarycentre(int a_team_index)
        {
            int l_ball_count = 0;
            Vector3 l_ball_position = Vector3.Zero;
            foreach (EvBall l_ball in m_balls_on_field_array)
            {
                if (l_ball != null && !l_ball.OutOfBounds && this.Teams[a_team_index].OwnThisBall(l_ball))
                {
                    l_ball_position += l_ball.Position;
                    l_ball_count++;
                }
            }

            if (l_ball_count != 0)
            {
                l_ball_position /= l_ball_count;
            }

            return l_ball_position;
        }

        /// <summary>
        /// Gets the barycentre of the balls of the given team that lie nearest to the jack,
        /// before any ball of the other team.
        /// </summary>
        /// <param name="a_team_index">Index of the team</param>
        /// <param name="a_ball_count">Maximum number of balls to take, 0 for all of them</param>
        /// <returns>The barycentre, or Vector3.Zero if no ball is taken</returns>
        private Vector3 GetTeamLeadingBallsBarycentre(int a_team_index, int a_ball_count)
        {
            Vector3 l_ball_position = Vector3.Zero;
            m_nearest_balls_list.Clear();
            foreach (EvBall l_ball in m_balls_on_field_array)
            {
                if (l_ball != null && !l_ball.OutOfBounds)
                {
                    m_nearest_balls_list.Add(l_ball);
                }
            }

            if (m_nearest_balls_list.Count > 0)
            {
                EvBall.JackPosition = m_jack.Position;
                m_nearest_balls_list.Sort();

                int l_current_team = 0;
                foreach (EvBall l_ball in m_nearest_balls_list)
                {
                    if (l_ball != null && !l_ball.OutOfBounds)
                    {

                        // The run ends at the first ball the team does not own, so a team that
                        // does not hold the nearest ball gets Vector3.Zero.
                        if (!m_teams[a_team_index].OwnThisBall(l_ball))
                        {
                            break;
                        }

                        l_ball_position += l_ball.Position;

                        l_current_team++;
                        // With a_ball_count 2 and a run of three balls, only the first two are
                        // summed, and the divisor is the number actually summed.
                        if (a_ball_count != 0 && l_current_team >= a_ball_count)
                        {
                            break;
                        }
                    }
                }
                if (l_current_team != 0)
                {
                    l_ball_position /= l_current_team;
                }
            }

            return l_ball_position;
        }

        /// <summary>
        /// Points exactly as ComputerPointe does, then selects the magnet ball.
        /// </summary>
        private void ComputerPointMagnetBall()
        {
            ComputerPointe();
            GetMagicBallOfType(EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MAGNET);
        }

        /// <summary>
        /// Points exactly as ComputerPointe does, then selects the repulsive ball.
        /// </summary>
        private void ComputerPointRepulsiveBall()
        {
            ComputerPointe();
            GetMagicBallOfType(EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_REPULSE);
        }

        /// <summary>
        /// Points sitting at the obstacle-avoiding spot toward the jack, then stretches the
        /// arrow-to-target floor distance by HEAVY_BALL_POINTE_FACTOR before choosing the angle and
        /// selecting the super heavy ball.
        /// </summary>
        private void ComputerPointeHeavyBall()
        {
            Sit();
            m_decision_target = GetPointTarget(m_jack.Position);

            //Distance compensation
            Vector3 l_floor_position = new Vector3(m_arrow.Position.X, 0, m_arrow.Position.Z);
            // Both ends of this vector lie at Y = 0, so only the floor distance is stretched.
            Vector3 l_floor_direction = m_decision_target - l_floor_position;

            float l_floor_direction_length = l_floor_direction.Length();
            l_floor_direction.Normalize();

            l_floor_direction_length *= HEAVY_BALL_POINTE_FACTOR;

            l_floor_direction *= l_floor_direction_length;
            m_decision_target = l_floor_direction + l_floor_position;

            if (IsThereAnyTeamBallOnTheWay())
            {
                m_decision_angle = MathHelper.ToRadians(45);
            }
            else
            {
                m_decision_angle = MathHelper.ToRadians(55);
            }

            GetMagicBallOfType(EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_SUPER_HEAVY);
        }

        /// <summary>
        /// Shoots standing at the opposing super heavy ball at ARROW_ANGLE_RESET degrees, using the
        /// team's own super heavy ball.
        /// </summary>
        private void ComputerShootHeavyBall()
        {
            StandUp();
            m_decision_target = GetHeavyBallToShoot(this.CurrentTeam);
            m_decision_angle = MathHelper.ToRadians(ARROW_ANGLE_RESET);

            GetMagicBallOfType(EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_SUPER_HEAVY);
        }

        /// <summary>
        /// Makes at most two selections: the first moves to the next slot, and the second is made
        /// only if that slot does not hold the wanted type. The result is not checked afterwards.
        /// </summary>
        private void GetMagicBallOfType(EvMagicBallLotery.EvMagicBallType a_type)
        {
            SelectNextMagicBall();

            if (this.CurrentTeamMagicBall != a_type)
            {
                SelectNextMagicBall();
            }
        }

        /// <summary>
        /// Stands and aims at the arrow's minimum target position at ARROW_ANGLE_RESET degrees.
        /// </summary>
        private void ComputerThrowOut(EvAI.EvAINode.EvNodeResult decision)
        {
            StandUp();
            m_decision_angle = MathHelper.ToRadians(ARROW_ANGLE_RESET);

            m_decision_target = m_arrow.MinTargetPos;
        }

        /// <summary>
        /// Stands and aims at the ball chosen by GetBallToShoot at ARROW_ANGLE_RESET degrees. The
        /// target can be Vector3.Zero when no ball qualifies.
        /// </summary>
        private void ComputerShoot()
        {
            StandUp();
            m_decision_target = GetBallToShoot(this.CurrentTeam);
            m_decision_angle = MathHelper.ToRadians(ARROW_ANGLE_RESET);
        }

        /// <summary>
        /// Sits and aims at the obstacle-avoiding spot toward the jack. The 45° or 55° choice must
        /// come after the target is set, since the path test follows m_decision_target.
        /// </summary>
        private void ComputerPointe()
        {
            Sit();
            m_decision_target = GetPointTarget(m_jack.Position);
            if (IsThereAnyTeamBallOnTheWay())
            {
                m_decision_angle = MathHelper.ToRadians(45);
            }
            else
            {
                m_decision_angle = MathHelper.ToRadians(55);
            }
        }

        /// <summary>
        /// Casts a ray from the arrow toward m_decision_target and reports whether it meets one of
        /// the current team's balls, tested as spheres of twice their radius. Only hits between the
        /// landing distance and the arrow-to-jack distance count. Distances use the real jack, not
        /// a shifted position.
        /// </summary>
        private bool IsThereAnyTeamBallOnTheWay()
        {
            Vector3 l_floor_end_pos = new Vector3(m_arrow.Position.X, 0, m_arrow.Position.Z);
            float l_end_dist = Vector3.Distance(m_jack.Position, new Vector3(l_floor_end_pos.X, 0, l_floor_end_pos.Z));

            foreach (EvBall l_ball in m_balls_on_field_array)
            {
                if (l_ball != null)
                {
                    Ray l_ray = new Ray(new Vector3(m_arrow.Position.X, l_ball.Radius, m_arrow.Position.Z), Vector3.Normalize(m_decision_target - l_floor_end_pos));
                    if (m_teams[CurrentTeam].OwnThisBall(l_ball))
                    {
                        BoundingSphere l_ball_bounding_sphere = new BoundingSphere(l_ball.Position, l_ball.Radius * 2);

                        float? l_intersection_ray_distance = null;
                        l_intersection_ray_distance = l_ray.Intersects(l_ball_bounding_sphere);

                        if (l_intersection_ray_distance.HasValue &&
                            l_intersection_ray_distance < l_end_dist &&
                                    l_intersection_ray_distance > (l_end_dist * m_level_point_factor + l_end_dist * l_end_dist * m_level_point_factor_percent)
                                    )
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the object in hand to the hand bone: the bone matrix followed by a translation of
        /// BALL_OFFSET rotated into the bone's orientation. After the jack is thrown, this is the
        /// current ball, whose team effect is moved along with it; before that, it is the jack.
        /// </summary>
        internal void UpdateCurrentBallAtHand()
        {
            if (m_jack_has_been_thrown)
            {
                Matrix l_world = m_teams[m_current_team].GetCurrentPlayer().WorldTransforms[BONE_HAND_INDEX] *
                                Matrix.CreateTranslation(Vector3.TransformNormal(BALL_OFFSET, m_teams[m_current_team].GetCurrentPlayer().WorldTransforms[BONE_HAND_INDEX]));

                m_teams[m_current_team].GetCurrentPlayer().CurrentBall.World = l_world;
                m_teams[m_current_team].CurrentBall.UpdateTeamEmitter(l_world.Translation);
            }
            else
            {
                m_jack.World = m_teams[m_current_team].GetCurrentPlayer().WorldTransforms[BONE_HAND_INDEX] *
                                Matrix.CreateTranslation(Vector3.TransformNormal(BALL_OFFSET, m_teams[m_current_team].GetCurrentPlayer().WorldTransforms[BONE_HAND_INDEX]));
            }
        }
        /// <summary>
        /// Keeps the team effect of the ball in hand on its current position after the jack is
        /// thrown.
        /// </summary>
        internal void UpdateCurrentBallAtHandTeamEmitter()
        {
            if (m_jack_has_been_thrown)
            {
                m_teams[m_current_team].CurrentBall.UpdateTeamEmitter(m_teams[m_current_team].GetCurrentPlayer().CurrentBall.World.Translation);
            }
        }

        internal void UpdateJack()
        {
            m_jack.Update();
        }

        public void UpdateMagicBallLotery()
        {
            m_magic_ball_lotery.Update();
        }

        /// <summary>
        /// Gives the set to the team with more mene points; equal points credit team 1.
        /// </summary>
        internal void UpdateSetScore(int[] a_mene_score)
        {
            if (a_mene_score[0] > a_mene_score[1])
            {
                m_won_set_count[0]++;
            }
            else
            {
                m_won_set_count[1]++;
            }

        }



        /// <summary>
        /// Jack and ball shadows follow their objects, and empty ball slots keep their last shadow
        /// state. Character shadows are indexed as if both teams had the same number of players.
        /// </summary>
        private void UpdatesShadows()
        {
            m_jack_shadow.Update(m_jack.Position);
            for (int i = 0; i < m_balls_on_field_array.Length; i++)
            {
                if (m_balls_on_field_array[i] != null)
                {
                    m_balls_shadows_array[i].Update(m_balls_on_field_array[i].Position);
                }
            }

            for (int i = 0; i < m_teams[0].Players.Length; i++)
            {
                m_characters_shadow[i].Update(this.m_teams[0].Players[i].Position);
                m_characters_shadow[i + m_teams[0].Players.Length].Update(this.m_teams[1].Players[i].Position);
            }
        }

        public void UpdateTimer(float a_time_elapsed)
        {
            m_party_timer -= a_time_elapsed;
        }

        /// <summary>
        /// Clears the team's magic selection and restarts the in-hand effect on the current
        /// player's ball to match it.
        /// </summary>
        private void UnselectedMagicBall()
        {
            m_teams[m_current_team].UnselectMagicBall();
            CurrentPlayer.CurrentBall.StartMagicBallEffectInHand();
        }

         

        /// <summary>
        /// True only at exactly one won set, so it is false at 0 and at 2.
        /// </summary>
        internal bool TeamHasWonASet(int a_team_index)
        {
            if (m_won_set_count[a_team_index] == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the jack to the other team, making it the jack owner, and restarts the
        /// missed-throw count.
        /// </summary>
        public void TeamMissedJackThrow3Times()
        {
            if (m_current_team == 0)
            {
                m_current_team = 1;
            }
            else
            {
                m_current_team = 0;
            }
            m_jack_owner_team = m_current_team;
            JackThrowCount = 0;
        }


        /// <summary>
        /// Like ToggleSitPosition, but it also resets the camera to play mode and plays no sound.
        /// </summary>
        private void TogglePosition()
        {
            m_sit_play = !m_sit_play;
            SetBallAndCameraAimPosition();
            SetCamera(PetCameraMode.CAMERA_MODE_PLAY, null);
        }

        /// <summary>
        /// Flips posture and moves the start position, arrow and object in hand; the camera is left
        /// as it is.
        /// </summary>
        internal void ToggleSitPosition()
        {
            m_sit_play = !m_sit_play;
            SetBallAndCameraAimPosition();

            if (Evolution.SoundManager != null)
            {
                Evolution.SoundManager.Play2DCue("standCrouchSwitch");
            }
        }

        internal byte TransitionAlpha
        {
            get { return m_transition_alpha; }
        }

        public static bool IsDebugButtonPushed()
        {
            return EvKeyboard.IsJustPressedWithCtrlLeft(Keys.D);
        }

        internal bool IsAButtonPushed()
        {
            return IsAButtonPushed(false);
        }

        /// <summary>
        /// With a_any_pad_index, all four pads are read, plus a released left mouse button;
        /// otherwise only the current team's pad and the mouse are read.
        /// </summary>
        internal bool IsAButtonPushed(bool a_any_pad_index)
        {
            if(a_any_pad_index)
            {
                bool l_a_is_pushed = false;
                for (int i = 0; i < 4; i++)
                {
                    EvGamePad l_game_pad = EvGamePadsManager.GetGamePad((PlayerIndex)i);
                    l_a_is_pushed |= l_game_pad.AJustPressed;
                }
                l_a_is_pushed = l_a_is_pushed || EvMouse.LeftButtonJustReleased;
                return l_a_is_pushed;

            }
            return EvGamePadsManager.GetGamePad(GetGamePadPlayerIndex()).AJustPressed || EvMouse.LeftButtonJustReleased;
        }

        /// <summary>
        /// Team 0 uses the default pad. Team 1 uses the first connected pad other than the default,
        /// scanning indices 0 to 3, and falls back to the default pad when none is connected, so
        /// both teams then share one pad.
        /// </summary>
        protected virtual PlayerIndex GetGamePadPlayerIndex()
        {
            PlayerIndex l_player_index = Evolution.m_default_player_index;
            if (m_current_team == 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (i != (int)Evolution.m_default_player_index && EvGamePadsManager.GetGamePad((PlayerIndex)i).Connected)
                    {
                        l_player_index = (PlayerIndex)i;
                        return l_player_index;
                    }
                }
            }
            return l_player_index;
        }

        /// <summary>
        /// Right mouse button counts as B, on the current team's pad only.
        /// </summary>
        internal bool IsBButtonPushed()
        {
            return EvGamePadsManager.GetGamePad(GetGamePadPlayerIndex()).BJustPressed || EvMouse.RightButtonJustPressed;
        }

        /// <summary>
        /// Space bar counts as X.
        /// </summary>
        internal bool IsXButtonPushed()
        {
            return EvGamePadsManager.GetGamePad(GetGamePadPlayerIndex()).XJustPressed || EvKeyboard.IsJustPressed(Keys.Space);
        }

        internal bool IsYButtonPushed()
        {
            return IsYButtonPushed(false);
        }

        /// <summary>
        /// The middle mouse button and either Ctrl key count as Y, with or without a_any_pad_index.
        /// </summary>
        internal bool IsYButtonPushed(bool a_any_pad_index)
        {
            if (a_any_pad_index)
            {
                bool l_y_is_pushed = false;
                for (int i = 0; i < 4; i++)
                {
                    EvGamePad l_game_pad = EvGamePadsManager.GetGamePad((PlayerIndex)i);
                    l_y_is_pushed |= l_game_pad.YJustPressed;
                }
                l_y_is_pushed = l_y_is_pushed || EvMouse.MiddleButtonJustPressed;

                //for debug purpose
                l_y_is_pushed = l_y_is_pushed || EvKeyboard.IsJustPressed(Keys.LeftControl);
                l_y_is_pushed = l_y_is_pushed || EvKeyboard.IsJustPressed(Keys.RightControl);

                return l_y_is_pushed;

            }
            return EvGamePadsManager.GetGamePad(GetGamePadPlayerIndex()).YJustPressed || EvMouse.MiddleButtonJustPressed || EvKeyboard.IsJustPressed(Keys.LeftControl) || EvKeyboard.IsJustPressed(Keys.RightControl);
        }

        /// <summary>
        /// Takes off the field each ball still flagged in bounds whose position now lies outside
        /// the arrow target limits, and hides the shadow in the same slot.
        /// </summary>
        internal void RemoveInvalidBalls()
        {
            for (int i = 0; i < m_balls_on_field_array.Length; i++)
            {
                if (m_balls_on_field_array[i] != null && !m_balls_on_field_array[i].OutOfBounds)
                {
                    if (!((m_balls_on_field_array[i].Position.X <= m_arrow.MaxTargetPos.X) &&
                        (m_balls_on_field_array[i].Position.Z <= m_arrow.MaxTargetPos.Z) &&
                        (m_balls_on_field_array[i].Position.X >= m_arrow.MinTargetPos.X) &&
                        (m_balls_on_field_array[i].Position.Z >= m_arrow.MinTargetPos.Z)))
                    {
                        m_balls_shadows_array[i].Visible = false;
                        m_balls_on_field_array[i].RemoveFromField();
                    }
                }
            }
        }

        public void RenderTeams()
        {
            //states for model
            Evolution.AlphaBlending = false;

            Evolution.Device.RenderState.CullMode = CullMode.None;
            Evolution.Device.RenderState.AlphaTestEnable = true;
            Evolution.Device.RenderState.AlphaFunction = CompareFunction.GreaterEqual;
            Evolution.Device.RenderState.ReferenceAlpha = 0x5a;

            Evolution.Device.RenderState.DepthBufferWriteEnable = true;
            Evolution.Device.RenderState.DepthBufferEnable = true;

            #region Player Init
            foreach (EvTeam l_team in m_teams)
            {
                l_team.Render();
            }

            #endregion
        }

        /// <summary>
        /// The countdown shows from 55 up, between 27 and 32, and at 10 or below, negative values
        /// included; at 40 or 15 it is hidden.
        /// </summary>
        internal void RenderTimer()
        {
            if ((m_party_timer >= 27 && m_party_timer <= 32) || (m_party_timer >= 55 || m_party_timer <= 10))
            {
                if (!m_is_recovered)
                {
                    m_party_hud.DrawTimer(m_party_timer);
                }
            }
        }

        /// <summary>
        /// Draws the other team in full and the current team without its current player.
        /// </summary>
        internal void RenderTeamExceptCurrentPlayer()
        {
            //states for model
            Evolution.AlphaBlending = false;
            Evolution.Device.RenderState.CullMode = CullMode.None;
            
            Evolution.Device.RenderState.AlphaTestEnable = true;
            Evolution.Device.RenderState.AlphaFunction = CompareFunction.GreaterEqual;
            Evolution.Device.RenderState.ReferenceAlpha = 0x5a;

            Evolution.Device.RenderState.DepthBufferWriteEnable = true;
            Evolution.Device.RenderState.DepthBufferEnable = true;

            m_teams[(m_current_team != 0) ? 0 : 1].Render();

            m_teams[m_current_team].RenderExceptCurrent();
           
        }

        internal void ResetArrowBoundaries()
        {
            m_arrow.ResetBoundaries();
        }
        /// <summary>
        /// Clears the recorded contacts of every ball in a slot, done in ThrowBall before each new
        /// throw.
        /// </summary>
        protected void ResetBallsContactsList()
        {
            for (int i = 0; i < m_balls_on_field_array.Length; i++)
            {
                if (m_balls_on_field_array[i] != null)
                {
                    m_balls_on_field_array[i].ResetContactsList();
                }
            }
        }

        /// <summary>
        /// Resets effects on the jack and on both teams.
        /// </summary>
        internal void ResetEmitters()
        {
            m_jack.ResetEmitters();
            m_teams[0].ResetEmitters();
            m_teams[1].ResetEmitters();
        }
    
        /// <summary>
        /// Prepares a new mene. The thrown flag is cleared before SetCamera, so SetCamera's call to
        /// SetBallAndCameraAimPosition places the jack, not a team ball, at the start and puts the
        /// current player in its wait-for-shot state. Magic balls return to MAGIC_BALL_LAST_ELT,
        /// the value ThrowBall writes once one is used, and the arrow gets a random target while
        /// the countdown restarts.
        /// </summary>
        public void ResetMene()
        {
            m_teams[0].Reset(m_start_position);
            m_teams[1].Reset(m_start_position);

            // let's reset shadow states for next mène
            m_jack_shadow.Visible = false;

            m_jack.Reset(m_start_position);
            m_jack.SetMass(JACK_MASS);
            m_jack_has_been_thrown = false;


            //reset shadow states for balls next mène
            for (int i = 0; i < m_balls_on_field_array.Length; i++)
            {
                m_balls_shadows_array[i].Visible = false;
                // Empties the slots, so balls from the previous mene no longer count; the shadow
                // array is indexed alongside, so it must be as long.
                m_balls_on_field_array[i] = null;
            }

            m_arrow.Reset(ARROW_ANGLE_RESET);

            m_teams[0].SetPlayersStandState();
            m_teams[1].SetPlayersStandState();

            m_mene_score[0] = 0;
            m_mene_score[1] = 0;

            SetCamera(PetCameraMode.CAMERA_MODE_PLAY, null);

            m_teams[0].MagicBallLotteryDrawn = false;
            m_teams[1].MagicBallLotteryDrawn = false;
            m_teams[0].MagicBall = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            m_teams[1].MagicBall = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            m_teams[0].SecondMagicBall = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            m_teams[1].SecondMagicBall = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;

            m_arrow.SetRandomTarget();

            m_first_valid_ball_has_been_played = false;

            ResetTimer();
        }

        internal void ResetScore()
        {
            foreach (EvTeam l_team in m_teams)
            {
                l_team.Score = 0;
            }
        }

        internal void ResetTimer()
        {
            m_party_timer = MAXIMUM_TIME_TO_PLAY;
        }

        /// <summary>
        /// After the jack is thrown, gives the turn to team 0 if it holds mene points, else to team
        /// 1 if it does, else to the jack owner. Before the jack is thrown, the team is kept. In
        /// both cases the result is recorded as jack owner, and the camera pad index follows the
        /// team.
        /// </summary>
        internal void CalculateCurrentTeam()
        {
            if (m_jack_has_been_thrown)
            {
                if (m_mene_score[0] > 0)
                {
                    m_current_team = 0;
                }
                else if (m_mene_score[1] > 0)
                {
                    m_current_team = 1;
                }
                else
                {
                    m_current_team = m_jack_owner_team;
                }
            }
            m_jack_owner_team = m_current_team;

            EvCameraManager.CurrentPlayerIndex = GetGamePadPlayerIndex();
        }

        private void SetCamera(PetCameraMode a_camera_mode, EvModel a_target_model)
        {
            EvCameraData l_camera_data;

            switch (a_camera_mode)
            {
                // Play mode: a free camera at the start pose looking at the jack. It also
                // recomputes the start pose and puts the current player in its wait-for-shot
                // state.
                case PetCameraMode.CAMERA_MODE_PLAY:
                    l_camera_data = new EvCameraData(m_cam_start_position,
                                                     m_jack.Position,
                                                     m_cam_start_yaw,
                                                     m_cam_start_pitch,
                                                     0,
                                                     false);
                    
                    EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.FREE_CAMERA, l_camera_data);
                    m_cam_mode = a_camera_mode;

                    SetBallAndCameraAimPosition();
                    m_teams[m_current_team].GetCurrentPlayer().SetWaitForShotState();
                    break;
                // Locks onto the jack only once it is thrown; otherwise nothing changes,
                // m_cam_mode included.
                case PetCameraMode.CAMERA_MODE_LOCK_JACK:
                    
                    if (m_jack_has_been_thrown)
                    {
                        l_camera_data = new EvCameraData(m_cam_start_position,
                                                         m_jack.Position,
                                                         m_cam_start_yaw,
                                                         m_cam_start_pitch,
                                                         0,
                                                         true);
                        l_camera_data.Model = m_jack.Model;
                        EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.LOCK_CAMERA, l_camera_data);
                        m_cam_mode = a_camera_mode;
                    }

                    break;
                // Watch camera from FindCameraWatchPosition, looking at the jack before it is
                // thrown and at the current ball after.
                case PetCameraMode.CAMERA_MODE_PRECEDE_CHASE:
                    {
                        Vector3 l_camera_target;
                        if (!m_jack_has_been_thrown)
                        {
                            l_camera_target = m_jack.Position;
                        }
                        else
                        {
                            l_camera_target = m_teams[m_current_team].GetCurrentPlayer().CurrentBall.Position;
                        }
                        l_camera_data = new EvCameraData(FindCameraWatchPosition(),
                                                         l_camera_target,
                                                         m_cam_start_yaw,
                                                         m_cam_start_pitch,
                                                         0,
                                                         false);
                        l_camera_data.Model = null;
                        EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.CAMERA_MODE_CHASE, l_camera_data);
                        m_cam_mode= a_camera_mode;
                    }
                    break;
                // Chase from the present camera position, following the given model.
                case PetCameraMode.CAMERA_MODE_LOCK_CURRENT_BALL:
                    {
                        l_camera_data = new EvCameraData(EvCameraManager.Position,
                                                         m_jack.Position,
                                                         m_cam_start_yaw,
                                                         m_cam_start_pitch,
                                                         0,
                                                         false);
                        l_camera_data.Model = a_target_model;
                        EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.CAMERA_MODE_CHASE, l_camera_data);
                        m_cam_mode = a_camera_mode;
                    }
                    break;
                case PetCameraMode.CAMERA_MODE_CHASE:
                    break;
            }
        }

        /// <summary>
        /// Leader wins and the other team loses. With no points on either side, both teams play the
        /// win state.
        /// </summary>
        internal void SetEndMenePlayersState()
        {
            CalculateMeneScore(false);

            if (m_mene_score[0] > 0)
            {
                m_teams[0].SetPlayersWinState();
                m_teams[1].SetPlayersLooseState();
            }
            else if (m_mene_score[1] > 0)
            {
                m_teams[0].SetPlayersLooseState();
                m_teams[1].SetPlayersWinState();
            }
            else
            {
                m_teams[0].SetPlayersWinState();
                m_teams[1].SetPlayersWinState();
            }
        }

        /// <summary>
        /// After a team ball, compares the current team's points before and after rescoring: a
        /// rise, say from 1 to 2, gives the win state, and no rise, staying level included, gives
        /// the lose state. The sound plays when the ball just thrown is now first in
        /// m_nearest_balls_list as CalculateMeneScore left it.
        /// </summary>
        internal void SetPlayerReactState()
        {
            if (HasAtLeastOneBallPlayed())
            {
                int l_previous_score = m_mene_score[m_current_team];
                CalculateMeneScore(false);

                if (m_nearest_balls_list.Count != 0)
                {
                    if (m_nearest_balls_list[0] == m_teams[m_current_team].LastPlayedBall)
                    {
                        if (Evolution.SoundManager != null)
                        {
                            Evolution.SoundManager.Play2DCue("ballTakesPoint");
                        }
                    }
                }
                if (l_previous_score < m_mene_score[m_current_team])
                {
                    m_teams[m_current_team].GetCurrentPlayer().SetWinBallState();
                }
                else
                {
                    m_teams[m_current_team].GetCurrentPlayer().SetLoseBallState();
                }
            }
            else
            {
                // Jack throw: an in-bound jack is a success and resets the missed count. An
                // out-of-bounds jack is set back to not thrown, so it is thrown again, and the
                // count rises.
                if (IsJackIsWithinBound())
                {
                    m_teams[m_current_team].GetCurrentPlayer().SetWinBallState();
                    m_jack_throw_count = 0;
                }
                else
                {
                    m_jack_has_been_thrown = false;
                    m_teams[m_current_team].GetCurrentPlayer().SetLoseBallState();
                    m_jack_throw_count++;
                }
            }
        }

        internal void SetHumanPlayerAsCurrent()
        {
            if (m_teams[m_current_team].HasGotHumanPlayer())
            {
                m_teams[m_current_team].SetHumanPlayerAsCurrent();
            }
        }

        internal void SetJackBoundaries()
        {
            m_arrow.SetJackBoundaries();
        }

        /// <summary>
        /// Chase camera on the given model from the present camera position; unlike SetCamera, it
        /// does not change m_cam_mode.
        /// </summary>
        protected void SetLockCurrentBallCamera(EvModel a_target_model)
        {
            EvCameraData l_camera_data = new EvCameraData(EvCameraManager.Position,
                                                          m_jack.Position,
                                                          m_cam_start_yaw,
                                                          m_cam_start_pitch,
                                                          0,
                                                          false);
            l_camera_data.Model = a_target_model;
            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.CAMERA_MODE_CHASE, l_camera_data);
        }

        /// <summary>
        /// Lock camera on the jack with the given distance and pitch and the yaw read from the
        /// settings, plus a switch sound.
        /// </summary>
        internal void SetLockJackCamera(float a_distance_to_target, float a_pitch)
        {
            EvCameraData l_camera_data = new EvCameraData(m_cam_start_position,
                                                          m_jack.Position,
                                                          m_camera_lock_jack_yaw,
                                                          a_pitch,
                                                          a_distance_to_target,
                                                          true);
            l_camera_data.Model = m_jack.Model;
            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.LOCK_CAMERA, l_camera_data);

            if (Evolution.SoundManager != null)
            {
                Evolution.SoundManager.Play2DCue("camSwitchView");
            }
        }

        internal void SetLockJackCamera()
        {
            SetLockJackCamera(m_camera_lock_jack_distance_to_target, m_camera_lock_jack_pitch);
        }

        /// <summary>
        /// Places each team's players, telling each whether it is the current team, resets the
        /// arrow angle, and picks a random target only while the jack is still to be thrown.
        /// </summary>
        internal void SetPlayersPosition()
        {
            for (int i = 0; i < m_teams.Length; i++)
            {
                m_teams[i].SetPlayersPosition(m_current_team == i);
            }
            m_arrow.Reset(ARROW_ANGLE_RESET);

            if (!JackHasBeenThrown)
            {
                m_arrow.SetRandomTarget();
            }
        }

        /// <summary>
        /// Virtual. Selects the team's next magic ball and restarts the in-hand effect to show it.
        /// </summary>
        internal virtual void SelectNextMagicBall()
        {
            m_teams[m_current_team].SelectNextMagicBall();
            CurrentPlayer.CurrentBall.StartMagicBallEffectInHand();
        }

        /// <summary>
        /// Computes the throw start from the current player's stand or sit bone position, rotated
        /// and moved by the first entry of the player positions, whichever player is current. The
        /// camera pose comes from the current player. The arrow moves to the start, and the object
        /// about to be thrown, jack or current ball, is reset there; the jack also gets its mass
        /// back.
        /// </summary>
        internal void SetBallAndCameraAimPosition()
        {
            #region Position and camera aim assignment
            if (!m_sit_play)
            {
                m_start_position = Vector3.Transform(m_teams[m_current_team].GetCurrentPlayer().StandThrowBonePosition,
                    Matrix.CreateRotationY(m_game_settings.PlayerPositionsArray[0].YRotation) *
                    Matrix.CreateTranslation(m_game_settings.PlayerPositionsArray[0].PlayerPos));

                m_cam_start_position = m_teams[m_current_team].GetCurrentPlayer().CameraStandPosition;
                m_cam_start_yaw = m_teams[m_current_team].GetCurrentPlayer().CameraStandYaw;
                m_cam_start_pitch = m_teams[m_current_team].GetCurrentPlayer().CameraStandPitch;
            }
            else
            {
                m_start_position = Vector3.Transform(m_teams[m_current_team].GetCurrentPlayer().SitThrowBonePosition,
                    Matrix.CreateRotationY(m_game_settings.PlayerPositionsArray[0].YRotation) *
                    Matrix.CreateTranslation(m_game_settings.PlayerPositionsArray[0].PlayerPos));

                m_cam_start_position = m_teams[m_current_team].GetCurrentPlayer().CameraSitPosition;
                m_cam_start_yaw = m_teams[m_current_team].GetCurrentPlayer().CameraSitYaw;
                m_cam_start_pitch = m_teams[m_current_team].GetCurrentPlayer().CameraSitPitch;
            }

            m_arrow.Position = m_start_position;

            //if jack has been thrown, current Jack (Ball) will be position at start
            if (m_jack_has_been_thrown)
            {
                CurrentPlayer.CurrentBall.Reset(m_start_position);
            }
            else
            {
                m_jack.Reset(m_start_position);
                m_jack.SetMass(JACK_MASS);
            }

            #endregion
        }

        /// <summary>
        /// Stands without resetting the camera, unlike StandUp.
        /// </summary>
        internal void SetStandPosition()
        {
            m_sit_play = false;
            SetBallAndCameraAimPosition();
        }

        /// <summary>
        /// Sit and StandUp also reset the camera to play mode, which recomputes the start pose a
        /// second time.
        /// </summary>
        protected void Sit()
        {
            m_sit_play = true;
            SetBallAndCameraAimPosition();
            SetCamera(PetCameraMode.CAMERA_MODE_PLAY, null);
        }

        protected void StandUp()
        {
            m_sit_play = false;
            SetBallAndCameraAimPosition();
            SetCamera(PetCameraMode.CAMERA_MODE_PLAY, null);
        }

        /// <summary>
        /// Starts the lottery with the current team's score minus the other team's: 3 against 8
        /// gives -5. It asks for two results when the team has more than one player.
        /// </summary>
        internal void StartLottery()
        {
            int l_score_difference = Teams[m_current_team].Score - Teams[m_current_team == 0 ? 1 : 0].Score;
            if (Teams[m_current_team].Players.Length > 1)
            {
                m_magic_ball_lotery.Start(true, l_score_difference);
            }
            else
            {
                m_magic_ball_lotery.Start(false, l_score_difference);
            }
        }


        internal void StartMusic()
        {
            if (Evolution.SoundManager != null)
            {
                m_music_cue = Evolution.SoundManager.PlayGameMusic("music" + m_game_settings.LevelFileName);
            }
        }

        /// <summary>
        /// Each emitter starts at the position of the settings entry with the same index, the
        /// alignment kept by InitializesSonorousEmitters.
        /// </summary>
        internal void StartSonorousEmitters()
        {
            if (m_sonorous_emitters_array != null)
            {
                for (int i = 0; i < m_sonorous_emitters_array.Length; i++)
                {
                    if (m_sonorous_emitters_array[i] != null)
                    {
                        m_sonorous_emitters_array[i].Start(m_settings.SONOROUS_EMITTERS[i].EMITTER_POSITION);
                    }
                }
            }
        }

        internal void StartSonorousEmittersFireworks()
        {
            if (m_fireworks_sonorous_emitters_array != null)
            {
                for (int i = 0; i < m_fireworks_sonorous_emitters_array.Length; i++)
                {
                    if (m_fireworks_sonorous_emitters_array[i] != null)
                    {
                        m_fireworks_sonorous_emitters_array[i].Start(m_settings.FIREWORKS_EMITTERS[i].EMITTER_POSITION);
                    }
                }
            }
        }

        internal void StartTeamParticles()
        {
            if (m_jack_has_been_thrown)
            {
                m_teams[m_current_team].CurrentBall.StartTeamParticles();
            }
        }

        internal void StopJackArrow(bool a_continue_display)
        {
            m_jack.StopArrow(a_continue_display);
        }

        internal void StopBallPointParticles(bool a_continue_display)
        {
            m_teams[0].StopBallPointParticles(a_continue_display);
            m_teams[1].StopBallPointParticles(a_continue_display);

        }

        /// <summary>
        /// Stops only if the player has not already pushed the button, and plays the stop sound in
        /// that case.
        /// </summary>
        internal void StopLottery()
        {
            if (!m_magic_ball_lotery.UserPushedButton)
            {
                m_magic_ball_lotery.Stop();
                if (Evolution.SoundManager != null)
                {
                    Evolution.SoundManager.Play2DCue("loteryStop");
                }
            }
        }

        /// <summary>
        /// Stops at once and drops the cue, so a second call does nothing.
        /// </summary>
        internal void StopMusic()
        {
            if (m_music_cue != null && !m_music_cue.IsDisposed)
            {
                m_music_cue.Stop(AudioStopOptions.Immediate);
                m_music_cue = null;
            }
        }

        /// <summary>
        /// Stops both the ambient and the fireworks emitters.
        /// </summary>
        internal void StopSonorousEmitters()
        {
            if (m_sonorous_emitters_array != null)
            {
                for (int i = 0; i < m_sonorous_emitters_array.Length; i++)
                {
                    if (m_sonorous_emitters_array[i] != null)
                    {
                        m_sonorous_emitters_array[i].Stop();
                    }
                }
            }
            if (m_fireworks_sonorous_emitters_array != null)
            {
                for (int i = 0; i < m_fireworks_sonorous_emitters_array.Length; i++)
                {
                    if (m_fireworks_sonorous_emitters_array[i] != null)
                    {
                        m_fireworks_sonorous_emitters_array[i].Stop();
                    }
                }
            }
        }

        internal void StopSonorousEmittersFireworks()
        {

            if (m_fireworks_sonorous_emitters_array != null)
            {
                for (int i = 0; i < m_fireworks_sonorous_emitters_array.Length; i++)
                {
                    if (m_fireworks_sonorous_emitters_array[i] != null)
                    {
                        m_fireworks_sonorous_emitters_array[i].Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Same watch camera as CAMERA_MODE_PRECEDE_CHASE, except that the look target is raised to
        /// a height of 50.
        /// </summary>
        internal void SetBeginThrowCamera()
        {
            Vector3 l_camera_target;
            if (!m_jack_has_been_thrown)
            {
                l_camera_target = m_jack.Position;
            }
            else
            {
                l_camera_target = m_teams[m_current_team].GetCurrentPlayer().CurrentBall.Position;
            }
            l_camera_target.Y = 50;
            EvCameraData l_camera_data = new EvCameraData(FindCameraWatchPosition(),
                                                        l_camera_target,
                                                        m_cam_start_yaw,
                                                        m_cam_start_pitch,
                                                        0,
                                                        false);

            l_camera_data.Model = null;
            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.CAMERA_MODE_CHASE, l_camera_data);
        }

        /// <summary>
        /// True only when every team ball and the jack report stopped.
        /// </summary>
        internal bool AreAllBallsStoped()
        {
            return m_teams[0].AreAllBallsStopped() &&
                m_teams[1].AreAllBallsStopped() &&
                m_jack.IsStopped();
        }

        /// <summary>
        /// Stops the ball's magic hand effects and starts the stand or sit shot animation, with the
        /// matching time IsTimeToThrow waits for.
        /// </summary>
        private void BeginThrow(EvBall a_ball)
        {
            a_ball.StopMagicHandEmitters();
            if (!m_sit_play)
            {
                m_teams[m_current_team].GetCurrentPlayer().SetStandShotState();
                m_throw_time = STAND_THROW_TIME;
            }
            else
            {
                m_teams[m_current_team].GetCurrentPlayer().SetSitShotState();
                m_throw_time = SIT_THROW_TIME;
            }
        }

        public void BeginThrowCurrentBall()
        {
            if (m_jack_has_been_thrown)
            {
                BeginThrow(m_teams[m_current_team].CurrentBall);
            }
            else
            {
                BeginThrow(m_jack);
            }
        }

        /// <summary>
        /// After the jack is thrown and once a team ball has been played: with a valid ball on the
        /// field, the team without mene points plays, so {0, 2} gives team 0, and 0 to 0 gives the
        /// jack owner. With no valid ball, the turn passes to the other team only while no valid
        /// ball has been played this mene. A team without balls then hands over to the other team
        /// if that one has some, and a player with balls is chosen. Before any team ball, the jack
        /// owner plays. The camera pad index is updated in every case.
        /// </summary>
        internal void CalculateNewCurrentPlayer()
        {
            if (m_jack_has_been_thrown)
            {
                m_jack.StartJackArrow();

                if (HasAtLeastOneBallPlayed())
                {
                    if (IsThereAValidBallOnField())
                    {
                        m_first_valid_ball_has_been_played = true;
                        CalculateMeneScore(true);
                        if (m_mene_score[0] == 0 && m_mene_score[1] == 0)
                        {
                            m_current_team = m_jack_owner_team;
                        }
                        else
                        {
                            if (m_mene_score[0] == 0)
                            {
                                m_current_team = 0;
                            }
                            else
                            {
                                m_current_team = 1;
                            }
                        }

                        if (!m_teams[m_current_team].HasGotBall())
                        {
                            if (m_teams[(m_current_team != 0) ? 0 : 1].HasGotBall())
                            {
                                m_current_team = (m_current_team != 0) ? 0 : 1;
                            }
                        }

                        m_teams[m_current_team].SetAPlayerWithRemainingBalls();
                    }
                    else
                    {
                        if (!m_first_valid_ball_has_been_played)
                        {
                            m_current_team = (m_current_team != 0) ? 0 : 1;
                        }

                        if (!m_teams[m_current_team].HasGotBall())
                        {
                            if (m_teams[(m_current_team != 0) ? 0 : 1].HasGotBall())
                            {
                                m_current_team = (m_current_team != 0) ? 0 : 1;
                            }
                        }

                        m_teams[m_current_team].SetAPlayerWithRemainingBalls();
                    }
                }
                else
                {
                    m_current_team = m_jack_owner_team;
                }
            }
            //Due to split screen
            EvCameraManager.CurrentPlayerIndex = GetGamePadPlayerIndex();

        }

        public void Render()
        {
            m_state_manager.Render();
        }

        /// <summary>
        /// Builds the launch impulse from the arrow: floor direction X and Z with a Y of
        /// tan(angle), normalised, scaled by the force, then divided by 0.99. At 45° with floor
        /// direction (1, 0, 0) the vector is (1, 1, 0)/√2, so a force of 100 gives parts of about
        /// 70.7 / 0.99 ≈ 71.4.
        /// </summary>
        protected virtual void ThrowBall(EvBall a_ball)
        {
            float l_arrow_force = m_arrow.InitialErraticVelocity;
            float l_arrow_angle = m_arrow.Angle;
            Vector3 l_arrow_erratic_direction_on_floor = m_arrow.ErraticDirectionOnFloor;

            Vector3 l_impulse_vector = new Vector3();
            l_impulse_vector.X = l_arrow_erratic_direction_on_floor.X;
            l_impulse_vector.Y = (float)Math.Tan(l_arrow_angle) * 1.0f;
            l_impulse_vector.Z = l_arrow_erratic_direction_on_floor.Z;

            l_impulse_vector.Normalize();
            l_impulse_vector *= l_arrow_force;

            l_impulse_vector = l_impulse_vector / 0.99f;

            // The ball restarts at the start position before forces and speed are applied.
            a_ball.Reset(m_start_position);
            a_ball.AddRegularForces();

            #region Gere ball magique;
            EvMagicBallLotery.EvMagicBallType l_next_magic_ball = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;

            // CurrentMagicBallIndex 0 or 1 picks the team's first or second magic ball. After use,
            // that slot is cleared to MAGIC_BALL_LAST_ELT and the index set to 2, which also keeps
            // the second check from firing after the first.
            if (m_teams[m_current_team].CurrentMagicBallIndex != 2)
            {
                if (m_teams[m_current_team].CurrentMagicBallIndex == 0)
                {
                    a_ball.SetAsMagicBall(m_teams[m_current_team].MagicBall);
                    l_next_magic_ball = m_teams[m_current_team].MagicBall;
                    m_teams[m_current_team].MagicBall = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;

                    m_teams[m_current_team].CurrentMagicBallIndex = 2;
                }
                if (m_teams[m_current_team].CurrentMagicBallIndex == 1)
                {
                    a_ball.SetAsMagicBall(m_teams[m_current_team].SecondMagicBall);
                    l_next_magic_ball = m_teams[m_current_team].SecondMagicBall;
                    m_teams[m_current_team].SecondMagicBall = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;

                    m_teams[m_current_team].CurrentMagicBallIndex = 2;
                }
            }
            #endregion

            // The jack is launched without spin.
            if (a_ball != m_jack)
            {
                a_ball.AddSpeed(l_impulse_vector, BALL_DEFAULT_ANGULAR_SPEED);
            }
            else
            {
                a_ball.AddSpeed(l_impulse_vector, Vector3.Zero);
            }

            if (a_ball != m_jack)
            {
                // A team ball takes the first free slot and shows that slot's shadow, scaled 3.8
                // times for a mega big ball; with every slot full it gets neither.
                for (int i = 0; i < m_balls_on_field_array.Length; i++)
                {
                    if (m_balls_on_field_array[i] == null)
                    {
                        m_balls_on_field_array[i] = a_ball;
                        //reset shadow states for next balls
                        m_balls_shadows_array[i].Visible = true;
                        if (l_next_magic_ball != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MEGA_BIG)
                        {
                            m_balls_shadows_array[i].ShadowScaleSize = 1;
                        }
                        else
                        {
                            m_balls_shadows_array[i].ShadowScaleSize = 3.8f;
                        }
                        break;
                    }
                }
            }

            // The camera follows the thrown model, and the contact lists of all field balls are
            // cleared for the new throw.
            SetLockCurrentBallCamera(a_ball.Model);

            m_teams[m_current_team].GetCurrentPlayer().HasReactedAfterThrowingBall = false;
            ResetBallsContactsList();
        }

        /// <summary>
        /// Takes the ball out of the team with PopCurrentBall before throwing it; before the jack
        /// has been thrown, the jack is thrown instead.
        /// </summary>
        internal void ThrowCurrentBall()
        {
            if (m_jack_has_been_thrown)
            {
                ThrowBall(m_teams[m_current_team].PopCurrentBall());
            }
            else
            {
                ThrowJack();
            }
        }

        /// <summary>
        /// Marks the jack as thrown and shows its shadow, which ResetMene hid.
        /// </summary>
        private void ThrowJack()
        {
            ThrowBall(m_jack);
            m_jack_has_been_thrown = true;
            m_jack_shadow.Visible = true;
        }

        /// <summary>
        /// Only with vibration enabled: calls SetVibration(0, 0.5f) on the current team's pad for
        /// VIBRATION_DURATION seconds, and Update turns it off afterwards.
        /// </summary>
        internal void VibrateToWarnPlayer()
        {
            if (Evolution.ScreenManager.PartyGlobal.m_vibration_on)
            {
                m_vibration_duration = VIBRATION_DURATION;
                m_vibration_started = true;
                EvGamePadsManager.GetGamePad(GetGamePadPlayerIndex()).SetVibration(0, 0.5f);
            }
        }

        internal void Draw3TimesMissedJackThrowHUD()
        {
            if (!m_is_recovered)
            {
                m_party_hud.Draw3TimesMissedJackThrowHUD(this.CurrentTeam);
            }
        }

        /// <summary>
        /// Passes whether the team has more than one player, whether the jack is already out of the
        /// hand, and who is human, so the HUD can choose its prompts.
        /// </summary>
        internal void DrawWaitForPlayerHUD(bool a_is_current_player)
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawWaitForPlayerHUD(CurrentPlayerNumber, 
                    m_teams[m_current_team].Players.Length > 1, 
                    m_jack_has_been_thrown,
                    CurrentPlayer.HumanPlayer,
                    CurrentTeamHasHumanPlayer,
                    a_is_current_player);
            }
        }

        internal void DrawAimStateHUD(bool a_can_change_view, bool a_is_current_player, bool a_changed_current_player)
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawAimHUD(a_can_change_view, 
                    m_teams[m_current_team].Players.Length > 1, 
                    CurrentPlayer.HumanPlayer, 
                    CurrentTeamHasHumanPlayer,
                    a_is_current_player, a_changed_current_player);
            }
        }

        internal void DrawEndOfGameHUD(int[] a_mene_score)
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawEndOfGameHUD(a_mene_score);
            }
        }

        internal void DrawEndOfMeneHUD(int[] a_score, bool a_is_server)
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawEndOfMeneHUD(a_score, a_is_server);
            }
        }

        /// <summary>
        /// Copies the team scores into a fresh array on every call.
        /// </summary>
        internal void DrawEndOfSetHUD()
        {
            int[] l_score = new int[2];
            l_score[0] = m_teams[0].Score;
            l_score[1] = m_teams[1].Score;

            if (!m_is_recovered)
            {
                m_party_hud.DrawEndOfSetHUD(l_score);
            }
        }

        /// <summary>
        /// Passes whether the jack is out of bounds and how many balls each team still holds.
        /// </summary>
        internal void DrawDisplayScoreHUD(int[] a_mene_score, bool a_is_server)
        {
            int[] l_remaining_ball_count = new int[2];
            l_remaining_ball_count[0] = m_teams[0].GetRemainingBallsCount();
            l_remaining_ball_count[1] = m_teams[1].GetRemainingBallsCount();

            if (!m_is_recovered)
            {
                m_party_hud.DrawDisplayScoreStateHUD(a_mene_score, !IsJackIsWithinBound(), l_remaining_ball_count, a_is_server);
            }
        }

        internal void DrawLotteryHUD(bool a_is_current_player)
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawLotteryHUD(CurrentPlayerNumber, m_magic_ball_lotery.UserPushedButton, CurrentPlayer.HumanPlayer, a_is_current_player);
            }
        }

        internal void DrawReactHUD()
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawReactHUD();
            }
        }

        internal void DrawStartGameHUD()
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawStartGameHUD();
            }
        }

        internal void DrawWaitingForPlayersHUD()
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawWaitingForPlayersHUD();
            }
        }

        internal void DrawThrowHUD()
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawThrowHUD();
            }
        }

        internal void DrawWatchJackHUD(bool a_player_has_changed, bool a_is_current_player)
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawWatchJackHUD(m_teams[m_current_team].Players.Length > 1, a_player_has_changed, a_is_current_player);
            }
        }

        internal void DrawWonSetHUD()
        {
            if (!m_is_recovered)
            {
                m_party_hud.DrawWonSetHUD(m_won_set_count[0], m_won_set_count[1]);
            }
        }

        /// <summary>
        /// Maps a player index to a player number: indices in the first half go to odd numbers and
        /// the rest to even, matching CurrentPlayerNumber's odd team 0 and even team 1. In a Double
        /// game, 0, 1, 2, 3 give 1, 3, 2, 4. Indices or game types not listed give 0.
        /// </summary>
        protected int ConvertPlayerIndex(int a_player_index)
        {
            switch (Evolution.ScreenManager.PartyGlobal.m_game_type)
            {
                case EvPartyGlobal.EvPartyGameType.Single:
                    switch (a_player_index)
                    {
                        case 0:
                            return 1;

                        case 1:
                            return 2;

                        default:
                            break;
                    }
                    break;

                case EvPartyGlobal.EvPartyGameType.Double:
                    switch (a_player_index)
                    {
                        case 0:
                            return 1;

                        case 1:
                            return 3;

                        case 2:
                            return 2;

                        case 3:
                            return 4;

                        default:
                            break;
                    }
                    break;

                case EvPartyGlobal.EvPartyGameType.Triple:
                    switch (a_player_index)
                    {
                        case 0:
                            return 1;

                        case 1:
                            return 3;

                        case 2:
                            return 5;

                        case 3:
                            return 2;

                        case 4:
                            return 4;

                        case 5:
                            return 6;

                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Inverse of ConvertPlayerIndex: in a Triple game, 1, 3, 5, 2, 4, 6 give 0 to 5. Numbers
        /// not listed also give 0, the same result as player number 1.
        /// </summary>
        internal int ConvertPlayerNumber(int a_player_number)
        {
            switch (Evolution.ScreenManager.PartyGlobal.m_game_type)
            {
                case EvPartyGlobal.EvPartyGameType.Single:
                    switch (a_player_number)
                    {
                        case 1:
                            return 0;

                        case 2:
                            return 1;

                        default:
                            break;
                    }
                    break;

                case EvPartyGlobal.EvPartyGameType.Double:
                    switch (a_player_number)
                    {
                        case 1:
                            return 0;

                        case 3:
                            return 1;

                        case 2:
                            return 2;

                        case 4:
                            return 3;

                        default:
                            break;
                    }
                    break;

                case EvPartyGlobal.EvPartyGameType.Triple:
                    switch (a_player_number)
                    {
                        case 1:
                            return 0;

                        case 3:
                            return 1;

                        case 5:
                            return 2;

                        case 2:
                            return 3;

                        case 4:
                            return 4;

                        case 6:
                            return 5;

                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }

        #endregion
    }
}
