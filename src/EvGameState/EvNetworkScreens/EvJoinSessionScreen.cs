/*
 * Menu that lists network sessions found by an earlier search and lets the player join one of
 * them. Each session becomes a menu entry until the menu holds MAX_SEARCH_RESULT entries, and a
 * Back entry follows. Back disposes the session collection and closes the screen. Selecting a
 * session starts an asynchronous join and shows a busy screen. When that operation completes, the
 * join is ended, the session is passed to EvNetworkSession.CreateOld and a lobby screen is pushed.
 * Network or gamer-privilege exceptions at either step push an error screen instead.
 */
using System;

using Microsoft.Xna.Framework.Net;

using Evolution.EvHelpers;
using Evolution.EvNetwork;

using Evolution.EvGameState.EvGameScreens;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;

namespace Evolution.EvGameState.EvNetworkScreens
{
    class EvJoinSessionScreen : EvMenuScreen
    {
        #region Constant

        /// <summary>
        /// Cap on the entries filled from the search; it is checked after each add, so a menu that
        /// starts empty gets at most 8 session entries.
        /// </summary>
        private const int MAX_SEARCH_RESULT = 8;

        #endregion

        #region Members

        /// <summary>
        /// The screen keeps the collection from construction and disposes it only when Back is
        /// chosen.
        /// </summary>
        AvailableNetworkSessionCollection m_available_sessions_collection;

        #endregion

        public EvJoinSessionScreen(AvailableNetworkSessionCollection an_available_session_collection)
            : base(Resource.JoinSession)
        {
            m_available_sessions_collection = an_available_session_collection;

            // Displays the sessions
            foreach (AvailableNetworkSession available_session in m_available_sessions_collection)
            {
                // Each entry carries its session, so the shared handler can read it back from the
                // sender.
                EvMenuEntry session_entry = new EvAvailableSessionMenuEntry(available_session);
                session_entry.m_on_selected_event += AvailableSessionEntrySelected;
                MenuEntries.Add(session_entry);

                if (MenuEntries.Count >= MAX_SEARCH_RESULT)
                {
                    break;
                }
            }

            // "Back" entry
            EvMenuEntry back_entry = new EvMenuEntry(Resource.Back, null);
            // The Back entry is added after the loop, so the cap never leaves it out.
            back_entry.m_on_selected_event += BackEntrySelected;
            MenuEntries.Add(back_entry);
        }

        private void AvailableSessionEntrySelected(object a_sender, EventArgs an_arg)
        {
            // The sender is the entry that raised the event; only session entries subscribe this
            // handler, so the cast holds.
            EvAvailableSessionMenuEntry session_entry = (EvAvailableSessionMenuEntry)a_sender;
            AvailableNetworkSession available_session = session_entry.AvailableSession;

            try
            {
                // BeginJoin returns at once; the busy screen keeps the async result and raises the
                // completion event that finishes the join.
                IAsyncResult async_result = NetworkSession.BeginJoin(available_session, null, null);

                // Displays busy screen while waiting for completion
                EvNetworkBusyScreen busy_screen = new EvNetworkBusyScreen(async_result);
                busy_screen.m_operation_completed_event += OnJoinSessionOperationCompleted;

                // Goes to busy screen
                ScreenManager.AddScreen(busy_screen);
            }
            catch (NetworkException e) // Network error
            {
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
            catch (Microsoft.Xna.Framework.GamerServices.GamerPrivilegeException e) // Gamer permissions problem
            {
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
        }

        private void BackEntrySelected(object a_sender, EventArgs an_arg)
        {
            // The collection is disposed before the screen exits.
            m_available_sessions_collection.Dispose();
            ExitScreen();
        }

        #region Callbacks

        private void OnJoinSessionOperationCompleted(object a_sender, EvOperationCompletedEventArgs an_arg)
        {
            try
            {
                // EndJoin raises any error from the join, and the catch blocks below turn it into
                // an error screen.
                NetworkSession temp_network_session = NetworkSession.EndJoin(an_arg.AsyncResult);

                // The joined session is registered with the screen manager before the lobby screen
                // that uses it is pushed.
                EvNetworkSession.CreateOld(ScreenManager, temp_network_session);

                ScreenManager.AddScreen(new EvLobbyScreen(temp_network_session));
            }
            catch (NetworkException e) // Network error
            {
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
            catch (Microsoft.Xna.Framework.GamerServices.GamerPrivilegeException e) // Gamer permissions problem
            {
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
        }
        #endregion
    }
}
