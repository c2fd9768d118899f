/*
 * Network aiming phase of a party: each frame it handles aiming input (sit toggle, throw, ball or
 * player change, jack view) or, while the camera is locked on the jack, the way back and player
 * changes, then draws the matching HUD. Most actions need this machine to own the current player
 * and every client to have reported player-changed, magic-ball and aim-state readiness. A client
 * reports its own aim readiness once per Start. The CPU throw timer and the party timer only
 * advance while all clients are ready, so waiting on the network pauses both.
 */
using Evolution.EvGameState;
using Evolution.EvGameState.EvGameScreens;

namespace Evolution.EvGame.EvParty
{
    class EvPartyAimStateNetwork : EvPartyAimState
    {
        /// <summary>
        /// Makes a client send its aim-ready message only once per entry into this state; Start
        /// clears it.
        /// </summary>
        private bool m_aim_state_ready_msg_sent = false;
        
        public EvPartyAimStateNetwork(EvParty a_party,
                                      EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager)
        {
        }
        /// <summary>
        /// Clears both per-visit flags before the base start, so each entry into the state sends a
        /// fresh ready message and begins outside the jack view.
        /// </summary>
        public override void Start()
        {
            m_aim_state_ready_msg_sent = false;
            m_lock_jack = false;

            base.Start();
        }
        public override void Update()
        {
            if (m_lock_jack == false)
            {
                // Captured before input handling; the B-button branch can later force it true so
                // the HUD treats this frame as a player change.
                bool player_has_changed = m_state_manager.HasCurrentPlayerChanged();

                // When this Y check passes, the throw, jack-view and player-change branches are
                // all skipped this frame.
                if (m_state_manager.IsCurrentPlayer() &&
                   m_state_manager.AreClientsPlayerChangedReady() &&
                   m_state_manager.AreClientsMagicBallReady() &&
                   m_state_manager.AreClientsAimStateReady() &&
                   m_party.IsYButtonPushed() && m_party.CurrentPlayer.HumanPlayer)
                {
                    m_party.ToggleSitPosition();
                    SetCamera();
                }
                else
                {
                    // A powoduje wejscie w stan throw
                    if (m_state_manager.IsCurrentPlayer() &&
                        m_state_manager.AreClientsPlayerChangedReady() &&
                        m_state_manager.AreClientsMagicBallReady() && 
                        m_state_manager.AreClientsAimStateReady() && 
                        ((m_party.CurrentPlayer.HumanPlayer && m_party.IsAButtonPushed()) 
                        || (!m_party.CurrentPlayer.HumanPlayer && m_CPU_timer > 3.0f)
                        || m_party.EndOfPartyTimer))
                    {
                        // A throw starts on A from a human, after a CPU has waited more than 3
                        // seconds of all-ready time, or when EndOfPartyTimer is set.
                        m_state_manager.SetThrowState();
                    }
                    else
                    {
                        // Reached whenever neither sit toggle nor throw fires, even while clients
                        // are not yet ready, so a client can report readiness early; the server
                        // never sends it.
                        if (m_aim_state_ready_msg_sent == false && 
                            m_state_manager.IsServer == false)
                        {
                            m_aim_state_ready_msg_sent = true;
                            m_state_manager.SendClientIsAimStateReadyMsg(); // we - player - are ready to aim, server move to AimState :)
                        }

                        // watch jack
                        if (m_party.IsXButtonPushed() && m_party.CurrentPlayer.HumanPlayer)
                        {
                            // The jack view is entered only once the jack has been thrown; before
                            // that X does nothing.
                            if (m_party.JackHasBeenThrown == true)
                            {
                                m_party.SetLockJackCamera();
                                m_lock_jack = true;
                            }
                        }
                        // B to change current player
                        else if (m_state_manager.IsCurrentPlayer() &&
                                m_state_manager.AreClientsPlayerChangedReady() && 
                                m_state_manager.AreClientsAimStateReady() && 
                                m_state_manager.AreClientsMagicBallReady() && 
                                m_party.IsBButtonPushed() && 
                                m_party.CurrentTeamHasHumanPlayer)
                        {
                            // After the jack is thrown, B cycles the magic ball and restarts the
                            // CPU wait; before it, B switches to the next team member instead.
                            if (m_party.JackHasBeenThrown)
                            {
                                // reset cpu timer
                                m_CPU_timer = 0.0f;

                                m_party.SelectNextMagicBall();
                            }
                            else
                            {
                                // A one-player team has nobody to switch to, so B is ignored.
                                if (m_party.Teams[m_party.CurrentTeam].Players.Length > 1)
                                {
                                    // reset cpu timer
                                    m_CPU_timer = 0.0f;

                                    m_party.ChangeCurrentPlayer();
                                    m_party.SetPlayersPosition();
                                    m_party.SetStandPosition();

                                    SetCamera();

                                    player_has_changed = true;
                                }
                            }
                        }
                    }
                }
                // if is current player, update arrow
                if (m_state_manager.IsCurrentPlayer() &&
                    m_state_manager.AreClientsPlayerChangedReady() &&
                    m_state_manager.AreClientsMagicBallReady() && 
                    m_state_manager.AreClientsAimStateReady())
                {
                    m_party.UpdateArrow(m_party.CurrentPlayer.DifficultyLevel);
                }

                // update current ball at hand team emitter
                m_party.UpdateCurrentBallAtHandTeamEmitter();

                // DRAWING
                if (m_state_manager.AreClientsPlayerChangedReady() &&
                    m_state_manager.AreClientsMagicBallReady() &&
                    m_state_manager.AreClientsAimStateReady())
                {
                    m_party.DrawAimStateHUD(m_party.JackHasBeenThrown,
                                            m_state_manager.IsCurrentPlayer(),
                                            player_has_changed);

                }
                else
                {
                    // Shown on every machine, current player or not, until all three client
                    // readiness checks pass.
                    m_party.DrawWaitingForPlayersHUD();
                }
            }
            else
            {
                bool jack_has_changed = m_state_manager.HasCurrentPlayerChanged();

                // Leaving the jack view needs no network readiness; A here only restores the aim
                // camera and does not throw.
                if (m_party.IsXButtonPushed() || 
                    m_party.IsAButtonPushed() || 
                    m_party.EndOfPartyTimer)
                {
                    SetCamera();
                    m_lock_jack = false;

                    if (Evolution.SoundManager != null)
                    {
                        Evolution.SoundManager.Play2DCue("camSwitchViewBack");
                    }

                    // reset cpu timer
                    m_CPU_timer = 0.0f;
                }
                // B to change current player
                else if (m_state_manager.IsCurrentPlayer() &&
                         m_state_manager.AreClientsPlayerChangedReady() && 
                         m_state_manager.AreClientsMagicBallReady() && 
                         m_state_manager.AreClientsAimStateReady() && 
                        m_party.IsBButtonPushed())
                {
                    // Switching player in the jack view keeps the jack camera locked and restarts
                    // team particles instead of resetting the camera or CPU timer.
                    m_party.ChangeCurrentPlayer();
                    m_party.SetPlayersPosition();
                    m_party.SetStandPosition();

                    m_party.StartTeamParticles();
                }

                else
                {
                    if (m_aim_state_ready_msg_sent == false && 
                        m_state_manager.IsServer == false)
                    {
                        m_aim_state_ready_msg_sent = true;
                        m_state_manager.SendClientIsAimStateReadyMsg(); // we - player - are ready to aim, server move to AimState :)
                    }
                }

                // DRAWING
                m_party.DrawWatchJackHUD(jack_has_changed, m_state_manager.IsCurrentPlayer());
                m_party.DisplayScore(); // always show score ...
            }

            UpdateBase();
            
            if (m_state_manager.AreClientsPlayerChangedReady() && 
                m_state_manager.AreClientsAimStateReady() && 
                m_state_manager.AreClientsMagicBallReady())
            {
                // Both timers freeze while any client is not ready; at 60 frames per second each
                // ready frame adds about 0.0167 s, so a CPU throws after roughly 180 ready frames.
                m_CPU_timer += (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
                m_party.UpdateTimer((float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds);
            }
        }
        /// <summary>
        /// The held ball and arrow are drawn only outside the jack view once clients report
        /// player-changed and aim readiness, and the arrow only for the local current player;
        /// everything else is drawn every frame.
        /// </summary>
        public override void Render()
        {
            m_party.RenderJack();
            m_party.RenderTeamExceptCurrentPlayer();
            m_party.RenderField();
            m_party.RenderBallsShadows();
            if (m_lock_jack == false &&
                m_state_manager.AreClientsPlayerChangedReady() &&
                m_state_manager.AreClientsAimStateReady())
            {
                m_party.RenderCurrentBall();
                if (m_state_manager.IsCurrentPlayer())
                {
                    m_party.RenderArrow();
                }
            }
            m_party.RenderTimer();
        }
    }
}
