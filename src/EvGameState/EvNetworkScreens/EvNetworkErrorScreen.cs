/*
 * Message box that shows a network error text chosen from an exception. It passes false to the
 * base so no room is reserved for the prompt lines. GetErrorMessage runs before the base
 * constructor: it writes the exception to Trace, maps privilege exceptions and three session-join
 * errors to specific resource strings, and falls back to a general network error.
 */
using System;
using System.Diagnostics;
using Evolution.EvGameState.EvGameScreens;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Evolution.EvGameState.EvNetworkScreens
{
    class EvNetworkErrorScreen : EvMessageBoxScreen
    {
        #region Initialization


        /// <summary>
        /// Constructs an error screen based on the specified network exception.
        /// </summary>
        public EvNetworkErrorScreen(Exception an_exception)
            : base(GetErrorMessage(an_exception), false)
        {
        }


        /// <summary>
        /// Works out what type of error message to display for the specified exception.
        /// </summary>
        static string GetErrorMessage(Exception an_exception)
        {
            // Reads an_exception.Message, so the exception passed in must not be null.
            Trace.WriteLine(string.Format("Network operation threw {0}: {1}",
                                          an_exception, an_exception.Message));

            // Privilege errors are matched before join errors are looked at.
            if (an_exception is GamerPrivilegeException)
                return Resource.ErrorGamerPrivilege;

            NetworkSessionJoinException l_session_join_exception = an_exception as NetworkSessionJoinException;

            if (l_session_join_exception != null)
            {
                // Join errors other than the three listed leave the switch and get the general
                // network message.
                switch (l_session_join_exception.JoinError)
                {
                    case NetworkSessionJoinError.SessionFull:
                        return Resource.ErrorSessionFull;


                    case NetworkSessionJoinError.SessionNotFound :
                        return Resource.ErrorSessionNotFound;
                        

                    case NetworkSessionJoinError.SessionNotJoinable :
                        return Resource.ErrorSessionNotJoinable;
                       
                }
            }

            return Resource.ErrorNetwork;
        }


        #endregion
    }


}
