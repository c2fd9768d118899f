/*
 * Menu that picks the party's game mode. Each of the three entries writes its mode into the shared
 * PartyGlobal and then opens the game-length screen. The entry highlighted when the menu opens
 * comes from the mode already stored.
 */
using Evolution.EvGame.EvParty;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using System;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvPPGameModeSelection : EvMenuScreen
    {
        public EvPPGameModeSelection(EvScreenManager a_screen_manager) : 
            base(ResourcePetanque.GameMode)
        { 
            EvMenuEntry lottery_game_mode = new EvMenuEntry(ResourcePetanque.LotteryMode, ResourcePetanque.LotteryModeState);
            EvMenuEntry pure_petanque_game_mode = new EvMenuEntry(ResourcePetanque.PurePetanque, ResourcePetanque.PurePetanqueState);
            EvMenuEntry real_size_game_mode = new EvMenuEntry(ResourcePetanque.RealSize, ResourcePetanque.RealSizeState);

            lottery_game_mode.m_on_selected_event += OnLottery;
            pure_petanque_game_mode.m_on_selected_event += OnPurePetanque;
            real_size_game_mode.m_on_selected_event += OnRealSize;

            MenuEntries.Add(lottery_game_mode);
            MenuEntries.Add(pure_petanque_game_mode);
            MenuEntries.Add(real_size_game_mode);

            // The stored mode is cast to an entry index, so the Add order above must follow
            // EvPartyGameMode's integer values for the right entry to start highlighted.
            m_selected_entry = (int)a_screen_manager.PartyGlobal.m_game_mode;

            MenuTitlePositionY = 0.35f;
            MenuPositionY = 0.5f;
        }

        /// <summary>
        /// A new game-length screen is created on each choice, and the chosen mode is already
        /// stored before it is added.
        /// </summary>
        private void LaunchGameLengthScreen()
        {
            EvPPGameLength ea_game_length = new EvPPGameLength(ScreenManager);
            ScreenManager.AddScreen(ea_game_length);
        }

        private void OnLottery(object a_sender, EventArgs an_event_arg)
        {
            ScreenManager.PartyGlobal.m_game_mode = EvPartyGlobal.EvPartyGameMode.Lottery;
            LaunchGameLengthScreen();
        }

        private void OnPurePetanque(object a_sender, EventArgs an_event_arg)
        {
            ScreenManager.PartyGlobal.m_game_mode = EvPartyGlobal.EvPartyGameMode.PurePetanque;
            LaunchGameLengthScreen();
        }

        private void OnRealSize(object a_sender, EventArgs an_event_arg)
        {
            ScreenManager.PartyGlobal.m_game_mode = EvPartyGlobal.EvPartyGameMode.RealSize;
            LaunchGameLengthScreen();
        }
    }
}
