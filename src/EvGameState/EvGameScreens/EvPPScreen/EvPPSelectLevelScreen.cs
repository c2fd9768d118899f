/*
 * Shows five level entries as a carousel: the selected level is drawn in the centre with its
 * wrap-around neighbours on each side, and two clickable arrows step the selection. Choosing an
 * entry stores a level index in the shared party state, then either loads the character selection
 * screen (single player or network host) or, for a network client, searches for a matching
 * session, joins the first one found and waits for the host's game type. Search and join run
 * asynchronously behind busy screens whose completion events chain FindSession,
 * OnFindSessionOperationCompleted, JoinFirstAvailableSession and OnJoinSessionOperationCompleted.
 * Two flags, m_client_is_connecting and m_party_game_type_msg_received, hide the menu and pause
 * base updates during that wait, and Update loads the networked character screen once the game
 * type message has arrived.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using Evolution.EvGame.EvParty;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvGameState.EvNetworkScreens;
using Evolution.EvNetwork;
using Evolution.EvHelpers;
using Evolution.EvInput;


namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvPPSelectLevelScreen : EvMenuScreen
    {
        /// <summary>
        /// Sprite names are handed to the entries in level order, so entry index i matches the
        /// level index 0 to 4 that the handlers store in m_choosen_level.
        /// </summary>
        readonly string LEVEL_01_SPRITE_NAME = "screen";
        readonly string LEVEL_02_SPRITE_NAME = "screen2";
        readonly string LEVEL_03_SPRITE_NAME = "screen3";
        readonly string LEVEL_04_SPRITE_NAME = "screen4";
        readonly string LEVEL_05_SPRITE_NAME = "screen_any";
        readonly string ARROW_NAME = "level_arrow";        

        /// <summary>
        /// Pixel size given to every EvSpriteMenuEntry for its level preview.
        /// </summary>
        const int SPRITE_WIDTH = 320;
        const int SPRITE_HEIGHT = 180;

        /// <summary>
        /// Arrow positions are laid out for a 1280x720 reference and scaled by viewport width/1280
        /// and height/720 in both DrawArrows and UpdateInput; on a 1920x1080 viewport the next
        /// arrow's X becomes 860 * 1.5 = 1290. ARROW_2ND_POS_X is the previous arrow, which shares
        /// the same Y and size.
        /// </summary>
        const int ARROW_POS_X = 860;
        const int ARROW_POS_Y = 325;
        const int ARROW_2ND_POS_X = 355;

        readonly Color ON_MOUSE_OVER_COLOR = Color.Yellow;

        /// <summary>
        /// Entry labels; the fifth one is the random choice handled by OnLevel05.
        /// </summary>
        public static readonly string LEVEL_01_NAME = "Provence Villa";
        public static readonly string LEVEL_02_NAME = "Dry Beach Hotel";
        public static readonly string LEVEL_03_NAME = "Egyptology";
        public static readonly string LEVEL_04_NAME = "Mothership Sundeck";
        public static readonly string LEVEL_05_NAME = "Random";

        /// <summary>
        /// Loaded in LoadContent; DrawArrows and UpdateInput read its Width and Height, so both
        /// rely on LoadContent having run first.
        /// </summary>
        Texture2D m_arrow = null;
        /// <summary>
        /// Set only when a client join completes; while it is null, Update does not watch for the
        /// game type message.
        /// </summary>
        EvBaseNetworkSession m_windows_net_session = null;
        /// <summary>
        /// Picked in LaunchCharacterSelectionScreen just before FindSession: SystemLink for
        /// XBOX_link, PlayerMatch otherwise.
        /// </summary>
        NetworkSessionType m_session_type;

        /// <summary>
        /// Set by ClientReceivedGameType and cleared by Update once the networked screen is loaded;
        /// while true the menu is neither drawn nor updated.
        /// </summary>
        bool m_party_game_type_msg_received;
        /// <summary>
        /// True from the start of FindSession until the search or join ends, succeeds or fails;
        /// every failure path clears it so the menu reappears.
        /// </summary>
        bool m_client_is_connecting;
        /// <summary>
        /// Holds the found sessions while a join is in progress so DisposeAvailableSessions can
        /// release them afterwards.
        /// </summary>
        AvailableNetworkSessionCollection m_available_sessions;


        /// <summary>
        /// Entries are added in level order and each gets its own selection handler; the selection
        /// is then restored from the level stored in the party state, so returning from a later
        /// screen shows the last choice.
        /// </summary>
        public EvPPSelectLevelScreen(EvScreenManager a_screen_manager)
            : base(ResourcePetanque.SelectLevel)
        {
            // level 01
            EvSpriteMenuEntry level_01_selec_entry = new EvSpriteMenuEntry(LEVEL_01_NAME, LEVEL_01_SPRITE_NAME, SPRITE_WIDTH, SPRITE_HEIGHT);
            level_01_selec_entry.m_on_selected_event += OnLevel01;
            MenuEntries.Add(level_01_selec_entry);
            /// level 02
            EvSpriteMenuEntry level_02_selec_entry = new EvSpriteMenuEntry(LEVEL_02_NAME, LEVEL_02_SPRITE_NAME, SPRITE_WIDTH, SPRITE_HEIGHT);
            level_02_selec_entry.m_on_selected_event += OnLevel02;
            MenuEntries.Add(level_02_selec_entry);
            // level 03
            EvSpriteMenuEntry level_03_selec_entry = new EvSpriteMenuEntry(LEVEL_03_NAME, LEVEL_03_SPRITE_NAME, SPRITE_WIDTH, SPRITE_HEIGHT);
            level_03_selec_entry.m_on_selected_event += OnLevel03;
            MenuEntries.Add(level_03_selec_entry);
            // level 04
            EvSpriteMenuEntry level_04_selec_entry = new EvSpriteMenuEntry(LEVEL_04_NAME, LEVEL_04_SPRITE_NAME, SPRITE_WIDTH, SPRITE_HEIGHT);
            level_04_selec_entry.m_on_selected_event += OnLevel04;
            MenuEntries.Add(level_04_selec_entry);
            // level 05
            EvSpriteMenuEntry level_05_selec_entry = new EvSpriteMenuEntry(LEVEL_05_NAME, LEVEL_05_SPRITE_NAME, SPRITE_WIDTH, SPRITE_HEIGHT);
            level_05_selec_entry.m_on_selected_event += OnLevel05;
            MenuEntries.Add(level_05_selec_entry);
            
            // permet de restorer le choix du niveau precedent si retour en arriere d'un menu suivant ex ecran selection perso
            m_selected_entry = a_screen_manager.PartyGlobal.m_choosen_level;

            // Fractions of the viewport size; Draw multiplies MenuPositionY by the viewport height
            // to place the carousel.
            MenuTitlePositionY = 0.35f;
            MenuPositionY = 0.4f;

            m_party_game_type_msg_received = false;
            m_client_is_connecting = false;
        }


        /// <summary>
        /// Handlers OnLevel01 to OnLevel04 store fixed indices 0 to 3 before moving on.
        /// </summary>
        void OnLevel01(object sender, EventArgs e)
        {
            ScreenManager.PartyGlobal.m_choosen_level = 0;
            LaunchCharacterSelectionScreen();
        }

        void OnLevel02(object sender, EventArgs e)
        {
            ScreenManager.PartyGlobal.m_choosen_level = 1;
            LaunchCharacterSelectionScreen();
        }

        void OnLevel03(object sender, EventArgs e)
        {
            ScreenManager.PartyGlobal.m_choosen_level = 2;
            LaunchCharacterSelectionScreen();
        }

        void OnLevel04(object sender, EventArgs e)
        {
            ScreenManager.PartyGlobal.m_choosen_level = 3;
            LaunchCharacterSelectionScreen();
        }

        /// <summary>
        /// Single player picks a random index through EvRandom; a non-host client on system link or
        /// Live stores 4, which FindSession treats as no level preference because it only sets the
        /// level property for values up to 3. A host keeps whatever level was already stored.
        /// </summary>
        void OnLevel05(object sender, EventArgs e)
        {
            /// random
            if (ScreenManager.PartyGlobal.m_player_type == EvPartyGlobal.EvPartyPlayerType.Single)
            {
                ScreenManager.PartyGlobal.m_choosen_level = EvRandom.GetRandomInt(0, 4);
            }
            else if (ScreenManager.PartyGlobal.m_player_type != EvPartyGlobal.EvPartyPlayerType.Host)
            {
                if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link
                    || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live)
                {
                    ScreenManager.PartyGlobal.m_choosen_level = 4;
                }
            }

            LaunchCharacterSelectionScreen();
        }


        /// <summary>
        /// Called after HandleClientNetworkingMessage has consumed the message id, so the next two
        /// ints read here are the game type and then the difficulty, in that order.
        /// </summary>
        private void ClientReceivedGameType(EvNetMessage msg)
        {
            // assignation de la variable de jeu dans le assignation du personnage
            EvPartyGlobal.EvPartyGameType game_type = (EvPartyGlobal.EvPartyGameType)msg.ReadInt();
            EvPartyGlobal.EvPartyDifficultyLevel difficulty_level = (EvPartyGlobal.EvPartyDifficultyLevel)msg.ReadInt();

            ScreenManager.PartyGlobal.m_game_type = game_type;
            ScreenManager.PartyGlobal.m_difficulty_level = difficulty_level;

            // Raising this flag is what makes Update load the networked character selection screen
            // on its next pass.
            m_party_game_type_msg_received = true;
            m_client_is_connecting = false;
        }

        /// <summary>
        /// Draws the carousel and arrows only while idle; the title and navigation buttons are
        /// drawn in every state.
        /// </summary>
        public override void Draw(GameTime a_game_time)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 position = new Vector2(MenuPositionX * viewport.Width, MenuPositionY * viewport.Height);

            // Squaring eases the slide; a TransitionPosition of 0.5 gives 0.25, shifting the
            // carousel 64 pixels left while transitioning on and 128 pixels right otherwise.
            float transition_offset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == EvScreenState.TransitionOn)
                position.X -= transition_offset * 256;
            else
                position.X += transition_offset * 512;

            ScreenManager.ScreensSpriteBatch.Begin();

            
            // While connecting or after the game type has arrived, the level choice is hidden and
            // only the title remains.
            if (!m_client_is_connecting && !m_party_game_type_msg_received)
            {
                for (int i = 0; i < MenuEntries.Count; i++)
                {
                    EvMenuEntry menu_entry = MenuEntries[i];

                    // The loop only draws around the selected index; other entries are drawn
                    // solely as neighbour previews.
                    bool isSelected = IsActive && (i == SelectedEntryIndex);

                    if (isSelected)
                    {
                        menu_entry.Draw(this, position, isSelected, a_game_time);

                        // left preview
                        Vector2 pos_2ndlevel = position;
                        // The neighbour sits one and a half entry widths away; with a 320-wide
                        // entry rectangle it is placed 480 pixels to the left.
                        pos_2ndlevel.X -= menu_entry.EntryMouseRect.Width;
                        pos_2ndlevel.X -= menu_entry.EntryMouseRect.Width / 2;

                        // Wraps around: when entry 0 is selected, the left preview shows entry 4.
                        int index = i - 1;
                        if (index < 0)
                        {
                            index = MenuEntries.Count - 1;
                        }

                        // The neighbour is drawn with isSelected false so it renders as
                        // unselected.
                        MenuEntries[index].Draw(this, pos_2ndlevel, isSelected == false, a_game_time);


                        // right preview
                        pos_2ndlevel = position;
                        pos_2ndlevel.X += menu_entry.EntryMouseRect.Width;
                        pos_2ndlevel.X += menu_entry.EntryMouseRect.Width / 2;

                        // Wraps around: when entry 4 is selected, the right preview shows entry 0.
                        index = i + 1;
                        if (index >= MenuEntries.Count)
                        {
                            index = 0;
                        }

                        MenuEntries[index].Draw(this, pos_2ndlevel, isSelected == false, a_game_time);
                    }
                }

                viewport = DrawArrows(viewport);
            }

            // Draw the menu title.
            DrawMenuTitle();

            ScreenManager.ScreensSpriteBatch.End();

            // Called after End, outside this screen's sprite batch.
            DrawNavigationButtons();
        }


        /// <summary>
        /// Returns the viewport unchanged; Draw reassigns its local from the result.
        /// </summary>
        private Viewport DrawArrows(Viewport a_viewport)
        {
            // Alpha 0 makes both arrows invisible while the screen is not active, while still
            // drawing them.
            byte alpha = IsActive ? TransitionAlpha : (byte)0;

            Color arrow_color = new Color(Color.White.R, Color.White.G, Color.White.B, alpha);
            
            // Scaled to the viewport the same way UpdateInput builds its click rectangle, so the
            // drawn arrow and the clickable area coincide.
            Rectangle arrow_rect1 = new Rectangle((int)(ARROW_POS_X * (a_viewport.Width / 1280f)),
                                              (int)(ARROW_POS_Y * (a_viewport.Height / 720f)),
                                              (int)(m_arrow.Width * (a_viewport.Width / 1280f)),
                                              (int)(m_arrow.Height * (a_viewport.Height / 720f)));
            Rectangle arrow_src_rect1 = new Rectangle(0, 0, this.m_arrow.Width, this.m_arrow.Height);


            // next level Arrow
            if (arrow_rect1.Contains(EvMouse.MousePos))
            {
                // Mouse hover tints the arrow yellow while keeping the transition alpha.
                arrow_color = new Color(ON_MOUSE_OVER_COLOR.R, ON_MOUSE_OVER_COLOR.G, ON_MOUSE_OVER_COLOR.B, alpha);                
            }

            ScreenManager.ScreensSpriteBatch.Draw(this.m_arrow, arrow_rect1, arrow_color);


            // previous level Arrow
            Rectangle arrow_rect2 = arrow_rect1;

            // The previous arrow copies the next arrow's Y, width and height; only X changes.
            arrow_rect2.X = (int)(ARROW_2ND_POS_X * (a_viewport.Width / 1280f));

            arrow_color = new Color(Color.White.R, Color.White.G, Color.White.B, alpha);

            if (arrow_rect2.Contains(EvMouse.MousePos))
            {
                arrow_color = new Color(ON_MOUSE_OVER_COLOR.R, ON_MOUSE_OVER_COLOR.G, ON_MOUSE_OVER_COLOR.B, alpha);
            }

            // The same texture is flipped horizontally so it points the other way; the source
            // rectangle covers the whole texture.
            ScreenManager.ScreensSpriteBatch.Draw(this.m_arrow, arrow_rect2, arrow_src_rect1, arrow_color, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 1f);

            return a_viewport;
        }

        /// <summary>
        /// The first int of every message is its id; only SERVER_SEND_GAME_TYPE is handled, and any
        /// other id is read and ignored.
        /// </summary>
        public void HandleClientNetworkingMessage(EvNetMessage msg)
        {
            EvPPCharacterSelectScreenNetwork.EvPartyNetworkMessage msg_number = (EvPPCharacterSelectScreenNetwork.EvPartyNetworkMessage)msg.ReadInt();

            switch (msg_number)
            {
                case EvPPCharacterSelectScreenNetwork.EvPartyNetworkMessage.SERVER_SEND_GAME_TYPE:
                    ClientReceivedGameType(msg);
                    break;
            }
        }

        /// <summary>
        /// Routes the choice: single player and host go straight to character selection, while a
        /// client first has to find and join a session.
        /// </summary>
        void LaunchCharacterSelectionScreen()
        {
            if (ScreenManager.PartyGlobal.m_player_type == EvPartyGlobal.EvPartyPlayerType.Single)
            {
                EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] { new EvPPCharacterSelectScreen("persoBG") });
            }
            else if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link || ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live)
            {
                // The host opens the networked character screen without a session object here.
                if (ScreenManager.PartyGlobal.m_player_type == EvPartyGlobal.EvPartyPlayerType.Host)
                {
                    // receive the level choose from the client
                    EvLoadingScreen.Load(ScreenManager, true,
                        new EvGameScreen[] { new EvPPCharacterSelectScreenNetwork("persoBG", null) });                                                                        
                }
                else
                {
                    // A client chooses the session type from the network type, then starts an
                    // asynchronous search instead of loading a screen.
                    if (ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link)
                    {
                        m_session_type = NetworkSessionType.SystemLink;
                    }
                    else
                    {
                        m_session_type = NetworkSessionType.PlayerMatch;
                    }

                    // bypasse le choix du personnage et joue le level déjà choisi
                    FindSession();
                }
            }
        }

        public override void LoadContent()
        {
            // The content manager is created only once and reused if content is loaded again.
            if (m_content == null)
                m_content = new ContentManager(ScreenManager.Game.Services, "Content");

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntries[i].LoadContent(this);
            }
            
            // The arrow texture comes from the shared texture directory and must be loaded before
            // the first Draw or UpdateInput.
            m_arrow = m_content.Load<Texture2D>(Path.Combine(EvDirectories.ContentTexture2DDirectory, ARROW_NAME));
        }

        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            if (m_windows_net_session != null)
            {
                // Only a client waits for the game type; a host session never triggers this load.
                if (m_windows_net_session.IsHost == false)
                {                    
                    if (m_party_game_type_msg_received)
                    {
                        // Cleared before loading so the next frame does not queue the screen a
                        // second time.
                        m_party_game_type_msg_received = false;
                        EvLoadingScreen.Load(ScreenManager, true,
                            new EvGameScreen[] { new EvPPCharacterSelectScreenNetwork("persoBG", m_windows_net_session) });    
                    }                    
                }
            }

            // Base update runs only while the screen is idle and not connecting.
            if (!m_client_is_connecting && !m_party_game_type_msg_received)
                base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);
        }

        /// <summary>
        /// Keyboard and pad actions form one else-if chain, so at most one of them applies per
        /// frame; arrow clicks are tested afterwards and can move the selection in the same frame.
        /// </summary>
        public override void UpdateInput(EvGameScreenInputState an_input_state)
        {
            // Move to the previous menu entry?
            if (an_input_state.MenuLeft || an_input_state.MenuUp)
            {
                m_selected_entry--;

                // Wraps from the first entry to the last.
                if (m_selected_entry < 0)
                    m_selected_entry = MenuEntries.Count - 1;

                if(Evolution.SoundManager != null)
                    Evolution.SoundManager.Play2DCue("upAndDown");
            }

            // Move to the next menu entry?
            else if (an_input_state.MenuRight || an_input_state.MenuDown)
            {
                m_selected_entry++;

                // Wraps from the last entry back to the first.
                if (m_selected_entry >= MenuEntries.Count)
                    m_selected_entry = 0;

                if (Evolution.SoundManager != null)
                    Evolution.SoundManager.Play2DCue("upAndDown");
            }

            // Accept or cancel the menu?
            else if (an_input_state.MenuSelect || ((m_clickable_ok.Contains(EvMouse.MousePos)) && EvMouse.LeftButtonJustReleased))
            {
                // Handle selecting an option.
                if (Evolution.SoundManager != null)
                    Evolution.SoundManager.Play2DCue("menuPressA");

                OnSelectEntry();
            }
            else if (an_input_state.MenuCancel || ((m_clickable_cancel.Contains(EvMouse.MousePos)) && EvMouse.LeftButtonJustReleased))
            {
                OnCancel();

                if (Evolution.SoundManager != null)
                    Evolution.SoundManager.Play2DCue("menuPressB");
            }

            
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Must match the rectangle built in DrawArrows, or clicks will not line up with the
            // drawn arrows.
            Rectangle arrow_rect = new Rectangle((int)(ARROW_POS_X * (viewport.Width / 1280f)),
                                             (int)(ARROW_POS_Y * (viewport.Height / 720f)),
                                             (int)(m_arrow.Width * (viewport.Width / 1280f)),
                                             (int)(m_arrow.Height * (viewport.Height / 720f)));

            // next level Arrow
            if (arrow_rect.Contains(EvMouse.MousePos) && EvMouse.LeftButtonJustReleased)
            {
                this.m_selected_entry++;

                if (m_selected_entry >= MenuEntries.Count)
                    m_selected_entry = 0;

                if (Evolution.SoundManager != null)
                    Evolution.SoundManager.Play2DCue("upAndDown");
            }

            // previous level Arrow
            arrow_rect.X = (int)(ARROW_2ND_POS_X * (viewport.Width / 1280f));

            // Only X moves for the previous arrow, mirroring DrawArrows.
            if (arrow_rect.Contains(EvMouse.MousePos) && EvMouse.LeftButtonJustReleased)
            {
                m_selected_entry--;

                if (m_selected_entry < 0)
                    m_selected_entry = MenuEntries.Count - 1;

                if (Evolution.SoundManager != null)
                    Evolution.SoundManager.Play2DCue("upAndDown");
            }
        }

        public override void UnloadContent()
        {
            // Releases the arrow and entry textures loaded through this screen's content manager.
            m_content.Unload();
            base.UnloadContent();
        }

        /// <summary>
        /// Session properties filter the search by game type, mode, length and difficulty in slots
        /// 0 to 3; slot 4 is set only for a concrete level 0 to 3, so the random choice (4) leaves
        /// it unset and matches sessions of any level.
        /// </summary>
        void FindSession()
        {
            try
            {
                NetworkSessionProperties properties = new NetworkSessionProperties();
                properties[0] = (int)ScreenManager.PartyGlobal.m_game_type;
                properties[1] = (int)ScreenManager.PartyGlobal.m_game_mode;
                properties[2] = (int)ScreenManager.PartyGlobal.m_game_length;
                properties[3] = (int)ScreenManager.PartyGlobal.m_difficulty_level;

                if (ScreenManager.PartyGlobal.m_choosen_level <= 3)
                {
                    properties[4] = ScreenManager.PartyGlobal.m_choosen_level;
                }

                // Set before BeginFind so the menu is hidden and base updates stop while the
                // search runs.
                m_client_is_connecting = true;
                // Searches for sessions with room for one local gamer.
                IAsyncResult asyncResult = NetworkSession.BeginFind(m_session_type, 1, properties, null, null);

                // The busy screen waits on the async result and raises the completion event that
                // continues the chain.
                EvNetworkBusyScreen networkBusyScreen = new EvNetworkBusyScreen(asyncResult);
                networkBusyScreen.m_operation_completed_event += OnFindSessionOperationCompleted;
                ScreenManager.AddScreen(networkBusyScreen);
            }
            catch (NetworkException e)
            {
                m_client_is_connecting = false;
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
            catch (GamerPrivilegeException e)
            {
                m_client_is_connecting = false;
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
        }

        /// <summary>
        /// Finishes the search; an empty result is disposed at once and reported, while a non-empty
        /// one is passed on, along with responsibility for disposing it.
        /// </summary>
        void OnFindSessionOperationCompleted(object sender, EvOperationCompletedEventArgs an_arg)
        {
            try
            {
                AvailableNetworkSessionCollection availableSessions = NetworkSession.EndFind(an_arg.AsyncResult);

                if (availableSessions.Count == 0)
                {
                    // no sessions were found, so go back to the menu and show
                    // a message box telling the user about the situation.
                    availableSessions.Dispose();
                    m_client_is_connecting = false;
                    ScreenManager.AddScreen(new EvMessageBoxScreen(Resource.NoSessionsFound, true));
                }
                else
                {
                    JoinFirstAvailableSession(availableSessions);
                }
            }
            catch (NetworkException e)
            {
                m_client_is_connecting = false;
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
            catch (GamerPrivilegeException e)
            {
                m_client_is_connecting = false;
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
        }

        void JoinFirstAvailableSession(AvailableNetworkSessionCollection available_sessions)
        {
            // Always joins the first session found, with no further ranking among the results.
            AvailableNetworkSession availableSession = available_sessions[0];
            // Stored so that the join completion or a failure below can dispose the collection.
            m_available_sessions = available_sessions;
            try
            {
                IAsyncResult asyncResult = NetworkSession.BeginJoin(availableSession, null, null);

                EvNetworkBusyScreen networkBusyScreen = new EvNetworkBusyScreen(asyncResult);
                networkBusyScreen.m_operation_completed_event += OnJoinSessionOperationCompleted;
                ScreenManager.AddScreen(networkBusyScreen);
            }
            catch (NetworkException e)
            {
                m_client_is_connecting = false;
                DisposeAvailableSessions();
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
            catch (GamerPrivilegeException e)
            {
                m_client_is_connecting = false;
                DisposeAvailableSessions();
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
        }

        void DisposeAvailableSessions()
        {
            if (m_available_sessions != null)
            {
                m_available_sessions.Dispose();
                m_available_sessions = null;
            }
        }

        /// <summary>
        /// Wraps the joined session, hooks its connect and disconnect callbacks and routes client
        /// messages to HandleClientNetworkingMessage; the finally block clears both flags and
        /// releases the found sessions whether the join succeeded or failed.
        /// </summary>
        void OnJoinSessionOperationCompleted(object a_sender, EvOperationCompletedEventArgs an_arg)
        {
            try
            {
                NetworkSession networkSession = NetworkSession.EndJoin(an_arg.AsyncResult);

                // From here on Update watches this session for the game type message.
                m_windows_net_session = new EvBaseNetworkSession(ScreenManager, EvNetworkSession.CreateOld(ScreenManager, networkSession));
                m_windows_net_session.SetOnClientConnected(OnClientConnectedStatus);
                m_windows_net_session.SetOnClientDisconnected(OnClientDisconnectedStatus);
                m_windows_net_session.HandleClientMsg = HandleClientNetworkingMessage;                
            }
            catch (NetworkException e)
            {
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
            catch (GamerPrivilegeException e)
            {
                ScreenManager.AddScreen(new EvNetworkErrorScreen(e));
            }
            finally
            {
                m_party_game_type_msg_received = false;
                m_client_is_connecting = false;
                DisposeAvailableSessions();
            }
        }

        /// <summary>
        /// A gamer joining only clears the received flag, leaving the menu visible again.
        /// </summary>
        private void OnClientConnectedStatus(object sender, GamerJoinedEventArgs e)
        {            
            // ignore the event and display the menu again
            m_party_game_type_msg_received = false;            
        }

        /// <summary>
        /// On session end the connecting flag is cleared and the session is shut down with the end
        /// reason as text.
        /// </summary>
        private void OnClientDisconnectedStatus(object sender, NetworkSessionEndedEventArgs e)
        {
            m_client_is_connecting = false;

            if (m_windows_net_session != null)
            {
                m_windows_net_session.ShutDown(e.EndReason.ToString());
            }           
        }
    }
}
