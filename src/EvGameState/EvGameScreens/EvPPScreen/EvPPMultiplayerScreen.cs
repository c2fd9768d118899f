/*
 * Menu for choosing a Live player match or system link. Each entry records the network type in
 * PartyGlobal, then pushes a sign-in screen for the matching session type. An
 * EvCreateOrFindSessionScreen is added only when that screen reports a valid sign-in, and a
 * cancelled sign-in adds nothing.
 */
using System;
using Microsoft.Xna.Framework.Net;
using Evolution.EvGame.EvParty;
using Evolution.EvHelpers;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvGameState.EvNetworkScreens;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvPPMultiplayerScreen : EvMenuScreen
    {
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public EvPPMultiplayerScreen()
            : base(ResourcePetanque.MultiPlayerParty)
        {
            // Create our menu entries.
            EvMenuEntry match_entry = new EvMenuEntry(Resource.PlayerMatch, null);
            EvMenuEntry link_entry = new EvMenuEntry(Resource.SystemLink, null);

            match_entry.m_on_selected_event += OnLiveEntry;
            link_entry.m_on_selected_event += OnSystemLink;
            MenuEntries.Add(match_entry);
            MenuEntries.Add(link_entry);
            MenuTitlePositionY = 0.35f;
            MenuPositionY = 0.5f;
        }
        #endregion

        #region Handle Input
        void CreateOrFindSession( NetworkSessionType a_session_type )
        {
            // see if the player is signed in or not
            EvSignInScreen signin_screen = new EvSignInScreen( a_session_type );
            // Attached before the screen is added and capturing a_session_type, so the session
            // screen gets the same type that the sign-in checked.
            signin_screen.m_profile_signed_in += delegate(object a, EventArgs b)
            {
                ScreenManager.AddScreen(new EvCreateOrFindSessionScreen(a_session_type));
            };

            ScreenManager.AddScreen(signin_screen);
        }

        /// <summary>
        /// Event handler for when the user selects live entry.
        /// </summary>
        void OnLiveEntry(object a_sender, EventArgs an_event_args)
        {
            // Stored before sign-in, so it stays set even if sign-in is cancelled.
            ScreenManager.PartyGlobal.m_network_type = EvPartyGlobal.EvPartyNetworkType.XBOX_live;
            CreateOrFindSession(NetworkSessionType.PlayerMatch);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void OnConfirmExitAccepted(object a_sender, EventArgs an_event_args)
        {
            ScreenManager.Game.Exit();
        }

        /// <summary>
        /// Event handler for when the user selects system link entry.
        /// </summary>
        void OnSystemLink(object a_sender, EventArgs an_arg)
        {
            // System link also goes through a sign-in screen, which for this type only requires
            // one signed-in gamer.
            ScreenManager.PartyGlobal.m_network_type = EvPartyGlobal.EvPartyNetworkType.XBOX_link;
            CreateOrFindSession(NetworkSessionType.SystemLink);
        }
        #endregion

    }
}
