
/*
 * Runs the party's intro. Entering it resets the score, queues a free camera at the configured
 * start pose and places up to three players per team. Updates then play an opening cue, start the
 * party music once that cue stops, and only after that accept the A button to move to the
 * wait-for-player state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Evolution.EvCameras;

namespace Evolution.EvGame.EvParty
{
    /// <summary>
    /// Etat de la Party pour l'ecran d'intro.
    /// </summary>
    class EvPartyStartGameState : EvPartyState
    {
        /// <summary>
        /// Set once the opening cue has finished, or straight away when no sound engine exists; it
        /// gates the A button and the start HUD.
        /// </summary>
        protected bool m_music_started;
        /// <summary>
        /// Null until the opening cue is requested; while it is null and a sound engine exists,
        /// Update requests it again.
        /// </summary>
        protected Cue m_start_mene_music;

        #region Constructors

        public EvPartyStartGameState(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager)
        {
        }

        #endregion

        #region Methods

        public override void Start()
        {
            // Both fields are cleared so that re-entering the state replays the opening cue from
            // the start.
            m_music_started = false;
            m_start_mene_music = null;
            base.Start();

            m_party.ResetScore();

            // The target is one unit along Vector3.Forward (negative Z) from the start position,
            // so it gives a facing direction rather than a point of interest.
            EvCameraData the_camera_data = new EvCameraData(EvParty.Settings.StartGameCameraPosition,
                                                               EvParty.Settings.StartGameCameraPosition + Vector3.Forward,
                                                                   EvParty.Settings.StartGameCameraYaw,
                                                                       EvParty.Settings.StartGameCameraPitch,
                                                                           10f,
                                                                               false
                                                                                   );
            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.FREE_CAMERA, the_camera_data);


            //Placement des personnes pour l'intro.

            m_party.Teams[0].Players[0].Position = EvParty.Settings.StartGamePlayerPosition0.Position;
            m_party.Teams[0].Players[0].RotationY = EvParty.Settings.StartGamePlayerPosition0.RotationY;

            // Player 0 of each team is placed unconditionally, players 1 and 2 only when the team
            // has them, and players past index 2 keep their spots; team 1 uses slots 3 to 5.
            if (m_party.Teams[0].Players.Length > 1)
            {
                m_party.Teams[0].Players[1].Position = EvParty.Settings.StartGamePlayerPosition1.Position;
                m_party.Teams[0].Players[1].RotationY = EvParty.Settings.StartGamePlayerPosition1.RotationY;
            }

            if (m_party.Teams[0].Players.Length > 2)
            {
                m_party.Teams[0].Players[2].Position = EvParty.Settings.StartGamePlayerPosition2.Position;
                m_party.Teams[0].Players[2].RotationY = EvParty.Settings.StartGamePlayerPosition2.RotationY;
            }

            m_party.Teams[1].Players[0].Position = EvParty.Settings.StartGamePlayerPosition3.Position;
            m_party.Teams[1].Players[0].RotationY = EvParty.Settings.StartGamePlayerPosition3.RotationY;

            if (m_party.Teams[1].Players.Length > 1)
            {
                m_party.Teams[1].Players[1].Position = EvParty.Settings.StartGamePlayerPosition4.Position;
                m_party.Teams[1].Players[1].RotationY = EvParty.Settings.StartGamePlayerPosition4.RotationY;
            }

            if (m_party.Teams[1].Players.Length > 2)
            {
                m_party.Teams[1].Players[2].Position = EvParty.Settings.StartGamePlayerPosition5.Position;
                m_party.Teams[1].Players[2].RotationY = EvParty.Settings.StartGamePlayerPosition5.RotationY;
            }
        }

        public override void Update()
        {
            // This check runs before the sound stage, so on the frame the flag turns true the
            // button and HUD wait until the next Update.
            if (m_music_started)
            {
                if (m_party.IsAButtonPushed(true))
                {
                    m_state_manager.SetWaitForPlayerState();
                    m_party.StartSonorousEmitters();
                }
                m_party.DrawStartGameHUD();
            }
            // Without a sound engine the cue stage is skipped and the flag is set directly, so
            // StartMusic is not called on that path.
            if (Evolution.SoundManager != null && !Evolution.SoundManager.IsSoundEngineNull)
            {
                if (m_start_mene_music != null)
                {
                    if (!m_music_started && m_start_mene_music.IsStopped)
                    {
                        m_party.StartMusic();
                        m_music_started = true;
                    }
                }
                else
                    if (Evolution.SoundManager != null)
                        m_start_mene_music = Evolution.SoundManager.Play2DCue("startMene");
            }
            else
                m_music_started = true;
            // The jack and the teams are updated every frame, whatever the music stage.
            UpdateBase();
        }

        public override void Render()
        {
            m_party.RenderTeams();
            base.Render();
        }
        #endregion
    }
}
