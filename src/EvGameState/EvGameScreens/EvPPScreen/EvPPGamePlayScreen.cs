/*
 * Gameplay screen that builds a local EvParty, or an EvPartyNetwork when it is given an
 * EvBaseNetworkSession, and passes update, draw and teardown to it. LoadContent creates the party,
 * so it must run before Initialize, which applies bloom and input sensitivity from PartyGlobal and
 * initializes the party. Pause input or a disconnected default gamepad opens a pause menu in a
 * local game. In a networked game the same input opens a quit confirmation, whose accept handler
 * shuts the party down and returns to the main menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;
using Evolution.EvInput;
using Evolution.EvGame.EvParty;
using Evolution.EvNetwork;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    internal class EvPPGamePlayScreen : EvGameScreen
    {
        public EvPPGamePlayScreen(NetworkSession a_network_session)
        {
            m_network_session = a_network_session;

            TransitionOnTime = TimeSpan.FromSeconds (1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);

            Evolution.PhysicWorld.Pause = false;

            // Replaces the one-second on time set above, so the screen appears without fading in;
            // the off time stays at one second.
            TransitionOnTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Keeping the session makes LoadContent create an EvPartyNetwork instead of a local
        /// EvParty.
        /// </summary>
        public EvPPGamePlayScreen(NetworkSession a_network_session, EvBaseNetworkSession a_windows_net_session) : this(a_network_session)
        {
            m_windows_net_session = a_windows_net_session;

            Evolution.PhysicWorld.Pause = false;

            TransitionOnTime = TimeSpan.Zero;
        }

        public override void Draw(GameTime a_game_time)
        {
            if (IsActive)
            {
                m_party.Render();
            }
        }

        public override void Initialize()
        {
            if (Evolution.GlowPostEffect != null && ScreenManager.PartyGlobal.m_bloom_on)
            {
                Evolution.GlowPostEffect.Visible = true;
            }

            EvMouse.Sensitivity = ScreenManager.PartyGlobal.m_mouse_sensitivity;
            EvGamePadsManager.SetSensitivity(ScreenManager.PartyGlobal.m_paddle_sensitivity);

            m_party.Initialize(ScreenManager);
        }

        public override void LoadContent()
        {
            // The content manager is created only once, so a repeated LoadContent reuses it.
            if (m_content == null)
                m_content = new ContentManager(ScreenManager.Game.Services, "Content");

            if(m_windows_net_session==null)
                m_party = new EvParty (ScreenManager);
            else
                m_party = new EvPartyNetwork(ScreenManager, m_windows_net_session);

            m_party.LoadContent();
        }

        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            // HasFocus still holds the previous frame's value here, because base.Update, which
            // refreshes it, runs below.
            if (Evolution.GlowPostEffect != null && ScreenManager.PartyGlobal.m_bloom_on && !Evolution.GlowPostEffect.Visible && HasFocus)
            {
                Evolution.GlowPostEffect.Visible = true;
            }

            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);

            // Active is set only once the on-transition clamps to 0, so the party receives an
            // alpha of 255 here.
            if (ScreenState == EvScreenState.Active)
            {
                m_party.Update(TransitionAlpha, an_other_screen_has_focus);
            }

            if (m_network_session != null)
            {
                if (!IsExiting && m_network_session.SessionState == NetworkSessionState.Lobby)
                {
                    // When the session is back in the lobby, go to the lobby screen.
                    EvLoadingScreen.Load(ScreenManager, true, new EvBackgroundScreen("MenuBG"), new EvNetworkScreens.EvLobbyScreen(m_network_session));
                }
            }
        }

        public override void UpdateInput(EvGameScreenInputState an_input_state)
        {
            if (an_input_state == null)
                throw new ArgumentNullException("input");

            // A local game opens a pause menu; with a windows session the same input asks the
            // player to confirm quitting instead.
            if (m_windows_net_session == null)
            {
                if (an_input_state.PauseGame || !EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    Evolution game = ScreenManager.Game as Evolution;
                    game.StopParticlesDisplay();
                    ScreenManager.AddScreen(new EvPPPauseMenuScreen(m_network_session, "MenuBG"));
                }
            }
            else
            {
                if (an_input_state.PauseGame || !EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    EvMessageBoxScreen l_confirm_quit_message_box = new EvMessageBoxScreen (Resource.ConfirmQuitGame);
                    l_confirm_quit_message_box.m_accepted_event += ConfirmQuitAccepted;
                    l_confirm_quit_message_box.m_canceled_event += CancelQuit;

                    Evolution game = ScreenManager.Game as Evolution;
                    // Particles are stopped while the box is shown; CancelQuit restarts them if
                    // the player declines.
                    game.StopParticlesDisplay();
                    ScreenManager.AddScreen(l_confirm_quit_message_box);
                }
            }

            base.UpdateInput(an_input_state);
        }

        /// <summary>
        /// Quits the game: sounds and music stop, a networked party shuts down its session,
        /// PartyGlobal runs MatchIndexes, and the main menu loads over a musical background.
        /// </summary>
        protected virtual void ConfirmQuitAccepted(object a_sender, EventArgs an_arg)
        {
            m_party.StopSonorousEmitters();
            m_party.StopMusic();
            if (m_party is EvPartyNetwork)
            {
                EvPartyNetwork l_party_network = m_party as EvPartyNetwork;
                l_party_network.ShutDownSession();
            }
            Evolution.ScreenManager.PartyGlobal.MatchIndexes();
            EvLoadingScreen.Load(Evolution.ScreenManager, true, new EvMusicalBackgroundScreen("MenuBG"), new EvPPMainMenuScreen(Evolution.ScreenManager));
        }

        protected virtual void CancelQuit(object a_sender, EventArgs an_arg)
        {
            Evolution game = ScreenManager.Game as Evolution;
            game.StartParticlesDisplay();
        }

        /// <summary>
        /// Resets mouse and gamepad sensitivity to 1.0, undoing what Initialize applied, and
        /// empties the shared physics world before unloading content.
        /// </summary>
        public override void UnloadContent()
        {
            EvMouse.Sensitivity = 1.0f;
            EvGamePadsManager.SetSensitivity(1.0f);
            m_party.StopMusic();
            m_party.UnloadContent();
            Evolution.PhysicWorld.RemoveAllBodies();
            m_content.Unload();
            base.UnloadContent();
        }

        /// <summary>
        /// Hides the base IsActive for Draw. Without a network session the base rule applies. With
        /// one, the party renders whenever the screen is not exiting, even when it is covered or
        /// unfocused.
        /// </summary>
        private bool IsActive
        {
            get 
            {
                if (m_network_session == null)
                    return base.IsActive;
                else
                    return !IsExiting;
            }
        }

        private NetworkSession m_network_session;
        private ContentManager m_content;

        private EvParty m_party;

        private EvBaseNetworkSession m_windows_net_session;
    }
}
