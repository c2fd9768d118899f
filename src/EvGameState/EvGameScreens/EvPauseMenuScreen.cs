using System;
using Microsoft.Xna.Framework;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Evolution.EvNetwork;
using Microsoft.Xna.Framework.Storage;

namespace Evolution.EvGameState.EvGameScreens
{
    /// <summary>
    /// In local play the pause menu offers Quit. In a network session it offers Leave or End, and
    /// only the host also gets Return to lobby.
    /// </summary>
    internal class EvPauseMenuScreen : EvMenuScreen
    {
        NetworkSession m_network_session;

        public EvPauseMenuScreen( NetworkSession a_network_session ) : base( Resource.Paused )
        {
            m_network_session = a_network_session;

            //OnU sait pas c'est quoi se drapeau
            IsPopup = false;

            // Create our menu entries.
            EvMenuEntry resume_menu_entry = new EvMenuEntry( Resource.ResumeGame, null );
            resume_menu_entry.m_on_selected_event += OnCancel;

            MenuEntries.Add( resume_menu_entry );

            // menu selection différente en fonction de si l'on est en réseau ou non 
            if( m_network_session == null )
            {
                EvMenuEntry quit_game_menu_entry = new EvMenuEntry( Resource.QuitGame, null );
                quit_game_menu_entry.m_on_selected_event += OnQuitGameEntrySelected;
                MenuEntries.Add( quit_game_menu_entry );
            }
            else
            {
            
                if( m_network_session.IsHost == true )
                {   
                    EvMenuEntry return_to_lobby_entry = new EvMenuEntry( Resource.ReturnToLobby, null );
                    return_to_lobby_entry.m_on_selected_event += OnReturnToLobbyEntrySelected;

                    MenuEntries.Add( return_to_lobby_entry );
                }

                // Abandonner la session réseau comprend l'abandon de la partie en cours 
                EvMenuEntry leave_session = new EvMenuEntry( m_network_session.IsHost == true ? Resource.EndSession : Resource.LeaveSession, null );
                leave_session.m_on_selected_event += OnLeaveSessionEntrySelected;

                MenuEntries.Add( leave_session );
            }
        }

        protected virtual void ConfirmQuitAccepted( object a_sender, EventArgs an_arg )
        {
            // Quitting a local game loads the menu background and the main menu through the
            // loading screen. The true argument is passed through to EvLoadingScreen.Load.
            EvLoadingScreen.Load( ScreenManager, true, new EvMusicalBackgroundScreen( "MenuBG" ), new EvMainScreenMenu() );
        }


        /// <summary>
        /// Draws the pause menu screen. This darkens down the gameplay screen
        /// that is underneath us, and then chains to the base MenuScreen.Draw.
        /// </summary>
        public override void Draw( GameTime a_game_time )
        {
            // Darkens the gameplay underneath to at most two-thirds opacity, following the
            // transition alpha.
            ScreenManager.FadeToBlack( TransitionAlpha * 2 / 3 );

            base.Draw( a_game_time );
        }

        //--------------------------------------------------
        //Celle là quand c'est l'hote qui revient au lobby
        private void OnReturnToLobbyEntrySelected( object a_sender, EventArgs an_arg )
        {
            // EndGame is called only when the session state is Playing. In any other state,
            // choosing this entry does nothing.
            if( m_network_session.SessionState == NetworkSessionState.Playing )
            {
                m_network_session.EndGame();
            }
        }

        private void OnQuitGameEntrySelected( object a_sender, EventArgs an_arg )
        {
            // Uniquement pour les jeux qui ne sont pas en réseaux 
            // On affiche une demande de confirmation 
            EvMessageBoxScreen confimr_dialog = new EvMessageBoxScreen( Resource.ConfirmQuitGame );

            confimr_dialog.m_accepted_event += ConfirmQuitAccepted;

            ScreenManager.AddScreen( confimr_dialog );
        }

        //------------
        //Sinon quand c'est ceux qui quittent
        private void OnLeaveSessionEntrySelected( object a_sender, EventArgs an_arg )
        {
            EvNetworkSession.LeaveSession( ScreenManager );
        }
    }
}
