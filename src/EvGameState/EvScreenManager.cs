/*
 * Manages a stack of game screens as an XNA drawable component, with the last screen in the list
 * on top. Update walks a snapshot from top to bottom, telling each screen whether a higher screen
 * already has focus or covers it, and gives input only to the topmost active screen. Draw renders
 * visible screens bottom first, so upper screens paint over lower ones. Screens added or removed
 * after initialization load or unload their content at once. Earlier ones are loaded in
 * LoadContent, which DrawableGameComponent runs from Initialize.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Diagnostics;
using Evolution.EvHelpers;
using Evolution.EvGame.EvParty;

namespace Evolution.EvGameState
{
    /// <summary>
    /// This class is respnsible make the transition between various game screen (several "states" of the game).
    /// </summary>
    public class EvScreenManager : DrawableGameComponent
    {

        private List<EvGameScreen> m_screens_list = new List<EvGameScreen>();

        /// <summary>
        /// Working copy for Update, so screens can add or remove screens during their own Update
        /// without changing the list being walked.
        /// </summary>
        private List<EvGameScreen> m_screens_to_update_list = new List<EvGameScreen>();

        /// <summary>
        /// One input state shared by all screens; each frame only the screen that takes focus reads
        /// it.
        /// </summary>
        private  EvGameScreenInputState m_input_state = new EvGameScreenInputState();

        private SpriteBatch m_sprite_batch;

        private const string FADE_EFFECT_TEXTURE = "blank";

        private const string FONT_NAME = "Test";

        private const string SECOND_FONT_NAME = "koot";

        private const string A_BUTTON_NAME = "xboxControllerButtonA";
        private const string B_BUTTON_NAME = "xboxControllerButtonB";
        private const string X_BUTTON_NAME = "xboxControllerButtonX";
        private const string Y_BUTTON_NAME = "xboxControllerButtonY";
        private const string LEFT_THUMBSTICK_BUTTON_NAME = "xboxControllerLeftThumbstick_4";
        private const string RIGHT_THUMBSTICK_BUTTON_NAME = "xboxControllerRightThumbstick_UD";

        private const string LEFT_THUMBSTICK_UP_DOWN_BUTTON_NAME = "xboxControllerLeftThumbstick_UD";
        private const string LEFT_THUMBSTICK_LEFT_RIGHT_BUTTON_NAME = "xboxControllerLeftThumbstick_LR";
        private const string MOUSE_MOUVE_NAME = "mouseMove";
        private const string MOUSE_WHEEL_NAME = "mouseWheel";
        private const string MOUSE_LEFT_NAME = "mouseLMB";
        private const string MOUSE_RIGHT_NAME = "mouseRMB";
        private const string MOUSE_MIDDLE_NAME = "mouseWheel";
        private const string ENTER_KEY_NAME = "keyboardENTER";
        private const string ESC_KEY_NAME = "keyboardSPACE";
        private const string SPACE_KEY_NAME = "keyboardSPACE";
        private const string UP_DOWN_KEY_NAME = "keyboardUPDOWN";
        private const string LEFT_RIGHT_KEY_NAME = "keyboardARROWS";
        private const string CTRL_KEY_NAME = "keyboardCTRL";
		
		public const int STATE_BAR_POSITION_Y = 627;

        private bool m_is_initialized;

        private EvPartyGlobal m_party_global = new EvPartyGlobal();



        public EvPartyGlobal PartyGlobal 
        { 
            get 
            {
                return m_party_global; 
            }
            set
            {
                m_party_global = value;
            } 
        }

        public SpriteBatch ScreensSpriteBatch
        {
            get
            {
                return m_sprite_batch;
            }
        }

        public EvScreenManager(Game a_game)  : base(a_game)
        {

        }

        /// <summary>
        /// LoadContent runs here only once the manager is initialized; before that it is left to
        /// the manager's LoadContent. IsExiting is cleared so a screen that exited earlier can be
        /// added again.
        /// </summary>
        public void AddScreen(EvGameScreen a_screen)
        {
            a_screen.ScreenManager = this;
            a_screen.IsExiting = false;
            if (m_is_initialized)
            {
                a_screen.LoadContent();
            }
            m_screens_list.Add(a_screen);
            a_screen.Initialize();
        }

       
        /// <summary>
        /// List order is bottom to top, so later screens draw over earlier ones. Hidden screens are
        /// skipped here but are still updated.
        /// </summary>
        public override void Draw(GameTime a_game_time)
        {


            foreach(EvGameScreen screen in m_screens_list)
            {
                if (screen.ScreenState == EvScreenState.Hidden)
                    continue;

                screen.Draw(a_game_time);
            }

            base.Draw(a_game_time);
        }
       

        /// <summary>
        /// Nulling the batch lets both UnloadContent and Dispose run without disposing it twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_sprite_batch != null)
                {
                    m_sprite_batch.Dispose();
                    m_sprite_batch = null;
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Covers the whole viewport with black at an_alpha, expected in 0..255. It needs the
        /// sprite batch created in LoadContent.
        /// </summary>
        public void FadeToBlack(int an_alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;
            m_sprite_batch.Begin();
            m_sprite_batch.Draw(Evolution.GlobalResourcesManager.BlankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, (byte)an_alpha));
            m_sprite_batch.End();
        }

        public EvGameScreen[] GetScreens()
        {
            return m_screens_list.ToArray();
        }

       

        public override void Initialize()
        {
            base.Initialize();
            m_is_initialized = true;
        }

        /// <summary>
        /// The batch is created only if missing, so a reload after UnloadContent gets a new one.
        /// Screens added before initialization get their content loaded here.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            if (m_sprite_batch == null)
                m_sprite_batch = new SpriteBatch(Game.GraphicsDevice);

            foreach (EvGameScreen screen in m_screens_list)
            {
                screen.LoadContent();
            }
        }

         /// <summary>
         /// Also removing the screen from the update list keeps a screen removed mid-Update from
         /// being updated later in the same frame. Content is unloaded only once the manager is
         /// initialized, matching AddScreen.
         /// </summary>
         public void RemoveScreen(EvGameScreen a_screen)
        {
            if (m_is_initialized)
            {
                a_screen.UnloadContent();
            }

            m_screens_list.Remove(a_screen);
            m_screens_to_update_list.Remove(a_screen);
        }


         protected override void UnloadContent()
         {
             foreach(EvGameScreen screen in m_screens_list)
             {
                 screen.UnloadContent();
             }

             if (m_sprite_batch != null)
             {
                 m_sprite_batch.Dispose();
                 m_sprite_batch = null;
             }
             base.UnloadContent();
         }

         public override void Update(GameTime a_game_time)
         {
             m_screens_to_update_list.Clear();

             foreach(EvGameScreen screen in m_screens_list)
             {
                 m_screens_to_update_list.Add(screen);
             }

             bool other_screen_has_focus = false;
             bool covered_by_another_screen = false;

             // Walks from the end of the list, the top, downward. With a game screen under an
             // active popup, the popup gets (false, false) and the input, then the game screen
             // gets focus true but covered false, so it stays visible under the popup.
             while (m_screens_to_update_list.Count > 0)
             {
                 EvGameScreen current_screen = m_screens_to_update_list[m_screens_to_update_list.Count - 1];
                 m_screens_to_update_list.RemoveAt(m_screens_to_update_list.Count - 1);

                 current_screen.Update(a_game_time, other_screen_has_focus, covered_by_another_screen);

                 // Only screens transitioning on or active claim focus or cover. The first such
                 // screen takes focus but reads input only when fully Active. Any such screen that
                 // is not a popup marks every screen below it as covered.
                 if ((current_screen.ScreenState == EvScreenState.TransitionOn) ||
                     (current_screen.ScreenState == EvScreenState.Active))
                 {
                     if (!other_screen_has_focus)
                     {
                         if (current_screen.ScreenState == EvScreenState.Active)
                         {
                             current_screen.UpdateInput(m_input_state);
                         }
                         other_screen_has_focus = true;
                     }
                     if (!current_screen.IsPopup)                     
                         covered_by_another_screen = true;                     
                 }
             }            

             base.Update(a_game_time);
        }

         /// <summary>
         /// Writes the type names of all screens, bottom to top, as one comma-separated trace line.
         /// </summary>
         private void TraceDebugScreens()
         {
             List<string> screen_names = new List<string>();

             foreach (EvGameScreen screen in m_screens_list)
             {
                 screen_names.Add(screen.GetType().Name);
             }

             Trace.WriteLine(string.Join(", ", screen_names.ToArray()));
         }
    }
}
