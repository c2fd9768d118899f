/*
 * Main menu with four entries: single player, player match, system link and exit, each wired to a
 * handler through its selection event. The two network entries share CreateOrFindSession, which
 * shows a sign-in screen first and adds the create-or-find-session screen only after a profile
 * signs in. Backing out opens a confirmation box whose accept ends the game. Initialize turns off
 * camera input and hides the glow effect while the menu is shown.
 */
using static global::Evolution.Evolution;
using System;

using Network = Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Input;
using Evolution.EvCameras;
using Evolution.EvGameState.EvNetworkScreens;

namespace Evolution.EvGameState.EvGameScreens
{
    class EvMainScreenMenu : EvMenuScreen
    {
        public EvMainScreenMenu() : base("prout prout prout prout ")
        {
            EvMenuItem.EvMenuEntry l_on_one_machine_entry = new EvMenuItem.EvMenuEntry(Resource.SinglePlayer, null);
            EvMenuItem.EvMenuEntry l_add_score_entry = new EvMenuItem.EvMenuEntry(Resource.PlayerMatch, null);
            EvMenuItem.EvMenuEntry l_system_link_entry = new EvMenuItem.EvMenuEntry(Resource.SystemLink, null);
            EvMenuItem.EvMenuEntry l_exit_entry = new EvMenuItem.EvMenuEntry(Resource.Exit, null);

            l_exit_entry.m_on_selected_event += new EventHandler<EventArgs>(OnCancel);
            l_add_score_entry.m_on_selected_event += new EventHandler<EventArgs>(OnLiveEntry);
            l_on_one_machine_entry.m_on_selected_event += new EventHandler<EventArgs>(OnSinglePlayer);
            l_system_link_entry.m_on_selected_event += new EventHandler<EventArgs>(OnSystemLink);

            // The order of these Add calls sets the order of the entries on screen.
            MenuEntries.Add(l_on_one_machine_entry);
            MenuEntries.Add(l_add_score_entry);
            MenuEntries.Add(l_system_link_entry);
            MenuEntries.Add(l_exit_entry);
        }

        /// <summary>
        /// The session type is captured by the closure below and passed to the session screen after
        /// sign-in.
        /// </summary>
        private void CreateOrFindSession(Network.NetworkSessionType a_session_type)
        {
            EvSignInScreen l_sign_in_screen = new EvSignInScreen(a_session_type);

            // Runs only when the sign-in screen raises m_profile_signed_in; if no profile signs
            // in, no session screen is added.
            l_sign_in_screen.m_profile_signed_in += delegate
            {
                ScreenManager.AddScreen(new EvCreateOrFindSessionScreen(a_session_type));
            };

            ScreenManager.AddScreen(l_sign_in_screen);
        }

        #region Overrides

        public override void Initialize()
        {
            base.Initialize();

            // Stops camera input from the keyboard or pad while the menu has focus.
            EvCameraManager.UpdateInput = false;

            if (GlowPostEffect != null)
                GlowPostEffect.Visible = false;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Only accepting the box exits; cancelling just closes it and leaves the menu in place.
        /// </summary>
        protected override void OnCancel()
        {
            EvMessageBoxScreen l_confirm_exit_message_box = new EvMessageBoxScreen(Resource.ConfirmExitSample);

            l_confirm_exit_message_box.m_accepted_event += OnConfirmExitAccepted;

            ScreenManager.AddScreen(l_confirm_exit_message_box);
        }


        void OnLiveEntry(object a_sender, EventArgs an_event_args)
        {
            CreateOrFindSession(Network.NetworkSessionType.PlayerMatch);
        }


        void OnConfirmExitAccepted(object a_sender, EventArgs an_event_args)
        {
            ScreenManager.Game.Exit();
        }


        void OnSinglePlayer(object a_sender, EventArgs an_event_arg)
        {
            // Single player skips sign-in and goes straight to the gameplay screen behind a
            // loading screen.
            EvLoadingScreen.Load(ScreenManager, true, new EvGamePlayScreen(null));
        }

        void OnSystemLink(object a_sender, EventArgs an_arg)
        {
            CreateOrFindSession(Network.NetworkSessionType.SystemLink);
        }
        #endregion
    }
}
