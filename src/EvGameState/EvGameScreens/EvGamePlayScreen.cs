using System;
using System.Threading;
using Evolution.EvGameState.EvNetworkScreens;
using Evolution.EvInput;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;

namespace Evolution.EvGameState.EvGameScreens
{

    /// <summary>
    /// Screen principal du jeu.
    /// </summary>
    class EvGamePlayScreen : EvGameScreen
    {
        #region Fields && Properties

        /// <summary>
        /// Session réseau du jeu.
        /// </summary>
        private NetworkSession m_network_session = null;

        /// <summary>
        /// Gésionnaire de contenu.
        /// </summary>
        private ContentManager m_content = null;

        #endregion

        #region Constructors && Destructor
        /// <summary>
        /// Créée le screen principal du jeu.
        /// </summary>
        public EvGamePlayScreen(NetworkSession a_network_session)
        {
            m_network_session = a_network_session;

            // One-second fades in and out of the play screen.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialise le screen principal du jeu.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Vérifie si le screen principal est actif.
        /// </summary>
        bool IsActive
        {
            get
            {
                // Les éléments du jeu mettent en pause si un écran n'est pas actif.
                // Néanmoins en réseau le jeu continue de tourner.
                // Il faut donc ignorer l'activation de l'écran dans le cas du réseau.
                if (m_network_session == null)
                    return base.IsActive;
                else
                    return !IsExiting;
            }
        }

        /// <summary>
        /// Charge les éléments du screen principal.
        /// </summary>
        public override void LoadContent()
        {
            if (m_content == null)
                m_content = new ContentManager(ScreenManager.Game.Services, "Content");

            // Blocks the loading thread for five seconds every time content loads.
            Thread.Sleep(5000);
        }

        /// <summary>
        /// Met à jour les éléments du screen principal.
        /// </summary>
        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);

            // When the host returns the session to Lobby, every peer leaves play and reloads the
            // menu background and lobby screen; the IsExiting check keeps this from being queued
            // again while the screen fades out.
            if (m_network_session != null && IsExiting == false && m_network_session.SessionState == NetworkSessionState.Lobby)
            {
                EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] {
                                                                                        new EvBackgroundScreen("MenuBG"),
                                                                                        new EvLobbyScreen(m_network_session)
                                                                        }
                );

            }

        }

        /// <summary>
        /// Met a jour l'état des éléments en fonction de l'input.
        /// </summary>
        public override void UpdateInput(EvGameScreenInputState an_input_state)
        {
            if (an_input_state == null)
                throw new ArgumentNullException("input");

            if (an_input_state.PauseGame)
            {
                // Le screen du menu de pause est ajouté à l'écran..
                ScreenManager.AddScreen(new EvPauseMenuScreen(m_network_session));
            }

            base.UpdateInput(an_input_state);
        }

        /// <summary>
        /// Libère les ressources utilisées.
        /// </summary>
        public override void UnloadContent()
        {
            // m_content is created only in LoadContent, so this must not run before LoadContent.
            m_content.Unload();

            base.UnloadContent();
        }

        #endregion
    }
}
