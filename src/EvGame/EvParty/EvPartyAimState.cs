/*
 * Runs the party phase in which the current player aims before a throw. Start places the players,
 * starts team particles, points a free camera at the party's aim position and sets the arrow
 * limits, which depend on whether the jack has been thrown. Each frame Update runs one of two
 * modes picked by the inherited m_lock_jack flag: normal aiming, where buttons toggle the sit
 * position, throw, switch to the jack view or cycle ball or player; and the jack view, which only
 * returns to aiming or changes player. A timer shared by both modes lets CPU players throw after a
 * fixed wait, and an expired party timer forces the throw.
 */
using static global::Evolution.Evolution;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Evolution.EvCameras;
using Evolution.EvInput;
using Microsoft.Xna.Framework.Input;
using Evolution.EvGameState;
using Evolution.EvGameState.EvGameScreens;
using Evolution.EvGameState.EvNetworkScreens;
using Evolution.EvHelpers;

namespace Evolution.EvGame.EvParty
{
    class EvPartyAimState : EvPartyState
    {
        /// <summary>
        /// Seconds a CPU player aims before the throw state is forced; the test is strictly
        /// greater, so a timer of 3.02 throws and 3.0 does not.
        /// </summary>
        protected const float CPU_WAITING_TIME = 3.0f;

        /// <summary>
        /// Seconds added up in Update; set back to zero by Start, by a B-button change, by leaving
        /// the jack view and by ResetCPUTimer.
        /// </summary>
        protected float m_CPU_timer;

        public EvPartyAimState(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager)
        {
            
            m_lock_jack = false;
        }

        protected void SetCamera()
        {
            // The target is one unit ahead of the aim position (position + Vector3.Forward), with
            // a distance of 10 and camera input turned off.
            EvCameraData l_camera_data = new EvCameraData(m_party.CameraAimPosition, m_party.CameraAimPosition + Vector3.Forward, m_party.CameraAimYaw, m_party.CameraAimPitch, 10.0f, false);
            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.FREE_CAMERA, l_camera_data);
        }

        public override void Start()
        {
            base.Start();

            m_party.SetPlayersPosition();
            m_party.SetStandPosition();

            m_party.StartTeamParticles();

            SetCamera();

            // Before the jack exists the arrow is limited to the jack's throwing limits; after
            // that, the arrow's normal limits are restored.
            if (m_party.JackHasBeenThrown)
                m_party.ResetArrowBoundaries();
            else
                m_party.SetJackBoundaries();

            m_CPU_timer = 0.0f;

            // The current player starts every aim phase with no decision taken.
            m_party.DecisionTaken = false;
        }

        public override void Update()
        {
            if (m_lock_jack == false)
            {
                m_party.DrawAimStateHUD(m_party.JackHasBeenThrown, true, false);

                // These branches are an else-if chain, so at most one action runs per frame; Y is
                // tested first, so pressing Y and A together toggles the sit position rather than
                // throwing.
                if (m_party.IsYButtonPushed() && m_party.CurrentPlayer.HumanPlayer)
                {
                    m_party.ToggleSitPosition();
                    SetCamera();
                }
                else if ((m_party.CurrentPlayer.HumanPlayer && m_party.IsAButtonPushed()) || (!m_party.CurrentPlayer.HumanPlayer && m_CPU_timer > CPU_WAITING_TIME) || m_party.EndOfPartyTimer == true)
                {
                    // Reached when a human presses A, when a CPU has waited longer than
                    // CPU_WAITING_TIME, or when the party timer has expired, whoever is playing.
                    m_state_manager.SetThrowState();
                }
                else if (m_party.IsXButtonPushed() && m_party.CurrentPlayer.HumanPlayer)
                {
                    // X only opens the jack view once the jack has been thrown; before that the
                    // press does nothing.
                    if (m_party.JackHasBeenThrown)
                    {
                        m_party.SetLockJackCamera();
                        m_lock_jack = true;
                    }
                }
                else if (m_party.IsBButtonPushed() && m_party.CurrentTeamHasHumanPlayer)
                {
                    // B needs only a human somewhere on the current team, not a human current
                    // player. After the jack is thrown it cycles the magic ball; before that it
                    // switches player on teams with more than one member. In both cases the CPU
                    // wait restarts.
                    if (m_party.JackHasBeenThrown)
                    {
                        m_CPU_timer = 0.0f;

                        m_party.SelectNextMagicBall();
                    }
                    else if (m_party.Teams[m_party.CurrentTeam].Players.Length > 1)
                    {
                        m_CPU_timer = 0.0f;

                        m_party.ChangeCurrentPlayer();

                        m_party.SetPlayersPosition();
                        m_party.SetStandPosition();
                        // The camera is rebuilt because the new player's aim position and angles
                        // differ.
                        SetCamera();
                    }
                }

                // This runs every frame in aim mode whatever branch fired, including the frame
                // that asked for the throw state.
                m_party.UpdateArrow(m_party.CurrentPlayer.DifficultyLevel);

                m_party.UpdateCurrentBallAtHandTeamEmitter();
            }
            else
            {
                // Tells the jack-view HUD whether B changed the player this frame.
                bool l_change_player = false;

                // Leaving the jack view restores the aim camera and restarts the CPU wait, so a
                // CPU does not throw the moment the view closes.
                if (m_party.IsXButtonPushed() || m_party.IsAButtonPushed() || m_party.EndOfPartyTimer == true)
                {
                    SetCamera();
                    m_lock_jack = false;
                    if (SoundManager != null)
                        SoundManager.Play2DCue("camSwitchViewBack");
                    m_CPU_timer = 0.0f;
                }
                else if (m_party.IsBButtonPushed())
                {
                    // Changes player and repositions the team without calling SetCamera, so the
                    // jack view stays on screen.
                    m_party.ChangeCurrentPlayer();
                    m_party.SetPlayersPosition();
                    m_party.SetStandPosition();
                    m_party.StartTeamParticles();
                    l_change_player = true;
                }

                m_party.DrawWatchJackHUD(l_change_player, true);
                m_party.DisplayScore();
            }

            UpdateBase();
            
            // The CPU timer also advances in the jack view and for human players; only the CPU
            // branch above reads it.
            m_CPU_timer += (float)GameTimer.ElapsedGameTime.TotalSeconds;

            m_party.UpdateTimer((float)GameTimer.ElapsedGameTime.TotalSeconds);
            
        }

        /// <summary>
        /// Draws the jack and every player but the current one before the base render; the current
        /// ball and the arrow are drawn only while aiming, not in the jack view.
        /// </summary>
        public override void Render()
        {
            m_party.RenderJack();
            m_party.RenderTeamExceptCurrentPlayer();

            base.Render();

            if (m_lock_jack == false)
            {
                m_party.RenderCurrentBall();
                m_party.RenderArrow();
            }

            m_party.RenderTimer();
        }

        /// <summary>
        /// Lets other code restart the CPU wait from zero.
        /// </summary>
        internal void ResetCPUTimer()
        {
            m_CPU_timer = 0.0f;
        }



    }
}
