/*
 * Wraps an optional EvNetworkSession as an XNA GameComponent and forwards messaging, player-slot
 * and connection-callback calls to it. The first constructor chooses the session type from the
 * party's network type. It then starts an asynchronous NetworkSession.BeginCreate and shows a busy
 * screen. Only when that screen reports completion does OnCreateSessionOperationCompleted finish
 * the inner session and register this object with Evolution and the game's components. The second
 * constructor wraps an existing session and registers at once. Every member checks the inner
 * session for null: without one, commands do nothing, IsHost is false, the state reads Ended, and
 * queries such as ConnectionCount throw NullReferenceException.
 */
using System;
using Evolution.EvGraphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Evolution.EvGame;
using Evolution.EvGraphics.EvParticles;
using System.IO;

//network stuff
using Microsoft.Xna.Framework.Net;

using Evolution.EvGameState;
using Evolution.EvGameState.EvNetworkScreens;
using Microsoft.Xna.Framework.GamerServices;

namespace Evolution
{
    namespace EvNetwork
    {
        class EvBaseNetworkSession : GameComponent
        {
            /// <summary>
            /// Null when the party is on neither a system-link nor a LIVE network, and again after
            /// ShutDown. Every wrapper below tests it before forwarding.
            /// </summary>
            EvNetworkSession m_xbox_net_session = null;

            /// <summary>
            /// A session is created only for XBOX_link, which uses SystemLink, or XBOX_live, which
            /// uses PlayerMatch. For any other network type the component keeps no session and is
            /// not added to the game's components.
            /// </summary>
            public EvBaseNetworkSession(EvScreenManager a_screen_manager, bool a_is_host,
                int a_max_player_count, string an_ip_to_connect)
                : base(a_screen_manager.Game)
            {
                if (a_screen_manager.PartyGlobal.m_network_type == global::Evolution.EvGame.EvParty.EvPartyGlobal.EvPartyNetworkType.XBOX_link)
                {
                    // The inner object is built before the asynchronous create finishes, so the
                    // completion handler has something to call Create on.
                    m_xbox_net_session = new EvNetworkSession(Evolution.ScreenManager, a_is_host);
                    CreateXBoxSession(a_screen_manager, NetworkSessionType.SystemLink);
                    return;
                }
                else if (a_screen_manager.PartyGlobal.m_network_type == global::Evolution.EvGame.EvParty.EvPartyGlobal.EvPartyNetworkType.XBOX_live)
                {
                    m_xbox_net_session = new EvNetworkSession(Evolution.ScreenManager, a_is_host);
                    CreateXBoxSession(a_screen_manager, NetworkSessionType.PlayerMatch);
                }
            }


            /// <summary>
            /// Property slots 0 to 4 carry the party's game type, mode, length, difficulty and
            /// chosen level, and are published with the session. BeginCreate is asked for one local
            /// gamer, a maximum of the game type's integer value times two gamers, and no private
            /// slots. For example, a game type whose value is 2 allows 4 gamers.
            /// </summary>
            void CreateXBoxSession(EvScreenManager a_screen_manager, NetworkSessionType a_session_type)
            {
                try
                {
                    // Create the session.
                    NetworkSessionProperties networkSessionProperties = new NetworkSessionProperties();
                    networkSessionProperties[0] = (int)a_screen_manager.PartyGlobal.m_game_type;
                    networkSessionProperties[1] = (int)a_screen_manager.PartyGlobal.m_game_mode;
                    networkSessionProperties[2] = (int)a_screen_manager.PartyGlobal.m_game_length;
                    networkSessionProperties[3] = (int)a_screen_manager.PartyGlobal.m_difficulty_level;
                    networkSessionProperties[4] = a_screen_manager.PartyGlobal.m_choosen_level;
                    IAsyncResult result = NetworkSession.BeginCreate(
                        a_session_type, 1, (int)a_screen_manager.PartyGlobal.m_game_type*2, 
                        0, networkSessionProperties,
                        null, null);

                    // let's use a busyscreen while the session is being created
                    EvNetworkBusyScreen createSessionScreen = new EvNetworkBusyScreen(result);
                    // No XNA callback is passed to BeginCreate. Completion arrives through the
                    // busy screen's event, and that event is what runs
                    // OnCreateSessionOperationCompleted.
                    createSessionScreen.m_operation_completed_event += OnCreateSessionOperationCompleted;
                    a_screen_manager.AddScreen(createSessionScreen);
                }
                catch (NetworkException e)
                {
                    // if something goes wrong, let's show an error screen
                    a_screen_manager.AddScreen(new EvNetworkErrorScreen(e));
                }
                catch (GamerPrivilegeException e)
                {
                    a_screen_manager.AddScreen(new EvNetworkErrorScreen(e));
                }
            }

            /// <summary>
            /// Used when an EvNetworkSession already exists. Registration with Evolution and the
            /// game's components happens immediately here, instead of after an asynchronous create.
            /// </summary>
            public EvBaseNetworkSession(EvScreenManager a_screen_manager, EvNetworkSession a_xbox_net_session)
                : base(a_screen_manager.Game)
            {
                m_xbox_net_session = a_xbox_net_session;
                Evolution.AddWindowsNetSession(this);
                base.Game.Components.Add(this);
            }


            /// <summary>
            /// True while a session is held. It turns false after ShutDown.
            /// </summary>
            public bool XBOXSessionValid { get { return m_xbox_net_session != null; } }

            /// <summary>
            /// Binds a slot index to the Id of the connection returned by GetConnection. Does
            /// nothing without a session.
            /// </summary>
            internal void AssignedPlayerIndex(int a_slot_index, EvNetConnection a_net_connection)
            {
                if (m_xbox_net_session != null)
                {
                    byte connection;
                    m_xbox_net_session.AssignedPlayerIndex(a_slot_index, a_net_connection.GetConnection(out connection).Id);
                }
            }

            /// <summary>
            /// Unlike the command wrappers, this throws when there is no session instead of
            /// returning a default.
            /// </summary>
            internal int GetPlayerIndex(EvNetMessage a_msg)
            {
                if (m_xbox_net_session != null)
                    return m_xbox_net_session.GetPlayerIndex(a_msg);
                throw new System.NullReferenceException("no network session");
            }

            /// <summary>
            /// Calls RemoveAllOnClientConnected before subscribing, so the new callback replaces
            /// earlier ones instead of adding to them. Calling it twice with different callbacks
            /// leaves only the second.
            /// </summary>
            public void SetOnClientConnected(EvNetworkSession.EvNetworkEventGamerJoin a_callback)
            {
                if (m_xbox_net_session != null)
                {
                    m_xbox_net_session.RemoveAllOnClientConnected();
                    m_xbox_net_session.OnClientConnected += a_callback;
                }
            }
            /// <summary>
            /// Unsubscribes only this delegate; other handlers stay attached.
            /// </summary>
            public void RemoveOnClientConnected(EvNetworkSession.EvNetworkEventGamerJoin a_callback)
            {
                if (m_xbox_net_session != null)
                {
                    m_xbox_net_session.OnClientConnected -= a_callback;
                }
            }


            //called when the xbox session has been created
            void OnCreateSessionOperationCompleted(object sender, EvOperationCompletedEventArgs args)
            {
                // EndCreate either yields the session or throws the failure that occurred during
                // creation. On success the inner session is created first, and only then is this
                // component added to the game. As a result, Update starts reaching the inner
                // session only after Create has run. Errors go to Evolution.ScreenManager because
                // no screen manager is passed to this handler.
                try
                {
                    // we can convert the async result back to a session
                    NetworkSession networkSession =
                        NetworkSession.EndCreate(args.AsyncResult);

                    // once we have a NetworkSession, we can pass it to
                    // our custom EvNetworkSession instance
                    m_xbox_net_session.Create(Evolution.ScreenManager, networkSession);
                    Evolution.AddWindowsNetSession(this);
                    Game.Components.Add(this);
                }
                catch (NetworkException e)
                {
                    Evolution.ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
                }
                catch (GamerPrivilegeException e)
                {
                    Evolution.ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
                }
            }



            /// <summary>
            /// Same replace-then-subscribe pattern as SetOnClientConnected, applied to client
            /// disconnections.
            /// </summary>
            public void SetOnClientDisconnected(EvNetworkSession.EvNetworkSessionEnded a_callback)
            {
                if (m_xbox_net_session != null)
                {
                    m_xbox_net_session.RemoveAllOnClientDisconnected();
                    m_xbox_net_session.OnClientDisconnected += a_callback;
                }
            }
            public void RemoveOnClientDisconnected(EvNetworkSession.EvNetworkSessionEnded a_callback)
            {
                if (m_xbox_net_session != null)
                {
                    m_xbox_net_session.OnClientDisconnected -= a_callback;
                }
            }


            /// <summary>
            /// Same replace-then-subscribe pattern, applied to the server-connected event.
            /// </summary>
            public void SetOnServerConnected(EvNetworkSession.EvNetworkEventGamerJoin a_callback)
            {
                if (m_xbox_net_session != null)
                {
                    m_xbox_net_session.RemoveAllOnServerConnected();
                    m_xbox_net_session.OnServerConnected += a_callback;
                }
            }
            public void RemoveOnServerConnected(EvNetworkSession.EvNetworkEventGamerJoin a_callback)
            {
                if (m_xbox_net_session != null)
                {
                    m_xbox_net_session.OnServerConnected -= a_callback;
                }
            }

            /// <summary>
            /// Same replace-then-subscribe pattern, applied to the server-disconnected event.
            /// </summary>
            public void SetOnServerDisconnected(EvNetworkSession.EvNetworkEventGamerLeft a_callback)
            {
                if (m_xbox_net_session != null)
                {
                    m_xbox_net_session.RemoveAllOnServerDisconnected();
                    m_xbox_net_session.OnServerDisconnected += a_callback;
                }
            }
            public void RemoveOnServerDisconnected(EvNetworkSession.EvNetworkEventGamerLeft a_callback)
            {
                if (m_xbox_net_session != null)
                {
                    m_xbox_net_session.OnServerDisconnected -= a_callback;
                }
            }
            
            /// <summary>
            /// Throws instead of returning zero when there is no session.
            /// </summary>
            public int ConnectionCount
            {
                get
                {
                    if (m_xbox_net_session != null)
                        return m_xbox_net_session.ConnectionCount;
                    throw new System.NullReferenceException("no network session");
                }
            }

            /// <summary>
            /// Handler type for incoming EvNetMessage values. The client and server handlers are
            /// stored on the inner session, not on this object.
            /// </summary>
            public delegate void HandleNetMsg(EvNetMessage msg);

            /// <summary>
            /// Setting a handler is ignored without a session, while reading one throws.
            /// </summary>
            public HandleNetMsg HandleClientMsg
            {
                get
                {
                    if (m_xbox_net_session != null)
                        return m_xbox_net_session.HandleClientMsg;
                    throw new System.NullReferenceException("no network session");
                }
                set { if(m_xbox_net_session != null) m_xbox_net_session.HandleClientMsg = value; }
            }

            public HandleNetMsg HandleServerMsg
            {
                get
                {
                    if (m_xbox_net_session != null)
                        return m_xbox_net_session.HandleServerMsg;
                    throw new System.NullReferenceException("no network session");
                }
                set { if (m_xbox_net_session != null) m_xbox_net_session.HandleServerMsg = value; }
            }

            /// <summary>
            /// Reads false when there is no session, so callers can test it without first checking
            /// XBOXSessionValid.
            /// </summary>
            public bool IsHost
            {
                get { if (m_xbox_net_session != null) return m_xbox_net_session.IsHost; return false; }
            }

            public int PlayerIndex
            {
                get { if (m_xbox_net_session != null) return m_xbox_net_session.PlayerIndex;
                    throw new System.NullReferenceException("no network session");
                }
                set { if (m_xbox_net_session != null) m_xbox_net_session.PlayerIndex = value; }
            }

            /// <summary>
            /// Forwards to the inner session's network pump; it is a no-op without one.
            /// </summary>
            internal void UpdateNetwork()
            {
                if (m_xbox_net_session != null)
                    m_xbox_net_session.UpdateNetwork();
            }

            /// <summary>
            /// Frees the slot bound to this connection's Id and returns whatever the inner session
            /// returns. Throws without a session.
            /// </summary>
            internal int RemovePlayerIndex(EvNetConnection a_net_connection)
            {
                if (m_xbox_net_session != null)
                {
                    byte connection;
                    return m_xbox_net_session.RemovePlayerIndex(a_net_connection.GetConnection(out connection).Id);
                }
                throw new System.NullReferenceException("no existing session");
            }

            /// <summary>
            /// Clearing the field after shutting down turns later calls into no-ops or throws, and
            /// Dispose then skips the inner session.
            /// </summary>
            internal void ShutDown(string a_reason)
            {
                if (m_xbox_net_session != null)
                {
                    m_xbox_net_session.ShutDown(a_reason);
                    m_xbox_net_session = null;
                }
            }

            internal void SendOrderedMessage(EvNetMessage a_msg)
            {
                if (m_xbox_net_session != null )
                    m_xbox_net_session.SendOrderedMessage(a_msg);
            }

            public void SendOrderedMessage(EvNetMessage msg, EvNetConnection a_connection)
            {
                if (m_xbox_net_session != null)
                {
                    byte connection;
                    m_xbox_net_session.SendOrderedMessage(msg, a_connection.GetConnection(out connection));
                }
            }

            internal void SendMessage(EvNetMessage a_msg)
            {
                if (m_xbox_net_session != null)
                    m_xbox_net_session.SendMessage(a_msg);
            }

            /// <summary>
            /// A null connection falls back to sending the message to everyone through
            /// SendOrderedMessage.
            /// </summary>
            internal void SendOrderedMessageExceptTo(EvNetMessage msg, EvNetConnection a_connection)
            {
                if (m_xbox_net_session != null)
                {
                    if(a_connection != null )
                    { 
                        byte connection;
                        m_xbox_net_session.SendOrderedMessageExceptTo(msg, a_connection.GetConnection(out connection));
                    }
                    else m_xbox_net_session.SendOrderedMessage(msg);
                }
            }

            /// <summary>
            /// Base initialization runs before the inner session's initialization.
            /// </summary>
            public override void Initialize()
            {
                base.Initialize();
                if (m_xbox_net_session != null)
                    m_xbox_net_session.Initialize();
            }

            /// <summary>
            /// Only forwards the frame time to the inner session.
            /// </summary>
            public override void Update(GameTime gameTime)
            {
                if (m_xbox_net_session != null)
                    m_xbox_net_session.Update(gameTime);
            }

            /// <summary>
            /// The inner session is disposed only when disposing is true, not on the finalizer
            /// path.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (disposing && m_xbox_net_session != null)
                    m_xbox_net_session.Dispose();
            }

            /// <summary>
            /// A missing or shut-down session reports Ended, so callers see it the same way as a
            /// session that finished.
            /// </summary>
            internal NetworkSessionState GetSessionState()
            {
                if (m_xbox_net_session != null)
                    return m_xbox_net_session.GetSessionState();
                return NetworkSessionState.Ended;
            }
        }

      
            
    }
}
