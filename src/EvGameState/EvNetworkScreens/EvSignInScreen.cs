/*
 * Keeps a popup up until sign-in gives usable profiles, then raises m_profile_signed_in and closes
 * itself. Each Update first asks ValidProfileSignedIn. If that fails while this screen is active
 * and the guide is hidden, the sign-in guide is shown once. The next time the guide is found
 * hidden, the screen treats that as a cancel and exits without raising the event. The session type
 * given to the constructor drives both the validity check and the flag passed to the guide, and
 * m_guide_has_been_shown is the only state carried between frames.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Evolution.EvGameState.EvNetworkScreens
{
    /// <summary>
    /// This screen starts a sign in request and keeps running until the user has
    /// selected a gamer profile to use, or cancelled the sign in. After signin,
    /// send out an event
    /// </summary>
    class EvSignInScreen : EvGameScreen
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor; PlayerMatch turns on the Live checks in
        /// ValidProfileSignedIn.
        /// </summary>
        NetworkSessionType m_session_type;

        /// <summary>
        /// Whether the sign-in guide has already been shown once this time.
        /// </summary>
        bool m_guide_has_been_shown;

        #endregion

        #region Event
        /// <summary>
        /// Event that signals when the sign is completed
        /// </summary>
        public event EventHandler<EventArgs> m_profile_signed_in;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public EvSignInScreen( NetworkSessionType a_session_type )
        {
            m_session_type = a_session_type;

            IsPopup = true;
        }


        #endregion

        #region Update

        /// <summary>
        /// Checks whether the signin request has completed.
        /// </summary>
        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen );

            // Checked before the guide logic, so profiles already signed in raise the event on the
            // first frame without ever showing the guide.
            if (ValidProfileSignedIn())
            {
                if (m_profile_signed_in != null)
                {
                    // Raised before ExitScreen, so a handler can add the next screen while this
                    // one is still open.
                    m_profile_signed_in(this, EventArgs.Empty);
                }

                // User has selected one or more profiles. Close the signin screens!
                ExitScreen();
            }
                
            else if (IsActive && !Guide.IsVisible)
            {
                // If the guide is not visible, we haven't yet shown it,
                // or the user cancelled it (often by pressing the B button),
                // show the signin guide.
                if (!m_guide_has_been_shown)
                {
                    // True only for PlayerMatch; it is passed as the second argument of the
                    // sign-in request, whose first argument asks for four panes.
                    bool allow_anonymous = m_session_type == NetworkSessionType.PlayerMatch;

                    // Start a signin request.
                    Guide.ShowSignIn(4, allow_anonymous);

                    // Don't show the guide more than once,
                    // even if it ends without completing the signin.
                    m_guide_has_been_shown = true;
                }
                else
                {
                    // They cancelled. Switch back to the previous screen.
                    ExitScreen();
                }
            }
        }

        /// <summary>
        /// True when at least one gamer is signed in. For PlayerMatch, each of the first four
        /// signed-in gamers must also be on Live and allowed online sessions, and one failing gamer
        /// makes the whole check fail.
        /// </summary>
        private bool ValidProfileSignedIn()
        {
            // Check how many signed in gamers we have.
            if (Gamer.SignedInGamers.Count == 0)
            {
                return false;
            }

            //if this is a live session, we need to check the networking
            //privileges. each signed in gamer controller by the player
            //has to be live enabled.
            if (m_session_type == NetworkSessionType.PlayerMatch)
            {
                for( int index = 0; index < Gamer.SignedInGamers.Count; ++index )
                {
                    //no more the 4 gamer
                    if( index >= 4 )
                        break;

                    SignedInGamer gamer = Gamer.SignedInGamers[index];

                    //this gamer is not signed in live
                    if( !gamer.IsSignedInToLive )
                    {
                        return false;
                    }

                    //this gamer is signed in live but doesn't have the permission
                    //to create or search a game
                    if( !gamer.Privileges.AllowOnlineSessions )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion
   }
}
