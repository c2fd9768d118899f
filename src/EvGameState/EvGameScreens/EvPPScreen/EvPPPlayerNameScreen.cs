/*
 * Screen where the player types a name before hosting a multiplayer party. While the screen has
 * focus, Update reads the keyboard directly and compares it with the previous frame's state, so
 * each key press adds or removes one character. Update also draws the name with a blinking cursor.
 * UpdateInput confirms or cancels through menu input or mouse clicks on the OK and cancel areas.
 * Confirming with a non-empty name stores it in PartyGlobal and opens the multiplayer screen as
 * host.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Evolution.EvGameState.EvGameScreens;
using Evolution.EvGame.EvParty;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvInput;
using static Evolution.EvGraphics.EvFont;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvPPPlayerNameScreen : EvMenuScreen
    {
        public EvPPPlayerNameScreen()
            : base(string.Empty)
        {
        }
        /// <summary>
        /// Pairs of key name and the text added to the name. Some digit keys add symbols rather
        /// than the digit. The typing loop reads every row.
        /// </summary>
        public string[,] KeyConvert = 
        {	// Keyboard Key, Converted Key
	        {Keys.D0.ToString(), "0"},
	        {Keys.D1.ToString(), ")"},
	        {Keys.D2.ToString(), "@"},
	        {Keys.D3.ToString(), "#"},
	        {Keys.D4.ToString(), "$"},
	        {Keys.D5.ToString(), "*"},
	        {Keys.D6.ToString(), "("},
	        {Keys.D7.ToString(), "8"},
	        {Keys.D8.ToString(), "9"},
	        {Keys.D9.ToString(), "8"},
	        {Keys.NumPad0.ToString(), "0"},  
	        {Keys.NumPad1.ToString(), "1"},    
	        {Keys.NumPad2.ToString(), "2"},    
	        {Keys.NumPad3.ToString(), "3"},    
	        {Keys.NumPad4.ToString(), "4"},    
	        {Keys.NumPad5.ToString(), "5"},    
	        {Keys.NumPad6.ToString(), "6"},    
	        {Keys.NumPad7.ToString(), "7"},    
	        {Keys.NumPad8.ToString(), "8"},   
	        {Keys.NumPad9.ToString(), "9"},
            {Keys.A.ToString(), "A"},
	        {Keys.B.ToString(), "B"},	
	        {Keys.C.ToString(), "C"},	
            {Keys.D.ToString(), "D"},
	        {Keys.E.ToString(), "E"},	
            {Keys.F.ToString(), "F"},
	        {Keys.G.ToString(), "G"},	
            {Keys.H.ToString(), "H"},
	        {Keys.I.ToString(), "I"},	
            {Keys.J.ToString(), "J"},
	        {Keys.K.ToString(), "K"},	
            {Keys.L.ToString(), "L"},
	        {Keys.M.ToString(), "M"},	
            {Keys.N.ToString(), "N"},
	        {Keys.O.ToString(), "O"},	
            {Keys.P.ToString(), "P"},
	        {Keys.Q.ToString(), "Q"},	
            {Keys.R.ToString(), "R"},
	        {Keys.S.ToString(), "S"},	
            {Keys.T.ToString(), "T"},
	        {Keys.U.ToString(), "U"},	
            {Keys.V.ToString(), "V"},
	        {Keys.W.ToString(), "W"},	
            {Keys.X.ToString(), "X"},
	        {Keys.Y.ToString(), "Y"},	
            {Keys.Z.ToString(), "Z"},		
	        {Keys.OemMinus.ToString(), "_"},   
	        {Keys.Space.ToString(), " "},
        };

        /// <summary>
        /// Once the name reaches 13 characters it takes no new ones, but backspace still works at
        /// the limit.
        /// </summary>
        private const int MAX_PLAYER_NAME_LENGTH = 13;
        /// <summary>
        /// Seconds for each half of the cursor blink cycle.
        /// </summary>
        private const float BLINK_TIME = 0.5f;
        private const float FONT_SIZE = 2.0f;

        private string m_player_name;
        /// <summary>
        /// Keyboard state of the last focused frame, used so that a held key is added only once.
        /// </summary>
        private KeyboardState m_old_key_state;
        private Keys[] m_key_map;
        private float m_blink_timer;

        public override void Initialize()
        {
            // Editing starts from the name already stored, so returning to this screen shows the
            // previous name.
            m_player_name = ScreenManager.PartyGlobal.m_player_name;
        }

        public override void UpdateInput(EvGameScreenInputState an_input_state)
        {
            if (an_input_state.MenuSelect || (m_clickable_ok.Contains(EvMouse.MousePos) && EvMouse.LeftButtonJustReleased))
            {
                // An empty name blocks confirmation, so select does nothing until at least one
                // character is typed.
                if (m_player_name.Length > 0)
                {
                    if (Evolution.SoundManager != null)
                    {
                        Evolution.SoundManager.Play2DCue("menuPressA");
                    }

                    ScreenManager.PartyGlobal.m_player_name = m_player_name;
                    EvPPMultiplayerScreen petanque_multiplayer_screen = new EvPPMultiplayerScreen();
                    ScreenManager.AddScreen(petanque_multiplayer_screen);
                    // Confirming here also marks this player as the host.
                    ScreenManager.PartyGlobal.m_player_type = EvPartyGlobal.EvPartyPlayerType.Host;
                }
            }
            else if (an_input_state.MenuCancel || (m_clickable_cancel.Contains(EvMouse.MousePos) && EvMouse.LeftButtonJustReleased))
            {
                if (Evolution.SoundManager != null)
                {
                    Evolution.SoundManager.Play2DCue("menuPressB");
                }

                // Cancel leaves the stored name untouched, and any typed changes are dropped.
                ExitScreen();
            }
        }

        public override void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            base.Update(a_game_time, an_other_screen_has_focus, a_covered_by_another_screen);

            // Typing is ignored while another screen has focus or covers this one, and the old key
            // state is not refreshed then either.
            if (!an_other_screen_has_focus && !a_covered_by_another_screen)
            {
                KeyboardState new_state = EvKeyboard.CurrentState;

                // Backspace acts only on the frame it goes down, so it removes one character per
                // press.
                if (new_state.IsKeyDown(Keys.Back) && (m_old_key_state.IsKeyUp(Keys.Back)))
                {
                    if (m_player_name.Length > 0)
                    {
                        m_player_name = m_player_name.Substring(0, m_player_name.Length - 1);

                        if (Evolution.SoundManager != null)
                        {
                            Evolution.SoundManager.Play2DCue("upAndDown");
                        }
                    }
                }

                if (m_player_name.Length < MAX_PLAYER_NAME_LENGTH)
                {
                    m_key_map = new_state.GetPressedKeys();

                    foreach (Keys key in m_key_map)
                    {
                        // The bound follows the number of rows in KeyConvert.
                        for (int i = 0; i < KeyConvert.GetLength(0); i++)
                        {
                            // A key counts only if it was up in the stored old state. The match is
                            // on the key's name, so letters come out upper case whatever the shift
                            // state.
                            if (key.ToString() == KeyConvert[i, 0] && m_old_key_state.IsKeyUp(key))
                            {
                                m_player_name += KeyConvert[i, 1];

                                if (Evolution.SoundManager != null)
                                {
                                    Evolution.SoundManager.Play2DCue("upAndDown");
                                }

                                // Stop at the first matching row. Keys with no row add nothing.
                                break;
                            }
                        }
                    }
                }

                m_old_key_state = new_state;
                string player_name_draw_text =  m_player_name;

                // The cursor shows while the timer is past 0.5 s. Past 1.0 s the timer is reset,
                // but the cursor still draws this frame: at 1.02 s the timer goes to 0 and the
                // underscore is still appended.
                if (m_blink_timer > BLINK_TIME)
                {
                    if (m_blink_timer > BLINK_TIME + BLINK_TIME)
                    {
                        m_blink_timer = 0;
                    }

                    player_name_draw_text += "_";
                }

                // Drawn at a fixed spot in the selected-entry colour, with the alpha channel taken
                // from TransitionAlpha.
                Evolution.FontManager.DrawString(player_name_draw_text, new Vector2(290,360), new Color(EvMenuEntry.SELECTED_ENTRY_COLOR.R, 
                    EvMenuEntry.SELECTED_ENTRY_COLOR.G, EvMenuEntry.SELECTED_ENTRY_COLOR.B, 
                    TransitionAlpha), EvFontAlignment.TopLeft, 0, FONT_SIZE);

                // The timer advances after drawing, so the cursor shown lags the elapsed time by
                // one frame.
                m_blink_timer += (float)a_game_time.ElapsedGameTime.TotalSeconds;
            }
        }

        public override void Draw(GameTime a_game_time)
        {
            base.Draw(a_game_time);
        }
    }
}
