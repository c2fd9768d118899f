/*
 * Runs the pétanque pre-game selection, in which players pick a character, clothes and ball one
 * player at a time before gameplay loads. LoadContent builds a character menu and a ball menu for
 * each player into two parallel lists, which Update and Draw walk together. UpdateInput sends
 * input only to the first player whose character or ball is not ready, and a cancel steps back one
 * stage or quits when nothing is selected. Once every pair is ready, the choices go into
 * PartyGlobal.selected_character_array and a loading screen brings up gameplay with a tutorial
 * screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvCameras;
using Evolution.EvGame.EvParty;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvHelpers;
using Evolution.EvInput;
using System.IO;
namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    // Carrousel screen for Petanque Game
    internal class EvPPCharacterSelectScreen : EvGameScreen
    {
        // List of all the menu entry of this screens,
        protected List<EvPPCharacterSelectMenuScreen> m_characters_list = new List<EvPPCharacterSelectMenuScreen>();
        /// <summary>
        /// Parallel to m_characters_list: position i in both lists belongs to the same player.
        /// Draw, Update and UpdateInput rely on this when they index m_ball_list with a character
        /// position.
        /// </summary>
        protected List<EvBallSelectMenuScreen> m_ball_list = new List<EvBallSelectMenuScreen>();

        /// <summary>
        /// Set when every player is ready and the gameplay load is requested. Later UpdateInput
        /// calls then neither copy the selections again nor start a second load.
        /// </summary>
        protected bool m_game_started;

        // The texture of the background
        private Texture2D m_background_texture;
        /// <summary>
        /// Asset name under the 2D texture directory, kept from the constructor because the texture
        /// is only loaded in LoadContent.
        /// </summary>
        private string m_texture_name;
        private Vector3 m_camera_position = new Vector3(0, 0, 500);

        #region Content


        protected ContentManager m_content;

        #endregion

        #region Constructor/Destructor

        // Constructor
        public EvPPCharacterSelectScreen(string a_texture_name)
        {
            // The camera is switched to orthographic and aimed at the origin from
            // m_camera_position. Depth testing and writing are turned on as soon as the screen is
            // constructed, ahead of LoadContent.
            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.CAMERA_ORTHO, false);
            EvCameraManager.TargetPosition = new Vector3(0, 0, 0);
            EvCameraManager.Position = m_camera_position;

            m_game_started = false;
            Evolution.Device.RenderState.DepthBufferEnable = true;
            Evolution.Device.RenderState.DepthBufferWriteEnable = true;
            m_texture_name = a_texture_name;
        }

        /// <summary>
        /// Player indices are split across the lists, with the even ones first and then the odd
        /// ones. For a_player_count 4 the lists hold indices 0, 2, 1, 3 in that order; for 6 they
        /// hold 0, 2, 4, 1, 3, 5. Each character menu is added together with its ball menu, so both
        /// lists stay the same length.
        /// </summary>
        protected virtual void CreatePlayers(int a_player_count)
        {
            for (int i = 0; i < a_player_count / 2; ++i)
            {
                // Add the character selection menu.
                EvPPCharacterSelectMenuScreen characters_screen = new EvPPCharacterSelectMenuScreen(ResourcePetanque.SelectCharacter, i * 2, m_content, ScreenManager);
                characters_screen.LoadContent();
                m_characters_list.Add(characters_screen);

                EvBallSelectMenuScreen ball_screen = new EvBallSelectMenuScreen(i * 2, m_content, ScreenManager);
                ball_screen.LoadContent();
                m_ball_list.Add(ball_screen);
            }

            for (int i = 0; i < a_player_count / 2; ++i)
            {
                // Add the character selection menu.
                EvPPCharacterSelectMenuScreen characters_screen = new EvPPCharacterSelectMenuScreen(ResourcePetanque.SelectCharacter, i * 2 + 1, m_content, ScreenManager);
                characters_screen.LoadContent();
                m_characters_list.Add(characters_screen);

                EvBallSelectMenuScreen ball_screen = new EvBallSelectMenuScreen(i * 2 + 1, m_content, ScreenManager);
                ball_screen.LoadContent();
                m_ball_list.Add(ball_screen);
            }

            // A new name array with one slot per player replaces the one on the shared party
            // state.
            ScreenManager.PartyGlobal.m_networked_player_name = new string[a_player_count];
            for (int i = 0; i < ScreenManager.PartyGlobal.m_networked_player_name.Length; i++)
            {
                ScreenManager.PartyGlobal.m_networked_player_name[i] = null;
            }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Forwards the flag to every character menu. LoadContent calls it with false once the
        /// menus exist.
        /// </summary>
        protected void DisableOrdiOption(bool a_disable)
        {
            for (int i = 0; i < m_characters_list.Count; ++i)
            {
                m_characters_list[i].DisableOrdi(a_disable);
            }
        }

        // Draw
        public override void Draw(GameTime a_game_time)
        {
            // Draw the background
            Viewport l_viewport = ScreenManager.GraphicsDevice.Viewport;
            // TransitionAlpha is used as the same grey level on all three channels. The background
            // therefore darkens toward black during transitions instead of becoming transparent.
            byte l_color = TransitionAlpha;
            SpriteBatch l_sprite_batch = ScreenManager.ScreensSpriteBatch;
            Rectangle l_rectangle = new Rectangle(0, 0, l_viewport.Width, l_viewport.Height);
            Rectangle l_source_rectangle = new Rectangle(0, 0, m_background_texture.Width, m_background_texture.Height);
            // On viewports narrower than 16:10, the source is cropped equally on both sides so the
            // background stretched over the whole viewport keeps its proportions.
            EvMathHelper.CropSourceRectangleAccordingToRatio(ref l_source_rectangle);

            l_sprite_batch.Begin();
            l_sprite_batch.Draw(m_background_texture, l_rectangle, l_source_rectangle, new Color(l_color, l_color, l_color));
            l_sprite_batch.End();

            // A player's ball menu is drawn only once that character is Ready. It is drawn before
            // the character menu, so the character menu appears on top.
            for (int i = 0; i < m_characters_list.Count; ++i)
            {
                // Draw the ball.
                if (m_characters_list[i].Ready)
                {
                    m_ball_list[i].Draw(a_game_time);
                }

                m_characters_list[i].Draw(a_game_time);
            }
        }

        // Fill the player array
        protected void FillInCharactersAndBallsArray()
        {
            // Stays 1 when the game type is not Single, Double or Triple; in that case only slot 0
            // is filled, from the first pair.
            int l_character_count = 1;
            switch (ScreenManager.PartyGlobal.m_game_type)
            {
                case EvPartyGlobal.EvPartyGameType.Single:
                    l_character_count = 2;
                    break;

                case EvPartyGlobal.EvPartyGameType.Double:
                    l_character_count = 4;
                    break;

                case EvPartyGlobal.EvPartyGameType.Triple:
                    l_character_count = 6;
                    break;
            }

            if (l_character_count == 1)
            {
                ScreenManager.PartyGlobal.selected_character_array[0] = new EvPartyGlobal.EvPartySelectedCharacterAndBall(m_characters_list[0].SelectedCharacterName, m_ball_list[0].SelectedBallName, m_characters_list[0].SelectedClothesArray, m_characters_list[0].SelectedHuman, m_characters_list[0].SelectedDifficulty);
            }
            else
            {
                // Slot i receives list position i. With the ordering from CreatePlayers, a Double
                // game fills slots 0 to 3 from the menus built for indices 0, 2, 1 and 3.
                for (int i = 0; i < l_character_count; ++i)
                {
                    ScreenManager.PartyGlobal.selected_character_array[i] = new EvPartyGlobal.EvPartySelectedCharacterAndBall(m_characters_list[i].SelectedCharacterName, m_ball_list[i].SelectedBallName, m_characters_list[i].SelectedClothesArray, m_characters_list[i].SelectedHuman, m_characters_list[i].SelectedDifficulty);
                }
            }
        }

        public override void LoadContent()
        {
            // An existing manager is reused when LoadContent runs again on the same screen.
            if (m_content == null)
            {
                m_content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            m_background_texture = m_content.Load<Texture2D>(Path.Combine(EvDirectories.ContentTexture2DDirectory, m_texture_name));
            // This must come after m_content exists, since every menu is built with it. Single,
            // Double and Triple create 2, 4 and 6 players; any other type creates no menus.
            switch (ScreenManager.PartyGlobal.m_game_type)
            {
                case EvPartyGlobal.EvPartyGameType.Single:
                    CreatePlayers(2);
                    break;

                case EvPartyGlobal.EvPartyGameType.Double:
                    CreatePlayers(4);
                    break;

                case EvPartyGlobal.EvPartyGameType.Triple:
                    CreatePlayers(6);
                    break;
            }

            DisableOrdiOption(false);
        }

        // Quit the screen, load the information screen
        public virtual void QuitScreen()
        {
            // Get back to main menu
            EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] { new EvMusicalBackgroundScreen("MenuBG"), new EvPPMainMenuScreen(Evolution.ScreenManager) });
        }

        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);

            // All pairs are updated each frame, not only the one that receives input in
            // UpdateInput.
            for (int i = 0; i < m_characters_list.Count; ++i)
            {
                m_characters_list[i].Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);
                // The ball menu gets the same focus and covered flags as the character menu.
                m_ball_list[i].Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);
            }
        }

        public override void UpdateInput(EvGameScreenInputState an_input_state)
        {
            int l_character_count = 0;
            // Finds the current player: the first list position whose character or ball is not
            // Ready. For example, if player 0 is fully ready and player 1 has only its character
            // ready, the loop stops at 1.
            while (l_character_count < m_characters_list.Count && m_characters_list[l_character_count].Ready && m_ball_list[l_character_count].Ready)
            {
                ++l_character_count;
            }

            if (l_character_count < m_characters_list.Count)
            {
                // A cancel comes from the menu cancel input, from the character menu's mouse
                // cancel, or, once the character is Ready, from the ball menu's mouse cancel. The
                // || operators stop at the first true term, so each mouse check is polled only
                // when the earlier terms are false.
                if (an_input_state.MenuCancel || m_characters_list[l_character_count].UpdateSelectCharacterMouseInput() == EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_CANCEL || m_characters_list[l_character_count].Ready && m_ball_list[l_character_count].UpdateSelectBallMouseInput() == EvBallMenuEntry.EvBallMenuEntryClickable.CLICKABLE_CANCEL)
                {
                    // Quitting happens only when no player has a character Selected; otherwise the
                    // cancel steps back one stage.
                    if (UserWantsToQuit())
                    {
                        QuitScreen();
                    }
                    else
                    {
                        // If the current player has not selected a character yet, the cancel
                        // reopens the previous player's ball choice by clearing its Ready flag and
                        // handing it this input. For player 0 nothing changes here.
                        if (!m_characters_list[l_character_count].Selected)
                        {
                            if (l_character_count > 0)
                            {
                                m_ball_list[l_character_count - 1].Ready = false;
                                m_ball_list[l_character_count - 1].UpdateInput(an_input_state);
                                m_characters_list[l_character_count].IsBeingEdited = false;
                            }
                        }
                        else
                        {
                            // The ball mouse cancel is polled a second time here, and only when it
                            // reports cancel does the player step back. A Ready character goes
                            // back to not Ready, chosen clothes are unchosen, and otherwise the
                            // character is deselected. Any other cancel goes to the character
                            // menu's own input handling.
                            if (m_ball_list[l_character_count].UpdateSelectBallMouseInput() == EvBallMenuEntry.EvBallMenuEntryClickable.CLICKABLE_CANCEL)
                            {
                                if (!m_characters_list[l_character_count].Ready)
                                {
                                    if (!m_characters_list[l_character_count].ClothesChoosen)
                                    {
                                        m_characters_list[l_character_count].Selected = false;
                                    }
                                    else
                                    {
                                        m_characters_list[l_character_count].ClothesChoosen = false;
                                    }
                                }
                                else
                                {
                                    m_characters_list[l_character_count].Ready = false;
                                }
                            }
                            else
                            {
                                m_characters_list[l_character_count].UpdateInput(an_input_state);
                            }
                        }

                        // The cancel sound plays for every step back, but not when the screen
                        // quits.
                        if (Evolution.SoundManager != null)
                        {
                            Evolution.SoundManager.Play2DCue("menuPressB");
                        }
                    }
                }
                else
                {
                    // Without a cancel, input goes to the character menu until that character is
                    // Ready, then to the ball menu.
                    if (!m_characters_list[l_character_count].Ready)
                    {
                        m_characters_list[l_character_count].UpdateInput(an_input_state);
                    }
                    else
                    {
                        m_ball_list[l_character_count].UpdateInput(an_input_state);
                    }
                }
            }
            else
            if (m_ball_list.Count > l_character_count)
            {
                m_ball_list[l_character_count].UpdateInput(an_input_state);
            }
            else
            {
                // Reached only when every character and ball is Ready.
                if (!m_game_started)
                {
                    m_game_started = true;
                    // The selections are copied into PartyGlobal before the gameplay load is
                    // requested.
                    FillInCharactersAndBallsArray();

                    // The tutorial loaded alongside gameplay depends on two things. A connected
                    // gamepad for the default player picks the pad tutorial, otherwise the mouse
                    // one is used. A current culture matching one of the six listed LCIDs picks
                    // the _FR asset.
                    if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                    {
                        if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1036 || // Language is France
                        System.Globalization.CultureInfo.CurrentCulture.LCID == 5132 ||		// Language is Swiss French
                        System.Globalization.CultureInfo.CurrentCulture.LCID == 6156 ||		// Language is Luxembourg French
                        System.Globalization.CultureInfo.CurrentCulture.LCID == 4108 ||		// Language is Monaco French
                        System.Globalization.CultureInfo.CurrentCulture.LCID == 2060 ||		// Language is Belgian French
                        System.Globalization.CultureInfo.CurrentCulture.LCID == 3084)		// Language is Canadian French
                        {
                            EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] { new EvPPGamePlayScreen(null),
                                                 new EvPPIntermediateLoadingScreen("TutPadConfig_FR") } );
                        }
                        else
                        {
                            EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] { new EvPPGamePlayScreen(null),
                                                 new EvPPIntermediateLoadingScreen("TutPadConfig") } );
                        }
                    }
                    else
                    {
                        if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1036 || // Language is France
                        System.Globalization.CultureInfo.CurrentCulture.LCID == 5132 ||		// Language is Swiss French
                        System.Globalization.CultureInfo.CurrentCulture.LCID == 6156 ||		// Language is Luxembourg French
                        System.Globalization.CultureInfo.CurrentCulture.LCID == 4108 ||		// Language is Monaco French
                        System.Globalization.CultureInfo.CurrentCulture.LCID == 2060 ||		// Language is Belgian French
                        System.Globalization.CultureInfo.CurrentCulture.LCID == 3084)		// Language is Canadian French
                        {
                            EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] { new EvPPGamePlayScreen(null),
                                                 new EvPPIntermediateLoadingScreen("TutMouseConfig_FR") } );
                        }
                        else
                        {
                            EvLoadingScreen.Load(ScreenManager, true, new EvGameScreen[] { new EvPPGamePlayScreen(null),
                                                 new EvPPIntermediateLoadingScreen("TutMouseConfig") } );
                        }
                    }

                }
            }
        }

        // Check if the user wants to quit
        protected bool UserWantsToQuit()
        {
            // Starts true and turns false as soon as any character menu is Selected, so an empty
            // list returns true.
            bool l_wants_to_quit = true;

            for (int i = 0; i < m_characters_list.Count; ++i)
            {
                if (m_characters_list[i].Selected)
                {
                    l_wants_to_quit = false;
                }
            }

            return l_wants_to_quit;
        }

        public override void UnloadContent()
        {
            // The lists are emptied and m_content is unloaded but kept, so a later LoadContent
            // reuses it and CreatePlayers appends to empty lists.
            m_characters_list.Clear();
            m_ball_list.Clear();
            m_content.Unload();
        }

        #endregion
    }
}
