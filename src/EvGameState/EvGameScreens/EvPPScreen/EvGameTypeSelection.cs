/*
 * Menu for choosing single, double or triple play. Each entry's handler stores one EvPartyGameType
 * in the shared PartyGlobal and pushes an EvPPGameModeSelection screen, leaving this menu
 * underneath. The constructor preselects the entry for the game type already stored.
 */
using System;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvGame.EvParty;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvGameTypeSelection : EvMenuScreen
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public EvGameTypeSelection(EvScreenManager a_screen_manager)
            : base( ResourcePetanque.SelectGameType )
        {
            // Create our menu entries.
            EvMenuEntry single_entry = new EvMenuEntry(ResourcePetanque.Single, ResourcePetanque.SingleState);
            EvMenuEntry double_entry = new EvMenuEntry(ResourcePetanque.Double, ResourcePetanque.DoubleState);
            EvMenuEntry triple_entry = new EvMenuEntry(ResourcePetanque.Triple, ResourcePetanque.TripleState);

            single_entry.m_on_selected_event += OnSingle;
            double_entry.m_on_selected_event += OnDouble;
            triple_entry.m_on_selected_event += OnTriple;
            MenuEntries.Add(single_entry);
            MenuEntries.Add(double_entry);
            // The selected index set below is the game type's integer value minus one, so Single,
            // Double and Triple must be 1, 2 and 3 in that enum; for example a stored Double (2)
            // highlights index 1, the second entry.
            MenuEntries.Add(triple_entry);

            //default game type
            m_selected_entry = (int) a_screen_manager.PartyGlobal.m_game_type - 1;
            // Same title and menu positions as the multiplayer menu.
            MenuTitlePositionY = 0.35f;
            MenuPositionY = 0.5f;
        }
        #endregion

        #region Handle Input

        private void LaunchGameModeScreen()
        {
            EvPPGameModeSelection gamemode_selection_screen = new EvPPGameModeSelection( ScreenManager );
            ScreenManager.AddScreen( gamemode_selection_screen );
        }

        /// <summary>
        /// Event handler for when the user selects the single entry.
        /// </summary>
        void OnSingle(object a_sender, EventArgs an_event_arg)
        {
            // Set before LaunchGameModeScreen, so the value is in place when the next screen is
            // built.
            ScreenManager.PartyGlobal.m_game_type = EvPartyGlobal.EvPartyGameType.Single;
           
            LaunchGameModeScreen();
        }

        /// <summary>
        /// Event handler for when the user selects the double entry.
        /// </summary>
        void OnDouble(object a_sender, EventArgs an_event_arg)
        {
            ScreenManager.PartyGlobal.m_game_type = EvPartyGlobal.EvPartyGameType.Double;

            LaunchGameModeScreen();
        }

        /// <summary>
        /// Event handler for when the user selects the triple entry.
        /// </summary>
        void OnTriple(object a_sender, EventArgs an_event_arg)
        {
            ScreenManager.PartyGlobal.m_game_type = EvPartyGlobal.EvPartyGameType.Triple;

            LaunchGameModeScreen();
        }
        #endregion


    }
}
