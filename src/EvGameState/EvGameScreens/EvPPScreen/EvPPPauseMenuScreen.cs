/*
 * Pause menu for the petanque party that draws a full-screen background texture behind the base
 * pause menu. In single-player the constructor freezes the physics world and adds Options and Help
 * entries, and each entry's callback pushes its own screen. OnCancel runs when the menu is
 * dismissed: it unfreezes physics, restores the party's mouse and gamepad sensitivities
 * (Initialize sets both to 1.0), restarts particles and re-shows the glow when bloom is on.
 * LoadContent must run before Draw, because Draw reads the texture it loads. Confirming quit
 * re-matches the party indexes and loads the main menu over a musical background.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

using Evolution.EvHelpers;
using Evolution.EvInput;

using Evolution.EvGameState.EvGameScreens.EvMenuItem;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvPPPauseMenuScreen : EvPauseMenuScreen
    {
        #region Members

        private Texture2D   m_background_texture;
        private string      m_texture_name;

        #endregion

        public EvPPPauseMenuScreen(NetworkSession a_network_session, string a_texture_name)
            : base(a_network_session)
        {
            // Only single-player gets the extra entries and the physics pause; in other modes the
            // world keeps running while this menu is shown.
            if (Evolution.ScreenManager.PartyGlobal.m_player_type == EvGame.EvParty.EvPartyGlobal.EvPartyPlayerType.Single)
            {
				//added, avoid cheating
				Evolution.PhysicWorld.Pause = true;
				
                // Menu Entries List
                EvMenuEntry help_menu = new EvMenuEntry(ResourcePetanque.OptionsHelp, ResourcePetanque.OptionsHelpState);
                help_menu.m_on_selected_event += OnOptions;
                MenuEntries.Add(help_menu);

                EvMenuEntry help = new EvMenuEntry(ResourcePetanque.Help, ResourcePetanque.HelpState);
                help.m_on_selected_event += OnHelp;
                MenuEntries.Add(help);
            }

            // Saves the texture name background
            m_texture_name = a_texture_name;

            // Stop all the vibrations
            EvGamePadsManager.StopAllVibrations();
        }

        protected override void ConfirmQuitAccepted(object a_sender, EventArgs an_arg)
        {
            // Changes the substitute list
            ScreenManager.PartyGlobal.MatchIndexes();

            // Create loading screens
            EvLoadingScreen.Load(ScreenManager, false, new EvGameScreen[] { 
                new EvMusicalBackgroundScreen("MenuBG"),
                new EvPPMainMenuScreen(ScreenManager) });
        }

        public override void Draw(GameTime a_game_time)
        {
            // Gets parameters
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // TransitionAlpha follows the screen transition, so the background fades in and out
            // together with the menu.
            byte alpha = TransitionAlpha;

            // Gets the sprite batch
            SpriteBatch sprite_batch = ScreenManager.ScreensSpriteBatch;

            // Computes the viewport
            Rectangle viewport_rectangle = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // Computes the rectangle of the texture
            Rectangle src_rectangle = new Rectangle(0, 0, m_background_texture.Width, m_background_texture.Height);

            // Sets the border size
            EvMathHelper.CropSourceRectangleAccordingToRatio(ref src_rectangle);

            // Draws the background
            sprite_batch.Begin();
            // The source rectangle, narrowed in place by the ref call above, is stretched over the
            // whole viewport with the transition alpha.
            sprite_batch.Draw(m_background_texture, viewport_rectangle, src_rectangle, new Color(255, 255, 255, alpha), 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);
            sprite_batch.End();

            base.Draw(a_game_time);
        }

        /// <summary>
        /// Menu navigation uses a neutral sensitivity of 1.0; OnCancel later puts back the party's
        /// own mouse and gamepad values.
        /// </summary>
        public override void Initialize()
        {
            // Initializes the sensitivity for the menu
            EvMouse.Sensitivity = 1.0f;       
            EvGamePadsManager.SetSensitivity(1.0f);
        }

        /// <summary>
        /// Loads graphics content for this screen, using the screen's own ContentManager.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            // The content manager is created only when none exists yet, rooted at the Content
            // folder, and is reused otherwise.
            if (m_content == null)
            {
                m_content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // The texture name given to the constructor is resolved inside the shared 2D texture
            // content directory.
            m_background_texture = m_content.Load<Texture2D>(Path.Combine(EvDirectories.ContentTexture2DDirectory, m_texture_name));
        }

        protected override void OnCancel() 
        {
            base.OnCancel();

            // Initializes the sensitivity for the party
            EvMouse.Sensitivity = ScreenManager.PartyGlobal.m_mouse_sensitivity;
            // These values undo the 1.0 sensitivities set by Initialize, so play resumes with the
            // player's settings.
            EvGamePadsManager.SetSensitivity(ScreenManager.PartyGlobal.m_paddle_sensitivity);

            // Starts the particles
            Evolution evolution = ScreenManager.Game as Evolution;
            evolution.StartParticlesDisplay();

			//added, avoid cheating
			Evolution.PhysicWorld.Pause = false;
			
            // Shows glow effect
            if (Evolution.GlowPostEffect != null && ScreenManager.PartyGlobal.m_bloom_on)
            {
                // Glow is shown again only when the effect exists and the party has bloom turned
                // on.
                Evolution.GlowPostEffect.Visible = true;
            }
        }

        public override void UnloadContent()
        {
            if (m_content != null)
            {
                // Unloading this screen's own manager releases the background texture before the
                // base cleanup runs.
                m_content.Unload();
            }

            base.UnloadContent();
        }

        #region Callbacks

        private void OnOptions(object a_sender, EventArgs an_event_args)
        {
            EvPPOptionsScreen screen = new EvPPOptionsScreen(ScreenManager);
            // The options screen is pushed on top, so the pause menu stays underneath and is
            // reached again when that screen closes.
            ScreenManager.AddScreen(screen);
        }

        private void OnHelp(object a_sender, EventArgs an_event_args)
        {
            // The help screen is pushed above the pause menu in the same way as the options
            // screen.
            EvPPHelpMenuScreen screen = new EvPPHelpMenuScreen(ResourcePetanque.Help);
            ScreenManager.AddScreen(screen);
        }

        #endregion
    }
}
