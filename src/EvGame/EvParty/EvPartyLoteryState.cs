/*
 * Drives one lottery round with a magic ball. Start launches the lottery, places the players and
 * the stand, and sets a fixed free camera. Update then animates the ball each frame until it is
 * stopped by the human's A button, by a CPU player after three seconds, or by a fifteen-second
 * limit. Once the stop effect finishes, Update reads the result and moves to the wait-for-player
 * state.
 */
using Evolution;
using Evolution.EvCameras;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Evolution.EvGame.EvParty
{
    class EvPartyLoteryState : EvPartyState
    {
        protected const float CPU_WAITING_TIME = 3.0f;
        private   const float MAX_LOTTERY_WAITING_TIME = 15.0f;
        /// <summary>
        /// Counts up from zero from Start; a CPU current player stops the lottery once it passes
        /// CPU_WAITING_TIME.
        /// </summary>
        protected float m_CPU_timer;
        /// <summary>
        /// Counts down from 15 seconds; once it drops below zero, the lottery stops whoever the
        /// current player is.
        /// </summary>
        protected float m_lottery_timer = MAX_LOTTERY_WAITING_TIME;
        
        public EvPartyLoteryState(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager) {}

        void SetCamera()
        {
            // The camera looks from the shared wait-for-player position toward a point one unit
            // along Vector3.Forward.
            EvCameraData camera_data = new EvCameraData(EvParty.Settings.WaitForPlayerCameraPosition,
                                             EvParty.Settings.WaitForPlayerCameraPosition + Vector3.Forward,
                                             EvParty.Settings.WaitForPlayerCameraYaw,
                                             EvParty.Settings.WaitForPlayerCameraPitch, 10.0f, false);
            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.FREE_CAMERA, camera_data);
        }
        
        public override void Start()
        {
            base.Start();
            m_party.StartLottery();
            m_party.SetPlayersPosition();
            m_party.SetStandPosition();
            SetCamera();
            m_CPU_timer      = 0.0f;
            // Both timers are reset here so each entry into the state gets the full time.
            m_lottery_timer = MAX_LOTTERY_WAITING_TIME;
        }

        public override void End()
        {
            base.End();
        }

        public override void Update()
        {
            m_party.UpdateMagicBallLotery();
            if (!m_party.LotteryStopped)
            {
                m_party.DrawLotteryHUD(true);
                if ((m_party.CurrentPlayer.HumanPlayer && m_party.IsAButtonPushed()) ||
                    (!m_party.CurrentPlayer.HumanPlayer && m_CPU_timer > CPU_WAITING_TIME) ||
                    m_lottery_timer < 0)
                {
                    m_party.StopLottery();
                }
            }
            else
            {
                m_party.DrawLotteryHUD(true);
                if (m_party.LotteryEffectFinished)
                {
                    m_party.GetLotteryResult();
                    m_state_manager.SetWaitForPlayerState();
                }
            }
            UpdateBase();
            // Timers advance after the checks, so a stop happens one frame after a limit is
            // crossed. For example, at 60 updates per second the 15-second limit trips after
            // roughly 900 updates.
            m_CPU_timer     += (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
            m_lottery_timer -= (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
        }

        public override void Render()
        {
            if (m_party.JackHasBeenThrown)
            {
                m_party.RenderJack();
            }
            m_party.RenderTeams();
            base.Render();
            // Drawn last so the lottery appears over the teams and the base rendering.
            m_party.RenderMagicBallLotery();
        }
    }
}
