/*
 * Builds the top-level party menu and routes each choice to the next screen or action. In trial
 * mode it adds a quick-play entry at the top and, when the default pad has a valid Live account, a
 * buy entry at the bottom; Update drops both once trial mode ends. Quick play fills PartyGlobal
 * with a fixed match setup and loads gameplay at once. The back entry runs the overridden
 * OnCancel, which asks for confirmation before exiting the game. The buy entry, and multiplayer
 * during a trial, open a buy screen chosen by the current culture.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Evolution;
using Evolution.EvGame.EvParty;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvHelpers;
using System.Globalization;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Evolution.EvGame;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Evolution.EvNetwork;


namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    internal class EvPPMainMenuScreen : EvMenuScreen
    {
        /// <summary>
        /// These are kept as fields so Update can remove the trial-only entries later; both stay
        /// null when construction happens outside trial mode.
        /// </summary>
        EvMenuEntry m_buy_entry;
        EvMenuEntry m_quick_play;

        #region Initialization
        /// <summary>
        /// Constructs Party main menu.
        /// </summary>
        public EvPPMainMenuScreen( EvScreenManager a_screen_manager )
            : base( "" )
        {
            EvMenuEntry single_player_menu_entry = new EvMenuEntry( ResourcePetanque.SinglePlayer, ResourcePetanque.SinglePlayerState );
            EvMenuEntry multi_player_menu_entry = new EvMenuEntry( ResourcePetanque.MultiPlayer, ResourcePetanque.MultiPlayerState );
            EvMenuEntry options_menu_entry = new EvMenuEntry( ResourcePetanque.OptionsHelp, ResourcePetanque.OptionsHelpState );
            EvMenuEntry help_menu_entry = new EvMenuEntry( ResourcePetanque.Help, ResourcePetanque.HelpState );

            if( Guide.IsTrialMode ) //Fonctionnalité uniquement pour des version démos
            {
                m_buy_entry = new EvMenuEntry( ResourcePetanque.BuyTheGame, ResourcePetanque.BuyTheGame );
                m_buy_entry.m_on_selected_event += new EventHandler<EventArgs>( OnBuyGame );

                m_quick_play = new EvMenuEntry( Resource.OnQuickPlay, Resource.OnQuickPlayState );
                m_quick_play.m_on_selected_event += new EventHandler<EventArgs>( OnQuickPlay );
            }
            
            EvMenuEntry back_menu_entry = new EvMenuEntry( ResourcePetanque.BackToLiveArcade, ResourcePetanque.BackToLiveArcadeState );
            back_menu_entry.m_on_selected_event += OnCancel;
            multi_player_menu_entry.m_on_selected_event += new EventHandler<EventArgs>( OnMultiPlayer );
            single_player_menu_entry.m_on_selected_event += new EventHandler<EventArgs>( OnSinglePlayer );
            options_menu_entry.m_on_selected_event += new EventHandler<EventArgs>( OnOptions );
            help_menu_entry.m_on_selected_event += new EventHandler<EventArgs>( OnHelp );

            // Entry order sets the indices: quick play, when present, takes index 0 and shifts
            // every other entry down by one.
            if( Guide.IsTrialMode ) //Fonctionnalité uniquement pour des version démos
            {
                MenuEntries.Add( m_quick_play );
            }
            MenuEntries.Add( single_player_menu_entry );
            MenuEntries.Add( multi_player_menu_entry );
            MenuEntries.Add( options_menu_entry );
            MenuEntries.Add( help_menu_entry );
            MenuEntries.Add( back_menu_entry );

            // The buy entry also needs a valid Live account on the default pad, so a trial without
            // one shows quick play but no buy entry.
            if( Guide.IsTrialMode && Evolution.IsDefaultPadValidLiveAccount() )//Fonctionnalité uniquement pour des version démos
            {
                MenuEntries.Add( m_buy_entry );
            }

            // The integer value of the last player type becomes the initial highlight.
            m_selected_entry = (int)a_screen_manager.PartyGlobal.m_player_type;

            MenuTitlePositionY = 0.15f;
            MenuPositionY = 0.35f;
        }
        #endregion

        #region Initialize & Content
        public override void Initialize()
        {
            base.Initialize();

            // Glow is switched off here as well, before the first Update does the same.
            if( Evolution.GlowPostEffect != null )
            {
                Evolution.GlowPostEffect.Visible = false;
            }
        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        protected override void OnCancel()
        {
            // Replaces the base behaviour of exiting the screen. The back entry and the cancel
            // input both open this dialog, and only its accepted event ends the game.
            EvMessageBoxScreen a_message = new EvMessageBoxScreen( Resource.ConfirmExitSample );

            a_message.m_accepted_event += new EventHandler<EventArgs>( OnConfirmExitAccepted );

            ScreenManager.AddScreen( a_message );
        }

        private void OnConfirmExitAccepted( object sender, EventArgs e )
        {
            ScreenManager.Game.Exit();
        }

        private void OnBuyGame( object sender, EventArgs e )
        {
            // Does nothing once trial mode has ended, in case the entry is chosen before Update
            // removes it. The culture's LCID is compared against six listed values: those pick the
            // demoscreen_FR asset, and any other culture gets demoscreen_EN.
            if( Guide.IsTrialMode )
            {
                // Dipslay the right buy screen in french or for the rest of the word
                if( CultureInfo.CurrentCulture.LCID == 1036 || CultureInfo.CurrentCulture.LCID == 5132 || CultureInfo.CurrentCulture.LCID == 6156 || CultureInfo.CurrentCulture.LCID == 4108 || CultureInfo.CurrentCulture.LCID == 2060 || CultureInfo.CurrentCulture.LCID == 3084 )
                {
                    ScreenManager.AddScreen( new EvPPBuyGameScreen( "demoscreen_FR" ) );
                }
                else
                {
                    ScreenManager.AddScreen( new EvPPBuyGameScreen( "demoscreen_EN" ) );
                }
            }
        }

        private void OnQuickPlay( object sender, EventArgs e )
        {
            // On Start directly game with pirate against human player
            ScreenManager.PartyGlobal.m_choosen_level = 2;
            // A fixed match is written straight into the shared PartyGlobal: the Single7 length,
            // Lottery mode and the Single game type.
            ScreenManager.PartyGlobal.m_game_length = EvPartyGlobal.EvPartyGameLength.Single7;
            ScreenManager.PartyGlobal.m_game_mode = EvPartyGlobal.EvPartyGameMode.Lottery;
            ScreenManager.PartyGlobal.m_game_type = EvPartyGlobal.EvPartyGameType.Single;

            // Two name slots and fresh records in character slots 0 and 1 replace any earlier
            // choices held in them.
            ScreenManager.PartyGlobal.m_networked_player_name = new string[2];
            for( int i = 0; i < 2; i++ )
            {
                ScreenManager.PartyGlobal.selected_character_array[i] = new EvPartyGlobal.EvPartySelectedCharacterAndBall();
            }

            // Slot 0 is given only a ball, so its character is whatever a new record holds. Slot 1
            // is a non-human opponent with a fixed character and ball.
            ScreenManager.PartyGlobal.selected_character_array[0].m_ball_name = "boules\\typic03";
            
            ScreenManager.PartyGlobal.selected_character_array[1].m_character_name = EvSkinnedModelHelper.EvSkinnedModelName.SIMBA;
            ScreenManager.PartyGlobal.selected_character_array[1].m_ball_name = "boules\\pirate";
            ScreenManager.PartyGlobal.selected_character_array[1].m_is_human = false;

            // Display the right tutorial screen in french or for the rest of the word
            if( CultureInfo.CurrentCulture.LCID == 1036 || CultureInfo.CurrentCulture.LCID == 5132 || CultureInfo.CurrentCulture.LCID == 6156 || CultureInfo.CurrentCulture.LCID == 4108 || CultureInfo.CurrentCulture.LCID == 2060 || CultureInfo.CurrentCulture.LCID == 3084 )
            {
                // Loads the gameplay screen together with an intermediate loading screen whose
                // asset name depends on the same culture check.
                EvLoadingScreen.Load( ScreenManager, true, new EvPPGamePlayScreen( null ), new EvPPIntermediateLoadingScreen( "TutPadConfig_FR" ) );
            }
            else
            {
                EvLoadingScreen.Load( ScreenManager, true, new EvPPGamePlayScreen( null ), new EvPPIntermediateLoadingScreen( "TutPadConfig" ) );
            }
        }
       
        private void OnMultiPlayer( object sender, EventArgs e )
        {
            // Outside trial mode multiplayer opens normally; during a trial it leads to the buy
            // screen instead.
            if( Guide.IsTrialMode == false )
            {
                ScreenManager.AddScreen( new EvPPMultiplayerScreen() );
            }
            else
            {
                // Dipslay the right buy screen in french or for the rest of the word
                if( CultureInfo.CurrentCulture.LCID == 1036 || CultureInfo.CurrentCulture.LCID == 5132 || CultureInfo.CurrentCulture.LCID == 6156 || CultureInfo.CurrentCulture.LCID == 4108 || CultureInfo.CurrentCulture.LCID == 2060 || CultureInfo.CurrentCulture.LCID == 3084 )
                {
                    ScreenManager.AddScreen( new EvPPBuyGameScreen("demoscreen_FR") );
                }
                else
                {
                    ScreenManager.AddScreen( new EvPPBuyGameScreen("demoscreen_EN") );
                }
            }
        }

        private void OnSinglePlayer( object sender, EventArgs e )
        {
            // The player type is set before game-type selection opens; the game-length menu later
            // branches on this value.
            ScreenManager.PartyGlobal.m_player_type = EvPartyGlobal.EvPartyPlayerType.Single;

            EvGameTypeSelection a_selection_screen = new EvGameTypeSelection( ScreenManager );

            ScreenManager.AddScreen( a_selection_screen );
        }
        
        private void OnOptions( object sender, EventArgs e )
        {
            EvPPOptionsScreen a_options_screen = new EvPPOptionsScreen( ScreenManager );

            ScreenManager.AddScreen( a_options_screen );
        }

        private void OnHelp( object sender, EventArgs e )
        {
            EvPPHelpMenuScreen help_screen = new EvPPHelpMenuScreen( ResourcePetanque.Help );

            ScreenManager.AddScreen( help_screen );
        }
        #endregion

        #region Update & Draw

        /// <summary>
        /// Pruning happens before the base update. When trial mode ends, the trial entries are
        /// removed and the selection is reset to 0 because the indices shift. Each block runs only
        /// once, since its field is null afterwards.
        /// </summary>
        public override void Update( GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen )
        {
            if ( !Guide.IsTrialMode && m_buy_entry != null )
            {
                MenuEntries.Remove( m_buy_entry );
                m_buy_entry = null;
                m_selected_entry = 0;
            }

            if ( !Guide.IsTrialMode && m_quick_play != null )
            {
                MenuEntries.Remove( m_quick_play );
                m_quick_play = null;
                m_selected_entry = 0;
            }

            base.Update( a_game_time, an_other_screen_has_focus, a_covered_by_another_screen );
        }

        #endregion
    }
}
