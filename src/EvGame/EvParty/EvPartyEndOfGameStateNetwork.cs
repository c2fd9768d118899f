/*
 * Network version of the end-of-game state. It keeps the inherited Start, End and Render and
 * replaces Update so that, on A, it also shuts down the network session through the state manager
 * before returning to the main menu.
 */
using static global::Evolution.Evolution;
using Evolution.EvGameState.EvGameScreens;
using NetWork = Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Input;

namespace Evolution.EvGame.EvParty
{
    class EvPartyEndOfGameStateNetwork : EvPartyEndOfGameState
    {
        public EvPartyEndOfGameStateNetwork(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager)
        {
        }

        public override void Update()
        {
            UpdateBase();

            m_party.DisplayScore();

           
            int[] l_mene_score = m_party.GetMeneScore(false);

            m_party.DrawEndOfGameHUD(l_mene_score);

            if (m_party.IsAButtonPushed(true))
            {
                m_party.StopSonorousEmitters();
                m_party.StopMusic();
                // The session is closed before MatchIndexes and the menu load; otherwise the steps
                // follow the base Update.
                m_state_manager.ShutDownSession();
                ScreenManager.PartyGlobal.MatchIndexes();

                EvLoadingScreen.Load(ScreenManager, true, new EvMusicalBackgroundScreen("MenuBG"),
                                     new EvGameState.EvGameScreens.EvPPScreen.EvPPMainMenuScreen(ScreenManager));
            }
        }
    }
}
