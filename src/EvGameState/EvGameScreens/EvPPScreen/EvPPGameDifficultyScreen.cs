/*
 * Menu that sets the party difficulty and then opens level selection. Each of the three entries
 * has its own handler that writes one value of EvPartyDifficultyLevel into the shared PartyGlobal
 * and pushes an EvPPSelectLevelScreen. The constructor preselects the entry matching the
 * difficulty already stored there.
 */
using System;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvGame.EvParty;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvPPGameDifficultyScreen : EvMenuScreen
    {
        #region Constructor

        public EvPPGameDifficultyScreen(EvScreenManager a_screen_manager)
            : base( ResourcePetanque.DifficultyLevel )
        {
            // Create our menu entries.
            EvMenuEntry beginner_entry = new EvMenuEntry(ResourcePetanque.DifficultyBeginner, ResourcePetanque.NetStateDifficultyBeginner);
            EvMenuEntry normal_entry = new EvMenuEntry(ResourcePetanque.DifficultyNormal, ResourcePetanque.NetStateDifficultyNormal);
            EvMenuEntry hard_entry = new EvMenuEntry(ResourcePetanque.DifficultyHard, ResourcePetanque.NetStateDifficultyHard);
            beginner_entry.m_on_selected_event += OnBegginerSelected;
            normal_entry.m_on_selected_event += OnNormalSelected;
            hard_entry.m_on_selected_event += OnHardSelected;
            // Order matters: the constructor uses the stored difficulty's integer value directly
            // as the selected index, so Beginner, Normal and Hard must sit at the positions their
            // enum values give.
            MenuEntries.Add(beginner_entry);
            MenuEntries.Add(normal_entry);
            MenuEntries.Add(hard_entry);

            //default game type
            m_selected_entry = ((int)a_screen_manager.PartyGlobal.m_difficulty_level);
        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the user selects difficulty beginner entry.
        /// </summary>
        void OnBegginerSelected(object a_sender, EventArgs an_event_arg)
        {
            // Written before the next screen is built, so the value is already in PartyGlobal when
            // EvPPSelectLevelScreen is constructed.
            ScreenManager.PartyGlobal.m_difficulty_level = EvPartyGlobal.EvPartyDifficultyLevel.Beginner;

            LaunchLevelSelectionScreen();
        }


        /// <summary>
        /// Event handler for when the user selects difficulty hard entry.
        /// </summary>
        void OnHardSelected(object a_sender, EventArgs an_event_arg)
        {
            ScreenManager.PartyGlobal.m_difficulty_level = EvPartyGlobal.EvPartyDifficultyLevel.Hard;

            LaunchLevelSelectionScreen();
        }

        /// <summary>
        /// Event handler for when the user selects difficulty normal entry.
        /// </summary>
        void OnNormalSelected(object a_sender, EventArgs an_event_arg)
        {
            ScreenManager.PartyGlobal.m_difficulty_level = EvPartyGlobal.EvPartyDifficultyLevel.Normal;

            LaunchLevelSelectionScreen();
        }

        /// <summary>
        /// Adds the level screen on top without exiting this one; all three handlers share it.
        /// </summary>
        void LaunchLevelSelectionScreen()
        {
            EvPPSelectLevelScreen level_selection_screen = new EvPPSelectLevelScreen(ScreenManager);
            ScreenManager.AddScreen(level_selection_screen);
        }
        #endregion

    }
}
