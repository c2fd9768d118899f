
/*
 * Runs the pause between turns in which the game waits for the current player to start aiming. On
 * entry it positions the players and the stand, sets a free camera and plays a cue. Each frame it
 * reads buttons to move on to aiming, switch to another teammate, or toggle a view locked on the
 * jack. A human moves on with A, a CPU player after three seconds, and expiry of the party timer
 * forces the move. The network subclass adds gating so only the server switches to aiming, while
 * the current player's client asks for it once.
 */
using Evolution.EvCameras;
using Evolution.EvPhysics;

using Microsoft.Xna.Framework;


namespace Evolution.EvGame.EvParty {
    class EvPartyWaitForPlayerState : EvPartyState {
        /// <summary>
        /// Seconds a CPU player idles before the state moves on, compared against m_CPU_timer,
        /// which Update grows by each frame's elapsed time; at 60 frames per second it is passed
        /// after about 180 frames.
        /// </summary>
        protected const float CPU_WAITING_TIME = 3.0f;
        protected float m_CPU_timer; 

        public EvPartyWaitForPlayerState(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager) {
        }

        /// <summary>
        /// Builds a free camera at the configured waiting position, looking one unit along
        /// Vector3.Forward with the configured yaw and pitch. It is called on entry, after a
        /// teammate switch and when leaving the jack view, so the view returns to the same spot.
        /// </summary>
        protected void SetCamera() {
            EvCameraData camera_data = new EvCameraData(EvParty.Settings.WaitForPlayerCameraPosition,
                EvParty.Settings.WaitForPlayerCameraPosition + Vector3.Forward,
                EvParty.Settings.WaitForPlayerCameraYaw, EvParty.Settings.WaitForPlayerCameraPitch, 10f, false);
            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.FREE_CAMERA, camera_data);
        }

        public override void Start() {
            base.Start();
            m_party.VibrateToWarnPlayer();

            // In lottery mode a team's first turn is diverted to the lottery state before any
            // positioning; the return skips the rest of Start, so camera, timers and the lock flag
            // are not set here.
            if (Evolution.ScreenManager.PartyGlobal.m_game_mode == EvPartyGlobal.EvPartyGameMode.Lottery && m_party.CurrentTeamLotteryOccured == false) {
                m_party.SetHumanPlayerAsCurrent();
                m_state_manager.SetLoteryState();
                return;
            }
            // Before the jack has been thrown the current player is reset to the team's human
            // player; after that the current player is kept.
            if (m_party.JackHasBeenThrown == false) {
                m_party.SetHumanPlayerAsCurrent();
            }

            m_party.SetPlayersPosition();
            m_party.SetStandPosition();
            SetCamera();
            // Restarts the CPU countdown, which otherwise would still hold time accumulated during
            // an earlier visit to this state and could let a CPU aim at once.
            m_CPU_timer = 0;

            if (Evolution.SoundManager != null) {
                Evolution.SoundManager.Play2DCue("yourTurnToPlay");
            }
            m_party.ResetTimer();
            // Each turn starts in the normal waiting view, not the jack view.
            m_lock_jack = false;
        }

        public override void Update() {
            if (m_lock_jack == false) {
                // && binds tighter than ||, so this reads as (human and A pressed) or (CPU and
                // more than CPU_WAITING_TIME seconds waited) or party timer ended; the last forces
                // aiming even for a human who has not pressed.
                if (m_party.CurrentPlayer.HumanPlayer == true && m_party.IsAButtonPushed() == true ||
                    m_party.CurrentPlayer.HumanPlayer == false && m_CPU_timer > CPU_WAITING_TIME || m_party.EndOfPartyTimer == true) {
                    m_state_manager.SetAimState();
                } else if (m_party.IsBButtonPushed() == true && m_party.CurrentTeamHasHumanPlayer == true) {
                    m_CPU_timer = 0;
                    m_party.ChangeCurrentPlayer();
                    m_party.SetPlayersPosition();
                    m_party.SetStandPosition();
                    SetCamera();
                } else if (m_party.IsXButtonPushed() == true && m_party.CurrentPlayer.HumanPlayer == true && m_party.JackHasBeenThrown == true) {
                    m_party.SetLockJackCamera();
                    m_lock_jack = true;
                }

                m_party.DrawWaitForPlayerHUD(true);
            } else {
                // In the jack view, X, A or the party timer returns to the waiting view without
                // aiming, so a further A press is needed to start aiming; B still switches player,
                // and its result tells the HUD whether a change happened.
                bool changementOfPlayer = false;
                if (m_party.IsXButtonPushed() == true || m_party.IsAButtonPushed() || m_party.EndOfPartyTimer == true) {
                    SetCamera();
                    m_lock_jack = false;
                    if (Evolution.SoundManager != null) {
                        Evolution.SoundManager.Play2DCue("camSwitchViewBack");
                    }
                    m_CPU_timer = 0;
                } else if (m_party.IsBButtonPushed() == true) {
                    changementOfPlayer = m_party.ChangeCurrentPlayer();
                    m_party.SetPlayersPosition();
                    m_party.SetStandPosition();
                }
                m_party.DrawWatchJackHUD(changementOfPlayer, true);
            }

            m_party.DisplayScore();
            UpdateBase();
            // Both clocks advance after input is handled, so a frame that just reset m_CPU_timer
            // still adds its elapsed time; the CPU timer also grows while a human is current, but
            // only the CPU condition reads it.
            m_CPU_timer += (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
            m_party.UpdateTimer((float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds);
        }

        /// <summary>
        /// The jack is drawn only after it has been thrown; the base render runs after the party's
        /// own drawing.
        /// </summary>
        public override void Render() {
            if (m_party.JackHasBeenThrown == true) {
                m_party.RenderJack();
            }
            m_party.RenderTeams();
            m_party.RenderTimer();
            base.Render();
        }
    }

    class EvPartyWaitForPlayerStateNetwork : EvPartyWaitForPlayerState {
        /// <summary>
        /// Set once this client has sent its request to aim, so the request goes out a single time
        /// per turn and the HUD shows the waiting-for-players view meanwhile.
        /// </summary>
        bool m_aim_state_asked = false;
        public EvPartyWaitForPlayerStateNetwork(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager) {
        }

        /// <summary>
        /// Repeats the local Start sequence without calling the base Start, and also clears
        /// m_aim_state_asked so a new turn may send a new request.
        /// </summary>
        public override void Start() {
            m_party.VibrateToWarnPlayer();

            if (Evolution.ScreenManager.PartyGlobal.m_game_mode == EvPartyGlobal.EvPartyGameMode.Lottery && m_party.CurrentTeamLotteryOccured == false) {
                m_party.SetHumanPlayerAsCurrent();
                m_state_manager.SetLoteryState();
                return;
            }
            if (m_party.JackHasBeenThrown == false) {
                m_party.SetHumanPlayerAsCurrent();
            }

            m_party.SetPlayersPosition();
            m_party.SetStandPosition();
            SetCamera();
            m_CPU_timer = 0;

            if (Evolution.SoundManager != null) {
                Evolution.SoundManager.Play2DCue("yourTurnToPlay");
            }
            m_party.ResetTimer();
            m_aim_state_asked = false;
            m_lock_jack = false;
        }

        public override void Update() {
            if (m_lock_jack == false) {
                // Groups as (this machine owns the current player, or that player has asked to
                // aim) and ((all clients are ready after the last player change and a local
                // trigger holds) or that player has asked to aim). A pending request alone
                // satisfies it, while local triggers wait until every client has caught up.
                if ((m_state_manager.IsCurrentPlayer() || m_state_manager.CurrentPlayerAskedAimState()) && (m_state_manager.AreClientsPlayerChangedReady() &&
                    ((m_party.CurrentPlayer.HumanPlayer == true && m_party.IsAButtonPushed() == true)
                    || (m_party.CurrentPlayer.HumanPlayer == false && m_CPU_timer > CPU_WAITING_TIME)
                    || m_party.EndOfPartyTimer == true) || m_state_manager.CurrentPlayerAskedAimState() == true)) {
                    // Only the server changes state; a client owning the current player sends one
                    // request and keeps waiting, and the server then sees
                    // CurrentPlayerAskedAimState and switches.
                    if (m_state_manager.IsServer == true) {
                        m_state_manager.SetAimState();
                    } else if (m_state_manager.IsCurrentPlayer() == true && m_aim_state_asked == false) {
                        m_aim_state_asked = true;
                        m_state_manager.SendCurrentPlayerAskedAimState();
                    }
                } else if (m_state_manager.IsCurrentPlayer() == true && m_state_manager.AreClientsPlayerChangedReady() ==
                    true && m_party.IsBButtonPushed() == true &&
                    m_party.CurrentTeamHasHumanPlayer == true) {
                    m_CPU_timer = 0;
                    m_party.ChangeCurrentPlayer();
                    m_party.SetPlayersPosition();
                    m_party.SetStandPosition();
                    SetCamera();
                } else if (m_party.IsXButtonPushed() == true && m_party.CurrentPlayer.HumanPlayer == true && m_party.JackHasBeenThrown == true) {
                    m_party.SetLockJackCamera();
                    m_lock_jack = true;
                }

                // While clients catch up, or after an aim request is sent, the waiting-for-players
                // HUD replaces the turn prompt; the prompt's flag tells the HUD whether this
                // machine is the one to act.
                if (m_state_manager.AreClientsPlayerChangedReady() && m_aim_state_asked == false)
                    m_party.DrawWaitForPlayerHUD(m_state_manager.IsCurrentPlayer());
                else
                    m_party.DrawWaitingForPlayersHUD();
            } else {
                // Starts from the state manager's report of a player change, so a switch made on
                // another machine also reaches the jack-view HUD.
                bool changementOfPlayer = m_state_manager.HasCurrentPlayerChanged();
                if (m_party.IsXButtonPushed() == true || m_party.IsAButtonPushed() == true || m_party.EndOfPartyTimer == true) {
                    SetCamera();
                    m_lock_jack = false;
                    if (Evolution.SoundManager != null) {
                        Evolution.SoundManager.Play2DCue("camSwitchViewBack");
                    }
                    m_CPU_timer = 0;
                } else if (m_state_manager.IsCurrentPlayer() == true && m_state_manager.AreClientsPlayerChangedReady() == true &&
                    m_party.IsBButtonPushed() == true) {
                        changementOfPlayer = m_party.ChangeCurrentPlayer();
                        m_party.SetPlayersPosition();
                        m_party.SetStandPosition();
                } else if (m_state_manager.CurrentPlayerAskedAimState() && m_state_manager.IsServer) {
                    m_state_manager.SetAimState();
                }
                m_party.DrawWatchJackHUD(changementOfPlayer, m_state_manager.IsCurrentPlayer());
            }

            m_party.DisplayScore();
            UpdateBase();
            // The CPU countdown pauses while clients are not ready, so a CPU cannot pass
            // CPU_WAITING_TIME while any client lags behind a player change.
            if (m_state_manager.AreClientsPlayerChangedReady()) {
                m_CPU_timer += (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
            }
            m_party.UpdateTimer((float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds);
        }
    }
}
