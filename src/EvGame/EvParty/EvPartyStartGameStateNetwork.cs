/*
 * Runs the networked start of a game, one step per Update call. While not every client is loaded,
 * a server resends a loaded message. Once all are loaded it broadcasts that once, while a client
 * answers the server with loaded and ready messages. After the "startMene" cue has finished and
 * StartMusic has run, the server sends the lottery seed and then waits for the A button or a
 * timeout before moving itself and the clients to the wait-for-player state. The music section
 * runs after the network section, so a flag it sets takes effect on the next frame. The network
 * calls go through the state manager, most of whose base versions throw, so this state needs a
 * manager that overrides them.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Evolution.EvGame.EvParty
{
    class EvPartyStartGameStateNetwork : EvPartyStartGameState
    {
        /// <summary>
        /// Seconds between repeated SendServerLoaded calls while the server waits for its clients.
        /// </summary>
        const float LOADED_MSG_TIMER = 2.0f;

        /// <summary>
        /// One-shot guards so each handshake message is sent once rather than on every frame.
        /// </summary>
        private bool m_client_ready_msg_sent = false;
        private bool m_client_seed_ok_msg_sent = false;
        private bool m_client_loaded_msg_sent = false;
        private bool m_all_clients_loaded_sent = false;
        private float m_loaded_msg_timer = LOADED_MSG_TIMER;
        /// <summary>
        /// Countdown before the server advances as if A were pressed. It is decremented only on
        /// frames where the start HUD is drawn and is reset to PUSH_A_TIMER after each advance.
        /// </summary>
        private float m_remaining_auto_push = PUSH_A_TIMER;

        /// <summary>
        /// Static initialisers run before instance field initialisers, so m_remaining_auto_push
        /// starts at 10 even though it is declared above this line.
        /// </summary>
        private static float PUSH_A_TIMER = 10f;


        public EvPartyStartGameStateNetwork(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager)
        {
        }

        #region Network
        /// <summary>
        /// Resets the resend timer and the ready, loaded and all-loaded guards, so entering the
        /// state again repeats that part of the handshake, then lets the base state start.
        /// </summary>
        public override void Start()
        {
            m_client_ready_msg_sent = false;
            m_loaded_msg_timer = LOADED_MSG_TIMER;
            m_client_loaded_msg_sent = false;
            m_all_clients_loaded_sent = false;
            base.Start();
        }
        #endregion

        public override void Update()
        {
            #region Network
            // Server phase one: until every client is loaded, the loaded message is resent every
            // LOADED_MSG_TIMER seconds. Example: with 1/60 s frames the timer reaches zero after
            // about 120 frames, sends, and restarts at 2.
            if (m_state_manager.IsServer && !m_state_manager.AreAllClientsLoaded())
            {
                m_loaded_msg_timer -= (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
                if (m_loaded_msg_timer <= 0f)
                {
                    m_state_manager.SendServerLoaded();
                    m_loaded_msg_timer = LOADED_MSG_TIMER;
                }
                m_party.DrawWaitingForPlayersHUD();
            }
            else if ((m_state_manager.IsServer && m_state_manager.AreAllClientsLoaded()) || !m_state_manager.IsServer)
            {
                // Guarded so the all-loaded broadcast goes out once, on the first frame the server
                // sees every client loaded.
                if (m_state_manager.IsServer && !m_all_clients_loaded_sent)
                {
                    m_state_manager.SendAllClientsLoadedMsg();
                    m_all_clients_loaded_sent = true;
                }

                // Nothing below runs until the music section at the end of Update has set
                // m_music_started.
                if (m_music_started)
                {
                    // For a client this test is always true; only the server waits for every
                    // client to report ready.
                    if ((m_state_manager.IsServer && m_state_manager.AreAllClientsReady()) || !m_state_manager.IsServer)
                    {
                        if (m_state_manager.IsServer)
                        {
                            // Send the lottery seed
                            if (m_state_manager.LoterySeed == 0)
                            {
                                // Called on every frame the seed still reads 0; the start screen
                                // appears only once it reads non-zero.
                                m_state_manager.SendLoterySeedToClients();
                            }
                            else
                            {
                                // Aller au state Suivant
                                if (m_party.IsAButtonPushed(true) || m_remaining_auto_push < 0f)
                                {
                                    m_party.StartSonorousEmitters();
                                    // The server switches its own state before telling the clients
                                    // to do the same.
                                    m_state_manager.SetWaitForPlayerState();
                                    m_state_manager.SendWaitForPlayerStateToClients();
                                    m_remaining_auto_push = PUSH_A_TIMER;
                                }
                                m_party.DrawStartGameHUD();

                                m_remaining_auto_push -= (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
                            }
                        }
                        else
                        {
                            // If the server is loaded
                            if (m_state_manager.IsServerLoaded())
                            {
                                // Client handshake, at most one message per frame and in this
                                // order: loaded, then ready once all clients are loaded, then a
                                // second ready message after a non-zero seed arrives, which also
                                // starts the emitters.
                                if (!m_client_loaded_msg_sent)
                                {
                                    m_state_manager.SendClientLoadedMsg();
                                    m_client_loaded_msg_sent = true;
                                }
                                else
                                    if (m_state_manager.AreAllClientsLoaded())
                                {
                                    if (!m_client_ready_msg_sent)
                                    {
                                        m_state_manager.SendClientReadyMsg();
                                        m_client_ready_msg_sent = true;
                                    }
                                    else
                                        if ((m_state_manager.LoterySeed != 0) && !m_client_seed_ok_msg_sent)
                                    { //Aller au statwe suivant
                                        m_client_seed_ok_msg_sent = true;
                                        m_party.StartSonorousEmitters();

                                        m_state_manager.SendClientReadyMsg();

                                    }
                                }
                            }
                            // The client draws the waiting HUD on every frame of this branch,
                            // whatever step of the handshake it is at.
                            m_party.DrawWaitingForPlayersHUD();
                        }
                    }
                }
            }
            #endregion

            // Démarrer la musique lorsque le moteur audio est prêt
            if ((Evolution.SoundManager != null) && !Evolution.SoundManager.IsSoundEngineNull)
            {
                // The first frame with sound plays the cue; later frames wait for it to stop and
                // then start the music once.
                if (m_start_mene_music != null)
                {
                    if (!m_music_started && m_start_mene_music.IsStopped)
                    {
                        m_party.StartMusic();
                        m_music_started = true;
                    }
                }
                else if (Evolution.SoundManager != null)
                {
                    m_start_mene_music = Evolution.SoundManager.Play2DCue("startMene");
                }
            }
            // Sinon lancer quand meme le tutorial
            else
            {
                // Without a sound engine the flag is set directly, so the network steps above are
                // not held back waiting for music.
                m_music_started = true;
            }
            UpdateBase();
        }
    }
}
