/*
 * Loads the two screen fonts and the button, key, mouse, checkbox, slider and list-arrow textures
 * through one ContentManager, and hands them out through read-only properties. LoadContent must
 * run before any property is read, since every field stays null until then, and UnloadContent
 * releases what the manager loaded. The A, B, X, Y and left-stick direction properties check on
 * each read whether the default player's gamepad is connected. They return the gamepad icon if so
 * and a mouse or keyboard icon otherwise, so prompts switch as soon as a pad is plugged in or
 * removed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Microsoft.Xna.Framework.Content;
using System.Runtime.CompilerServices;
using Evolution.EvInput;
using Evolution.EvHelpers;
using Evolution.EvGame.EvParty;

namespace Evolution.EvResources
{
    public class EvGlobalResourcesManager
    {
        // Constantes
        private const string FADE_EFFECT_TEXTURE = "blank";

        /// <summary>
        /// Asset names are joined at load time to the content directories from EvDirectories, and
        /// each must match a compiled asset or the ContentManager load throws.
        /// </summary>
        private const string FONT_NAME = "Test";
        private const string SECOND_FONT_NAME = "koot";

        /// <summary>
        /// Gamepad icon names, loaded from the buttons directory.
        /// </summary>
        private const string A_BUTTON_NAME = "xboxControllerButtonA";
        private const string B_BUTTON_NAME = "xboxControllerButtonB";
        private const string X_BUTTON_NAME = "xboxControllerButtonX";
        private const string Y_BUTTON_NAME = "xboxControllerButtonY";
        private const string LEFT_THUMBSTICK_BUTTON_NAME = "xboxControllerLeftThumbstick_4";
        private const string RIGHT_THUMBSTICK_BUTTON_NAME = "xboxControllerRightThumbstick_UD";
        private const string LEFT_THUMBSTICK_UP_DOWN_BUTTON_NAME = "xboxControllerLeftThumbstick_UD";
        private const string LEFT_THUMBSTICK_LEFT_RIGHT_BUTTON_NAME = "xboxControllerLeftThumbstick_LR";

        /// <summary>
        /// Mouse and keyboard icon names, used both directly and as fallbacks when no pad is
        /// connected.
        /// </summary>
        private const string MOUSE_MOUVE_NAME = "mouseMove";
        private const string MOUSE_WHEEL_NAME = "mouseWheel";
        private const string MOUSE_LEFT_NAME = "mouseLMB";
        private const string MOUSE_RIGHT_NAME = "mouseRMB";
        private const string MOUSE_MIDDLE_NAME = "mouseMMB";

        private const string ENTER_KEY_NAME = "keyboardENTER";
        private const string ESC_KEY_NAME = "keyboardESC";
        private const string SPACE_KEY_NAME = "keyboardSPACE";
        private const string UP_DOWN_KEY_NAME = "keyboardUPDOWN";
        private const string LEFT_RIGHT_KEY_NAME = "keyboardLEFTRIGHT";
        private const string CTRL_KEY_NAME = "keyboardCTRL";

        private const string CHECK_ON_NAME = "checkbox_on";
        private const string CHECK_OFF_NAME = "checkbox_off";

        /// <summary>
        /// SliderBackground's size sets the slider's drawn size and hit area in EvSliderMenuEntry,
        /// and SliderButton's width centres its knob.
        /// </summary>
        private const string SLIDER_BACKGROUND_NAME = "slider";
        private const string SLIDER_BUTTON_NAME = "ptite_boule";

        private const string LEFT_ARROW_LIST_BUTTON_NAME = "boxarrow_left";
        private const string RIGHT_ARROW_LIST_BUTTON_NAME = "boxarrow_right";

        // Sprite fonts
        private SpriteFont m_sprite_font;
        private SpriteFont m_second_font;

        // Icones
        #region Textures
        private Texture2D m_blank_texture = null;

        private Texture2D m_A_button;
        private Texture2D m_enter_key;

        private Texture2D m_esc_key;
        private Texture2D m_space_key;

        private Texture2D m_up_down_key;

        private Texture2D m_B_button;
        private Texture2D m_X_button;
        private Texture2D m_Y_button;
        private Texture2D m_ctrl_key;
        private Texture2D m_left_right_key;

        private Texture2D m_left_thumbstick_button;
        private Texture2D m_left_thumbstick_up_down_button;
        private Texture2D m_left_thumbstick_left_right_button;
        private Texture2D m_right_thumbstick_button;

        private Texture2D m_mouse_move;
        private Texture2D m_mouse_left;
        private Texture2D m_mouse_middle;
        private Texture2D m_mouse_right;
        private Texture2D m_mouse_wheel;

        private Texture2D m_check_on;
        private Texture2D m_check_off;

        private Texture2D m_slider_background;
        private Texture2D m_slider_button;

        private Texture2D m_left_arrow_list_button;
        private Texture2D m_right_arrow_list_button;

        /// <summary>
        /// Created on the first LoadContent from the game's services and kept afterwards; every
        /// asset here is loaded through it, so its Unload frees them together.
        /// </summary>
        private ContentManager m_content_manager = null;
        #endregion

        #region Propriétés
        public Texture2D CheckOn
        {
            get { return m_check_on; }
        }

        public Texture2D CheckOff
        {
            get { return m_check_off; }
        }

        public Texture2D SliderBackground
        {
            get { return m_slider_background; }
        }

        public Texture2D SliderButton
        {
            get { return m_slider_button; }
        }

        public Texture2D LeftArrowListButton
        {
            get { return m_left_arrow_list_button; }
        }

        public Texture2D RightArrowListButton
        {
            get { return m_right_arrow_list_button; }
        }

        public Texture2D CtrlKey
        {
            get { return m_ctrl_key; }
        }

        public Texture2D EnterKey
        {
            get { return m_enter_key; }
        }

        public Texture2D EscKey
        {
            get { return m_esc_key; }
        }

        public Texture2D SpaceKey
        {
            get { return m_space_key; }
        }

        public Texture2D UpDownKey
        {
            get { return m_up_down_key; }
        }

        /// <summary>
        /// Connected is read on every access, so the icon follows the pad state at draw time;
        /// without a pad, A is shown as the left mouse button.
        /// </summary>
        public Texture2D AButton
        {
            get 
            {
                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    return m_A_button;
                }
                else
                {
                    return m_mouse_left;
                }
            }
        }

        /// <summary>
        /// Loaded from FADE_EFFECT_TEXTURE in the texture directory and returned without any
        /// gamepad check.
        /// </summary>
        public Texture2D BlankTexture
        {
            get { return m_blank_texture; }
        }

        /// <summary>
        /// Without a pad, B falls back to the right mouse button.
        /// </summary>
        public Texture2D BButton
        {
            get 
            {
                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    return m_B_button;
                }
                else
                {
                    return m_mouse_right;
                }
            }
        }

        /// <summary>
        /// Without a pad, X falls back to the space key.
        /// </summary>
        public Texture2D XButton
        {
            get 
            {
                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    return m_X_button;
                }
                else
                {
                    return m_space_key;
                }
            }
        }

        /// <summary>
        /// Without a pad, Y falls back to the middle mouse button.
        /// </summary>
        public Texture2D YButton
        {
            get 
            {
                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    return m_Y_button;
                }
                else
                {
                    return m_mouse_middle;
                }
            }
        }

        /// <summary>
        /// No fallback here: the gamepad icon is returned whether or not a pad is connected, as
        /// with RightThumbstickButton.
        /// </summary>
        public Texture2D LeftThumbstickButton
        {
            get { return m_left_thumbstick_button; }
        }

        /// <summary>
        /// Without a pad, the up/down keyboard icon replaces the stick's up/down icon.
        /// </summary>
        public Texture2D LeftThumbstickUpDownButton
        {
            get 
            {
                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    return m_left_thumbstick_up_down_button;
                }
                else
                {
                    return m_up_down_key;
                }
            }
        }

        /// <summary>
        /// Without a pad, the left/right keyboard icon replaces the stick's left/right icon.
        /// </summary>
        public Texture2D LeftThumbstickLeftRightButton
        {
            get 
            {
                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    return m_left_thumbstick_left_right_button;
                }
                else
                {
                    return m_left_right_key;
                }
                
            }
        }

        public Texture2D RightThumbstickButton
        {
            get { return m_right_thumbstick_button; }
        }

        /// <summary>
        /// Direct access to the mouse icons, independent of gamepad state, unlike the switching
        /// properties above.
        /// </summary>
        public Texture2D MouseLeft
        {
            get { return m_mouse_left; }
        }

        public Texture2D MouseMiddle
        {
            get { return m_mouse_middle; }
        }

        public Texture2D MouseRight
        {
            get { return m_mouse_right; }
        }

        public Texture2D MouseMove
        {
            get { return m_mouse_move; }
        }

        public Texture2D MouseWheel
        {
            get { return m_mouse_wheel; }
        }

        /// <summary>
        /// EvSliderMenuEntry measures its label with one of these two fonts, chosen by font index 0
        /// or 1.
        /// </summary>
        public SpriteFont ScreensFont
        {
            get { return m_sprite_font; }
        }

        public SpriteFont ScreensSecondFont
        {
            get { return m_second_font; }
        }
        #endregion

        #region Constructeur/Destructeur
        /// <summary>
        /// Does no loading, so every field stays null until LoadContent.
        /// </summary>
        public EvGlobalResourcesManager()
        {
        }
        #endregion

        #region Methods
        public void LoadContent()
        {
            // A second call reuses the existing manager; XNA's ContentManager caches assets by
            // name, so repeated loads hand back the instances it already holds.
            if (m_content_manager == null)
            {
                m_content_manager = new ContentManager(Evolution.ScreenManager.Game.Services);
            }

            // SpriteFont
            m_sprite_font = m_content_manager.Load<SpriteFont>(Path.Combine(EvDirectories.ContentFontDirectory, FONT_NAME));
            // Both fonts come from the font directory; everything after this comes from the
            // texture directories.
            m_second_font = m_content_manager.Load<SpriteFont>(Path.Combine(EvDirectories.ContentFontDirectory, SECOND_FONT_NAME));
            
            //Textures
            m_blank_texture = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureDirectory, FADE_EFFECT_TEXTURE));

            // Icones
            m_A_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, A_BUTTON_NAME));
            // Gamepad face-button icons, paired with mouse or key icons through the switching
            // properties.
            m_B_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, B_BUTTON_NAME));
            m_X_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, X_BUTTON_NAME));
            m_Y_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, Y_BUTTON_NAME));

            m_left_thumbstick_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, LEFT_THUMBSTICK_BUTTON_NAME));
            m_left_thumbstick_up_down_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, LEFT_THUMBSTICK_UP_DOWN_BUTTON_NAME));
            m_left_thumbstick_left_right_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, LEFT_THUMBSTICK_LEFT_RIGHT_BUTTON_NAME));
            m_right_thumbstick_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, RIGHT_THUMBSTICK_BUTTON_NAME));

            // Mouse icons serve both as direct properties and as the fallbacks for A, B and Y.
            m_mouse_move = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, MOUSE_MOUVE_NAME));
            m_mouse_wheel = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, MOUSE_WHEEL_NAME));
            m_mouse_left = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, MOUSE_LEFT_NAME));
            m_mouse_right = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, MOUSE_RIGHT_NAME));
            m_mouse_middle = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, MOUSE_MIDDLE_NAME));

            // Keyboard icons: space, up/down and left/right double as the fallbacks for X and the
            // left stick.
            m_enter_key = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, ENTER_KEY_NAME));
            m_esc_key = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, ESC_KEY_NAME));
            m_space_key = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, SPACE_KEY_NAME));
            m_up_down_key = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, UP_DOWN_KEY_NAME));
            m_left_right_key = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, LEFT_RIGHT_KEY_NAME));
            m_ctrl_key = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, CTRL_KEY_NAME));
            
            // Check
            m_check_on = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, CHECK_ON_NAME));
            // Checkbox states are exposed only through CheckOn and CheckOff, with no gamepad
            // switching.
            m_check_off = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, CHECK_OFF_NAME));

            // Slider
            m_slider_background = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, SLIDER_BACKGROUND_NAME));
            // The slider knob comes from the 2D texture directory, unlike its background and the
            // other icons, which use the buttons directory.
            m_slider_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTexture2DDirectory, SLIDER_BUTTON_NAME));

            // Liste
            m_left_arrow_list_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, LEFT_ARROW_LIST_BUTTON_NAME));
            m_right_arrow_list_button = m_content_manager.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureButtonsDirectory, RIGHT_ARROW_LIST_BUTTON_NAME));

            // Both helpers receive the same content manager, so anything they load through it
            // shares its lifetime and is freed by UnloadContent.
            EvPartyAnimationHelper animation_helper = new EvPartyAnimationHelper(m_content_manager);
            EvSkinnedModelHelper model_helper = new EvSkinnedModelHelper(m_content_manager);
        }

        /// <summary>
        /// Requires a prior LoadContent, since the manager is only created there. XNA's Unload
        /// disposes the fonts and textures held here, so LoadContent must run again before they are
        /// drawn.
        /// </summary>
        internal void UnloadContent()
        {
            m_content_manager.Unload();
        }
        #endregion
    }
}
