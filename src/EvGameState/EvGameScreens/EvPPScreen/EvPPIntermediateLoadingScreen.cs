/*
 * Shows a full-screen background between rounds with a pulsing press-A prompt, and closes on a
 * menu select, a mouse click or when its ten-second countdown runs out. LoadContent must run
 * before Draw, because Draw reads the loaded background texture. When the screen is built with a
 * network session, each active Update also checks that the session is still complete. A client on
 * link or live play leaves when the session has ended, and the host leaves when the connected
 * count no longer matches the game type. Both then return to the main menu with its music
 * background.
 */
using static global::Evolution.Evolution;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;
using Evolution.EvHelpers;
using EvolvA;
using Evolution.EvGame;
using Evolution.EvGame.EvParty;
using Evolution.EvNetwork;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    #region EvPPIntermediateLoadingScreen

    /// <summary>
    /// Ecran de passage d'etat d'affichage du score
    /// </summary>
    internal class EvPPIntermediateLoadingScreen : EvGameScreen
    {
        #region Constantes

        /// <summary>
        /// Couleur des messages d'attente
        /// </summary>
        private static readonly Color FONT_COLOR2 = Color.LawnGreen;

        /// <summary>
        /// Nombre de pixels pour 1 input de deplacements (curseur,pad)
        /// </summary>
        private const float SPRITE_SIZE = 0.5f;

        /// <summary>
        /// Temps d'attente max
        /// </summary>
        private static float PUSH_A_TIMER = 10f;

        #endregion Constantes

        #region Attributs

        /// <summary>
        /// Gestionnaire de contenu
        /// </summary>
        private ContentManager m_content;

        /// <summary>
        /// Background
        /// </summary>
        private Texture2D m_background_texture;

        /// <summary>
        /// Chemin de la texture du bg
        /// </summary>
        private string m_texture_name;

        /// <summary>
        /// Session réseau
        /// </summary>
        private EvBaseNetworkSession m_windows_net_session;

        /// <summary>
        /// Time accumulator for alpha change
        /// </summary>
        private float m_alpha_time;

        /// <summary>
        /// Permet de fermer le message box automatiquement
        /// </summary>
        private float m_remaining_auto_push = PUSH_A_TIMER;

        #endregion Attributs

        #region Methodes

        /// <summary>
        /// Constructeur : Stockage de la texture à charger
        /// </summary>
        /// <param name="a_texture_name">Chemin de la texture du background</param>
        public EvPPIntermediateLoadingScreen(string a_texture_name)
        {
            m_texture_name = a_texture_name;
        }
        /// <summary>
        /// Variant that also watches a network session; with the single-argument constructor the
        /// session stays null and Update skips every network check.
        /// </summary>
        public EvPPIntermediateLoadingScreen(string a_texture_name, EvBaseNetworkSession a_net_session) : this(a_texture_name)
        {
            m_windows_net_session = a_net_session;
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime a_game_time)
        {
            Viewport l_viewport = ScreenManager.GraphicsDevice.Viewport;

            SpriteBatch l_sb = ScreenManager.ScreensSpriteBatch;
            // The background is stretched over the whole viewport; m_background_texture is read
            // without a null check, so LoadContent must have run first.
            Rectangle l_screen_rec = new Rectangle(
                0,
                0,
                l_viewport.Width,
                l_viewport.Height);
            Rectangle l_source_rec = new Rectangle(
                0,
                0,
                m_background_texture.Width,
                m_background_texture.Height);
            // The source starts as the whole texture and is then adjusted in place by
            // CropSourceRectangleAccordingToRatio before it is drawn.
            EvMathHelper.CropSourceRectangleAccordingToRatio(ref l_source_rec);
            l_sb.Begin();
            l_sb.Draw(
                m_background_texture,
                l_screen_rec,
                l_source_rec,
                Color.White);
            l_sb.End();
        }

        /// <summary>
        /// Load images
        /// </summary>
        public override void LoadContent() 
        {
            // The content manager is created on the first call only; later calls reuse it.
            if (m_content == null)
            {
                m_content = new ContentManager(
                    ScreenManager.Game.Services,
                    "Content");
            }
            //Loading texture2D for the background
            m_background_texture = m_content.Load<Texture2D>(
                Path.Combine(
                    EvDirectories.ContentTexture2DDirectory,
                    m_texture_name));
        }

        /// <summary>
        /// Free content memory
        /// </summary>
        public override void UnloadContent() 
        {
            // Unload releases every asset loaded through m_content, the background included;
            // m_content only exists after LoadContent, which must therefore have run.
            m_content.Unload();

            base.UnloadContent();
        }

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(
            GameTime a_game_time,
            bool an_other_screen_has_focus,
            bool a_covered_by_another_screen)
        {
            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);

            // All work below, the network checks included, runs only while this screen is active,
            // so a covered or unfocused screen neither pulses nor reacts to a lost session.
            if (IsActive)
            {
                // change the alpha each frame for a pulsating effect
                m_alpha_time += (float)a_game_time.ElapsedGameTime.TotalSeconds;
                // m_alpha_time cycles from 0 to just over 3 seconds. The alpha rises linearly
                // during the first second and stays at 255 for the other two: at 0.5 s it is
                // (byte)127.5, which is 127.
                if (m_alpha_time > 3f)
                { m_alpha_time = 0f; }
                Color l_text_fade_color = new Color(
                    FONT_COLOR2.R,
                    FONT_COLOR2.G,
                    FONT_COLOR2.B,
                    m_alpha_time < 1 ? (byte)(m_alpha_time * 255) : (byte)255);

                // The prompt is drawn with the faded colour at the fixed end-of-loading position.
                FontManager.DrawString(
                    GlobalResourcesManager.AButton, 1f, 
                    ResourcePetanque.PressAToContinue, 
                    EvMessagePositionHelper.m_end_loading_message_pos, 
                    l_text_fade_color,
                    0, 1.2f);

                if (m_windows_net_session != null)
                { // Vérification de la destruction de la session réseau
                    // A client leaves only in link or live play, and only once the session reports
                    // Ended; the main menu is then loaded in place of this screen.
                    if(!m_windows_net_session.IsHost)
                    {
                        if((ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_link ||
                            ScreenManager.PartyGlobal.m_network_type == EvPartyGlobal.EvPartyNetworkType.XBOX_live)
                           &&m_windows_net_session.GetSessionState()==NetworkSessionState.Ended)
                        {
                            m_windows_net_session.ShutDown(Resource.ErrorDisconnected);
                            EvLoadingScreen.Load(
                                this.ScreenManager,
                                true,
                                new EvGameScreen[2] { new EvMusicalBackgroundScreen("MenuBG"), new EvPPMainMenuScreen(this.ScreenManager) });
                        }
                    }
                    else
                    {
                        // The host expects game type times two minus one connections, that is
                        // every player except itself: a game type of 2 expects 3. Any other count,
                        // lower or higher, makes it show ErrorClientEndedSession, shut down and
                        // return to the main menu. Unlike the client branch, this check does not
                        // depend on the network type.
                        if((int)ScreenManager.PartyGlobal.m_game_type*2-1 != m_windows_net_session.ConnectionCount)
                        {
                            IEvMessageDisplay l_message_display = (IEvMessageDisplay)ScreenManager.Game.Services.GetService(typeof(IEvMessageDisplay));
                            l_message_display.DisplayMessage(Resource.ErrorClientEndedSession);
                            m_windows_net_session.ShutDown(Resource.ErrorClientEndedSession);
                            EvLoadingScreen.Load(
                                this.ScreenManager,
                                true,
                                new EvGameScreen[2] { new EvMusicalBackgroundScreen("MenuBG"), new EvPPMainMenuScreen(this.ScreenManager) });
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Updates the input.
        /// </summary>
        public override void UpdateInput(EvGameScreenInputState an_input_state)
        {
            // Any of the three triggers closes the screen; the countdown is reset first so it
            // starts again from PUSH_A_TIMER.
            if (an_input_state.MenuSelect ||
                an_input_state.MouseClic ||
                m_remaining_auto_push < 0f)
            {
                //Relance de l'audo push
                m_remaining_auto_push = PUSH_A_TIMER;
                ExitScreen();
            }

            // The countdown drops by GameTimer's elapsed game time on every input update, even
            // right after ExitScreen was requested. Starting from 10, it closes the screen on the
            // first update after about ten seconds.
            m_remaining_auto_push -= (float)GameTimer.ElapsedGameTime.TotalSeconds;
        }


        #endregion Methodes

    }
    #endregion EvPPIntermediateLoadingScreen

}
