/*
 * Runs the final party phase once the game is over. Start switches to a fixed free camera taken
 * from EvParty.Settings, moves up to three players per team onto preset spots, plays the end cue
 * and starts the firework emitters. Each frame Update shows the score and the end-of-game HUD, and
 * when A is pressed it stops the emitters and music, calls MatchIndexes, and loads the main menu
 * over a musical background. End stops the fireworks and music and resets the mene.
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
    class EvPartyEndOfGameState : EvPartyState
    {
        public EvPartyEndOfGameState(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager)
        {
            
        }

        public override void Start()
        {
            base.Start();

            // The position and target are the same vector; the view direction comes only from the
            // yaw and pitch settings.
            EvCameraData l_camera_data = new EvCameraData(EvParty.Settings.EndOfGameCameraPosition, EvParty.Settings.EndOfGameCameraPosition, EvParty.Settings.EndOfGameCameraYaw, EvParty.Settings.EndOfGameCameraPitch, 10.0f, false);
            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.FREE_CAMERA, l_camera_data);

            // Player 0 of each team is placed without a length check. Team 0 uses preset slots 0
            // to 2 and team 1 uses slots 3 to 5.
            m_party.Teams[0].Players[0].Position = EvParty.Settings.EndOfGamePlayerPosition0.Position;
            m_party.Teams[0].Players[0].RotationY = EvParty.Settings.EndOfGamePlayerPosition0.RotationY;

            // A two-player team, for example, fills slots 0 and 1 and skips the third block;
            // players past the third keep their positions.
            if (m_party.Teams[0].Players.Length > 1)
            {
                m_party.Teams[0].Players[1].Position = EvParty.Settings.EndOfGamePlayerPosition1.Position;
                m_party.Teams[0].Players[1].RotationY = EvParty.Settings.EndOfGamePlayerPosition1.RotationY;
            }

            if (m_party.Teams[0].Players.Length > 2)
            {
                m_party.Teams[0].Players[2].Position = EvParty.Settings.EndOfGamePlayerPosition2.Position;
                m_party.Teams[0].Players[2].RotationY = EvParty.Settings.EndOfGamePlayerPosition2.RotationY;
            }

            m_party.Teams[1].Players[0].Position = EvParty.Settings.EndOfGamePlayerPosition3.Position;
            m_party.Teams[1].Players[0].RotationY = EvParty.Settings.EndOfGamePlayerPosition3.RotationY;

            if (m_party.Teams[1].Players.Length > 1)
            {
                m_party.Teams[1].Players[1].Position = EvParty.Settings.EndOfGamePlayerPosition4.Position;
                m_party.Teams[1].Players[1].RotationY = EvParty.Settings.EndOfGamePlayerPosition4.RotationY;
            }

            if (m_party.Teams[1].Players.Length > 2)
            {
                m_party.Teams[1].Players[2].Position = EvParty.Settings.EndOfGamePlayerPosition5.Position;
                m_party.Teams[1].Players[2].RotationY = EvParty.Settings.EndOfGamePlayerPosition5.RotationY;
            }

            if (SoundManager != null)
                SoundManager.Play2DCue("endGame");

            m_party.StartSonorousEmittersFireworks();
        }

        public override void Update()
        {
            UpdateBase();

            m_party.DisplayScore();

            // The score array from GetMeneScore(false) goes straight to the HUD.
            int[] l_mene_score = m_party.GetMeneScore(false);

            m_party.DrawEndOfGameHUD(l_mene_score);

            // A is the only way out of this state; no cancel input is handled here.
            if (m_party.IsAButtonPushed(true))
            {
                // This stops the sonorous emitters, while the firework emitters started in Start
                // are stopped in End.
                m_party.StopSonorousEmitters();
                m_party.StopMusic();
                ScreenManager.PartyGlobal.MatchIndexes();

                EvLoadingScreen.Load(ScreenManager, true, new EvMusicalBackgroundScreen("MenuBG"),
                                     new EvGameState.EvGameScreens.EvPPScreen.EvPPMainMenuScreen(ScreenManager));
            }
        }

        public override void End()
        {
            base.End();

            m_party.StopSonorousEmittersFireworks();

            m_party.ResetMene();

            m_party.StopMusic();
        }

        public override void Render()
        {
            // Unlike the aim state, this draws every player, with no current player left out.
            m_party.RenderJack();

            m_party.RenderTeams();

            base.Render();
        }
    }
}
