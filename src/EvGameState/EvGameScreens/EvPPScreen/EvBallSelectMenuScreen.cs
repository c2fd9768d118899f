/*
 * Lets one of up to six players pick a ball skin from a fixed list of 35 names, drawn in that
 * player's slot of a three-column, two-row layout. Each name becomes an EvBallMenuEntry whose
 * model is loaded only once that entry is selected, so LoadContent, the SelectedBallName setter
 * and UpdateInput each check ModelLoaded and call LoadBalls. Choosing a ball takes two steps:
 * clicking the ready area calls OnSelectEntry, Ready is set by OnSelectBall, which handles every
 * entry's selected event, and while Ready is true input only listens for a cancel. The slot index
 * picks the screen positions and the party entry that seeds the starting ball.
 */
using System;
using System.IO;

using EvolvA;
using Evolution.EvHelpers;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    /// <summary>
    /// Each instance serves one player slot; m_selected_entry indexes MenuEntries and m_is_ready
    /// marks a selection waiting to be confirmed.
    /// </summary>
    class EvBallSelectMenuScreen : EvMenuScreen
    {
        //screen position
        private static readonly Vector2    POSITION_MENU_0             = new Vector2(192.0f, 55.0f);
        /// <summary>
        /// Slots alternate rows: even menu indices use y 55 and odd ones y 325, and each pair of
        /// indices shares a column at x 192, 432 or 672, so index 3 lands at (432, 325).
        /// </summary>
        private static readonly Vector2    POSITION_MENU_1             = new Vector2(192.0f, 325.0f);
        private static readonly Vector2    POSITION_MENU_2             = new Vector2(432.0f, 55.0f);
        private static readonly Vector2    POSITION_MENU_3             = new Vector2(432.0f, 325.0f);
        private static readonly Vector2    POSITION_MENU_4             = new Vector2(672.0f, 55.0f);
        private static readonly Vector2    POSITION_MENU_5             = new Vector2(672.0f, 325.0f);


        //model position
        private static readonly Vector3      MODEL_POSITION_MENU_0     = new Vector3(370.0f, 260.0f, 0.0f);
        /// <summary>
        /// Each model sits about 177 to the right of and 205 below its slot's title origin, for
        /// example slot 0 with title (192, 55) and model (370, 260); these are base-layout values
        /// that are scaled to the resolution before use.
        /// </summary>
        private static readonly Vector3      MODEL_POSITION_MENU_1     = new Vector3(370.0f, 530.0f, 0.0f);
        private static readonly Vector3      MODEL_POSITION_MENU_2     = new Vector3(609.0f, 260.0f, 0.0f);
        private static readonly Vector3      MODEL_POSITION_MENU_3     = new Vector3(609.0f, 530.0f, 0.0f);
        private static readonly Vector3      MODEL_POSITION_MENU_4     = new Vector3(848.0f, 260.0f, 0.0f);
        private static readonly Vector3      MODEL_POSITION_MENU_5     = new Vector3(848.0f, 530.0f, 0.0f);
        /// <summary>
        /// Slot index, expected to be 0 to 5; it picks the layout position and the element of the
        /// party array read in the constructor, and Draw throws for any other value.
        /// </summary>
        private int m_menu_index;

        //ball names
        private readonly String[] BALL_FILE_NAME_ARRAY = {
                                                            "typic03",
                                                            "pirate",
                                                            "disco",
                                                            "flowers",
                                                            "plain_metal",
                                                            "soccer",
                                                            "earth",
                                                            "black",
                                                            "eightball",
                                                            "typic01",
                                                            "typic02",
                                                            "typic04",
                                                            "moon",
                                                            "mars",
                                                            "lucky",
                                                            "golden_nugget",
                                                            "checkers",
                                                            "pumpkin",
                                                            "neon",
                                                            "eyeball",
                                                            "nineball",
                                                            "tennis",
                                                            "usa",
                                                            "rasta",
                                                            "france",
                                                            "poker",
                                                            "darkglass",
                                                            "darkglass_blue",
                                                            "darkglass_purple",
                                                            "darkglass_green",
                                                            "darkglass_red",
                                                            "woodball1",
                                                            "woodball2",
                                                            "marble1",
                                                            "marble2"
                                                         };

        /// <summary>
        /// gets and selects the current ball name
        /// </summary>
        public String SelectedBallName
        {
            // The cast holds because the constructor adds only EvBallMenuEntry objects.
            get
            {
                EvBallMenuEntry ball = (EvBallMenuEntry)MenuEntries[m_selected_entry];
                return ball.BallName;
            }
            set
            {
                // Linear search by name in which the first match wins; a name with no match leaves
                // the selection unchanged. The newly chosen model is loaded at once if needed, so
                // the next Draw can show it.
                for (int index = 0; index < MenuEntries.Count; index++)
                {
                    EvBallMenuEntry ball = (EvBallMenuEntry)MenuEntries[index];
                    if (ball.BallName == value)
                    {
                        m_selected_entry = index;
                        
                        if (!ball.ModelLoaded)
                        {
                            LoadBalls(m_selected_entry);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// gets or sets if the screen is ready. In this state
        /// the will player will be requested to press again
        /// the ready button
        /// </summary>
        public bool Ready
        {
            get
            {
                return m_is_ready;
            }
            set
            {
                // The flag is also pushed to the currently selected entry, so only that entry
                // shows the ready state.
                EvBallMenuEntry ball = (EvBallMenuEntry)MenuEntries[m_selected_entry];
                ball.Ready = value;
                m_is_ready = value;
            }
        }
        private bool m_is_ready;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="a_menu_index">the character position index</param>
        public EvBallSelectMenuScreen   (int a_menu_index,
                                         ContentManager a_content,
                                         EvScreenManager a_screen_manager)
            : base(null)
        {
            m_menu_index = a_menu_index;            

            //generate all the ball entries
            for (int index = 0; index < BALL_FILE_NAME_ARRAY.Length; index++)
            {
                // Entries are created in array order, so a name's index in the array is its entry
                // index and also its place in the order that ball clicks cycle through; the same
                // name is passed for both constructor arguments.
                EvBallMenuEntry ball_entry = new EvBallMenuEntry(BALL_FILE_NAME_ARRAY[index],
                                                                 BALL_FILE_NAME_ARRAY[index]);

                // Every entry reports its selection to OnSelectBall, which turns Ready on.
                ball_entry.m_on_selected_event += OnSelectBall;
                MenuEntries.Add(ball_entry);
            }
            // Assigned before the search below, which reads PartyGlobal through it.
            ScreenManager = a_screen_manager;
            //get the current selected ball from the global party singleton
            //for the player
            m_selected_entry = a_menu_index;
            // The slot index is the fallback, so slot 3 with no stored character starts on entry
            // 3, "flowers". Otherwise the stored ball name is cut to its file-name part and
            // compared with each array name, and the last match wins.
            for (int index = 0; index < BALL_FILE_NAME_ARRAY.Length; index++)
            {
                if ((ScreenManager.PartyGlobal.selected_character_array[a_menu_index] != null) && (Path.GetFileName(ScreenManager.PartyGlobal.selected_character_array[a_menu_index].m_ball_name)) == BALL_FILE_NAME_ARRAY[index])
                {
                    m_selected_entry = index;
                }
            }
            // No model is loaded in the constructor; LoadContent loads the starting entry.
            m_content = a_content;        
        }

       
        /// <summary>
        /// draws the balls in the given position aligned
        /// according to the menu index
        /// </summary>
        /// <param name="a_game_time"></param>
        public override void Draw(GameTime a_game_time)
        {
            // Every entry is drawn at the same slot position; only the selected flag differs
            // between entries.
            Vector2 title_origin = new Vector2();
            Vector3 ball_position = new Vector3();

            for (int index = 0; index < MenuEntries.Count; ++index)
            {
                EvBallMenuEntry ball_entry = (EvBallMenuEntry)MenuEntries[index];
                // The highlight shows only while this screen is active.
                bool d_is_selected = IsActive && (index == m_selected_entry);

                switch (m_menu_index)
                {                    
                    case 0:
                    title_origin = POSITION_MENU_0;
                    ball_position = MODEL_POSITION_MENU_0;
                    break;
                    case 1:
                    title_origin = POSITION_MENU_1;
                    ball_position = MODEL_POSITION_MENU_1;
                    break;
                    case 2:
                    title_origin = POSITION_MENU_2;
                    ball_position = MODEL_POSITION_MENU_2;
                    break;
                    case 3:
                    title_origin = POSITION_MENU_3;
                    ball_position = MODEL_POSITION_MENU_3;
                    break;
                    case 4:
                    title_origin = POSITION_MENU_4;
                    ball_position = MODEL_POSITION_MENU_4;
                    break;
                    case 5:
                    title_origin = POSITION_MENU_5;
                    ball_position = MODEL_POSITION_MENU_5;
                    break;
                    default:
                    // A slot outside 0 to 5 stops drawing with an exception.
                    throw new Exception("invalid menu index");
                }

                // Converts the base-layout position to the current resolution in place; doing this
                // every frame means a window resize takes effect on the next Draw.
                EvMathHelper.Get3DOrthoPositionAccordingToResolution(ref ball_position);

                ball_entry.ModelPosition = ball_position; //OnWindowSizeChange Size Correction
                MenuEntries[index].Draw(this, title_origin, d_is_selected, a_game_time);
            }         
        }

        /// <summary>
        /// loads all the ball models and textures for the given selected entry
        /// </summary>
        /// <param name="a_ball_index"></param>
        public void LoadBalls(int a_ball_index)
        {
            // Loads content for this one entry only; the other entries stay unloaded until they
            // are selected.
            MenuEntries[a_ball_index].LoadContent(this);

            //get position since load content resets position to default value
            EvBallMenuEntry ball_entry = (EvBallMenuEntry)MenuEntries[a_ball_index];
            Vector3 position = ball_entry.ModelPosition;
            
            // Unlike Draw, this switch has no default, so for a slot outside 0 to 5 the position
            // read from the entry is kept and then scaled.
            switch (m_menu_index)
            {                    
                case 0:
                position = MODEL_POSITION_MENU_0;
                break;
                case 1:
                position = MODEL_POSITION_MENU_1;
                break;
                case 2:
                position = MODEL_POSITION_MENU_2;
                break;
                case 3:
                position = MODEL_POSITION_MENU_3;
                break;
                case 4:
                position = MODEL_POSITION_MENU_4;
                break;
                case 5:
                position = MODEL_POSITION_MENU_5;
                break;
            }
            EvMathHelper.Get3DOrthoPositionAccordingToResolution(ref position);
            ball_entry.ModelPosition = position;  //OnWindowSizeChange Size Correction
        }

        /// <summary>
        /// load the selected entry content
        /// </summary>
        public override void LoadContent()
        {            
            // Only the starting entry is loaded here; the others load on demand when they become
            // selected.
            LoadBalls(m_selected_entry);
        }

        /// <summary>
        /// gets called when selecting a ball
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="an_arg"></param>
        private void OnSelectBall(Object sender, EventArgs an_arg)
        {
            // Puts the screen into the waiting-for-confirmation state, which UpdateInput leaves on
            // a cancel.
            Ready = true;
        }
        
        /// <summary>
        /// updates the menu mouse input
        /// </summary>
        public override void UpdateInput(EvGameScreenInputState an_input_state)
        {
            // Fetched before any change, so the mouse test runs against the entry that was
            // selected at the start of this update.
            EvBallMenuEntry ball = (EvBallMenuEntry)MenuEntries[m_selected_entry];

            //if we player has pressed to select a ball 
            //we have to players click again on the ball
            //to really commit the selection
            if (m_is_ready)
            {
                //if player has clicked cancel
                if (an_input_state.MenuCancel)
                {
                    Ready = false;
                }
                else  if (ball.UpdateSelectBallMouseInput() == EvBallMenuEntry.EvBallMenuEntryClickable.CLICKABLE_CANCEL)
                {
                    // Because of the else, the entry's mouse test runs only when the cancel input
                    // is not set; a click on the entry's cancel area leaves the ready state just
                    // as the cancel input does.
                    Ready = false;
                }
            }
            else
            {
                //if player wants to leave the screen, block further input
                if (an_input_state.MenuCancel == false)
                {
                    // The mouse is queried once and its result picks the action; any value that
                    // matches no case, such as a cancel click in this state, does nothing.
                    switch (ball.UpdateSelectBallMouseInput())
                    {
                        case EvBallMenuEntry.EvBallMenuEntryClickable.CLICKABLE_READY:
                            {
                                // OnSelectEntry comes from the base menu screen; Ready itself is
                                // raised through OnSelectBall when an entry's selected event
                                // fires.
                                OnSelectEntry();
                                // The sound is skipped when no sound manager exists.
                                if (Evolution.SoundManager != null)
                                    Evolution.SoundManager.Play2DCue("menuPressA");
                                break;
                            }
                            
                        case EvBallMenuEntry.EvBallMenuEntryClickable.CLICKABLE_BALL:
                            {
                                // Clicking the ball advances to the next name and wraps around:
                                // with 35 entries, the selection goes from index 34 back to 0.
                                m_selected_entry++;
                                if (m_selected_entry >= MenuEntries.Count)
                                {
                                    m_selected_entry = 0;
                                }
                                if (Evolution.SoundManager != null)
                                    Evolution.SoundManager.Play2DCue("upAndDown");
                                break;
                            }
                        case EvBallMenuEntry.EvBallMenuEntryClickable.CLICKABLE_NO_CLICK:
                        {
                            // With no click on the entry, the base menu screen handles the input
                            // instead.
                            base.UpdateInput(an_input_state);
                            break;
                        }
                    }
                }
            }

            //load any non loaded balls
            ball = (EvBallMenuEntry)MenuEntries[m_selected_entry];
            // Runs after every path, including the ready and cancel cases, so a selection changed
            // above or by the base input has its model before the next Draw.
            if (!ball.ModelLoaded)
            {
                LoadBalls(m_selected_entry);
            }
        }

        /// <summary>
        /// gets mouse input from selecting a ball
        /// </summary>
        /// <returns></returns>
        public EvBallMenuEntry.EvBallMenuEntryClickable UpdateSelectBallMouseInput()
        {
            // Forwards to the selected entry and changes neither the ready state nor the
            // selection.
            EvBallMenuEntry ball = (EvBallMenuEntry)MenuEntries[m_selected_entry];

            return ball.UpdateSelectBallMouseInput();

        }
    }
}
