/*
 * Offers three game-length choices and records the pick in the screen manager's shared
 * PartyGlobal. Whatever length is chosen, a single-player party then continues to level selection
 * and any other player type to difficulty selection.
 */
using System;
using Microsoft.Xna.Framework;
using Evolution;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvHelpers;
using Evolution.EvGame.EvParty;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen 
{
    internal class EvPPGameLength : EvMenuScreen
    {
        public EvPPGameLength( EvScreenManager a_screen_manager ) 
            : base( ResourcePetanque.GameLength ) 
        {
            EvMenuEntry single7menu_entry = new EvMenuEntry( ResourcePetanque.Single7, ResourcePetanque.Single7State );
            EvMenuEntry single13menu_entry = new EvMenuEntry( ResourcePetanque.Single13, ResourcePetanque.Single13State );
            EvMenuEntry bestOf13menu_entry = new EvMenuEntry( ResourcePetanque.BestOf13, ResourcePetanque.BestOf13State );

            single7menu_entry.m_on_selected_event += OnSingle7;
            single13menu_entry.m_on_selected_event += OnSingle13;
            bestOf13menu_entry.m_on_selected_event += OnBestOf313;

            MenuEntries.Add( single7menu_entry );
            MenuEntries.Add( single13menu_entry );
            MenuEntries.Add( bestOf13menu_entry );

            // The stored length's integer value becomes the initial index. The menu reopens on the
            // last choice only while the enum values follow the order the entries were added:
            // Single7, Single13, BestOf313.
            m_selected_entry = (int)a_screen_manager.PartyGlobal.m_game_length;
            
            MenuTitlePositionY = 0.35f;
            MenuPositionY = 0.50f;
        }

        private void LaunchLevelSelectionScreen()
        {
            EvPPSelectLevelScreen difficultyscreen = new EvPPSelectLevelScreen( ScreenManager );
            ScreenManager.AddScreen( difficultyscreen );
        }
        private void LaunchSelectDifficultyScreen()
        {
            EvPPGameDifficultyScreen difficultyscreen = new EvPPGameDifficultyScreen( ScreenManager );
            ScreenManager.AddScreen( difficultyscreen );
        }

        /// <summary>
        /// The three handlers differ only in the length they store before adding the next screen;
        /// none of them exits this menu.
        /// </summary>
        private void OnSingle7( object a_sender, EventArgs an_event_arg )
        {
            ScreenManager.PartyGlobal.m_game_length = EvPartyGlobal.EvPartyGameLength.Single7;
            // The Single player type leads to level selection; every other type goes to the
            // difficulty screen.
            if( ScreenManager.PartyGlobal.m_player_type == EvPartyGlobal.EvPartyPlayerType.Single )
                LaunchLevelSelectionScreen();
            else
                LaunchSelectDifficultyScreen();
        }

        private void OnSingle13( object a_sender, EventArgs an_event_arg )
        {
            ScreenManager.PartyGlobal.m_game_length = EvPartyGlobal.EvPartyGameLength.Single13;
            if ( ScreenManager.PartyGlobal.m_player_type == EvPartyGlobal.EvPartyPlayerType.Single )
                LaunchLevelSelectionScreen();
            else
                LaunchSelectDifficultyScreen();
        }

        private void OnBestOf313( object a_sender, EventArgs an_event_arg )
        { 
            ScreenManager.PartyGlobal.m_game_length = EvPartyGlobal.EvPartyGameLength.BestOf313;
            if ( ScreenManager.PartyGlobal.m_player_type == EvPartyGlobal.EvPartyPlayerType.Single )
                LaunchLevelSelectionScreen();
            else
                LaunchSelectDifficultyScreen();
        }
    }
}
