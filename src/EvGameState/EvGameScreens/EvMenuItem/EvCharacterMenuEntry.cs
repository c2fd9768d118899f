/*
 * Drives one character slot on a character-selection screen, owning that slot's animated 3D model
 * and the 2D overlay drawn over it. LoadContent creates the model once, fills the five part labels
 * and starts an idle animation. Update keeps the model at its position and advances it. Draw
 * renders the model only for the highlighted entry, then picks one of four overlays from the
 * Selected, ClothesChoosen, ReadyToPlay and editing flags. Each overlay rebuilds the clickable
 * rectangles that the three mouse-input methods hit-test afterwards, so a method only finds
 * targets after a Draw of its matching overlay.
 */
using System;
using Evolution.EvGame.EvParty;
using Evolution.EvGraphics;
using Evolution.EvHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Evolution.EvGameState.EvGameScreens.EvMenuItem
{
    /// <summary>
    /// Menu entry for one playable character; the base entry gets the text and a null second
    /// argument, and this class handles its own model, layout and hit-testing.
    /// </summary>
    internal class EvCharacterMenuEntry : EvMenuEntry
    {
        /// <summary>
        /// Model identifier given to the constructor; LoadContent uses it to create the model, and
        /// DrawChooseCharacterMenu shows its ToString() as the character label.
        /// </summary>
        private EvSkinnedModelHelper.EvSkinnedModelName m_model_name;
        /// <summary>
        /// Results of the mouse hit-test methods; CLICKABLE_NO_CLICK means no button was released
        /// over a known rectangle this frame.
        /// </summary>
        public enum EvCharacterEntryClickable
        {
            CLICKABLE_NO_CLICK,
            CLICKABLE_CHARACTER,
            CLICKABLE_READY,
            CLICKABLE_CANCEL,
            CLICKABLE_PARTS_NAME,
            CLICKABLE_PARTS_CHANGE,
            CLICKABLE_DIFFICULTY,
            CLICKABLE_HUMAN_CPU,
        }

        /// <summary>
        /// Skinned model instance, null until the first LoadContent; Update and Draw skip the model
        /// while it is null.
        /// </summary>
        private EvSkinnedModelInstance m_model;

        /// <summary>
        /// Set through Selected; when true, Draw shows the clothes, CPU/Human or ready overlay
        /// instead of the character chooser.
        /// </summary>
        private bool m_has_been_selected;

        /// <summary>
        /// When set along with Selected, Draw shows only the rotated ready stamp.
        /// </summary>
        private bool m_is_ready_to_play;

        /// <summary>
        /// Moves the flow from the clothes step to the CPU/Human and difficulty step; setting
        /// Selected to true clears it.
        /// </summary>
        private bool m_clothes_chosen;

        /// <summary>
        /// Chooses ResetLightColor over a tinted light for the highlighted model, and lets the
        /// chooser overlay appear while the entry is not Selected.
        /// </summary>
        private bool m_is_user_editing;

        /// <summary>
        /// Together with m_is_client_selected, picks the light tint of the highlighted model when
        /// the user is not editing.
        /// </summary>
        private bool m_is_client_connected;

        /// <summary>
        /// Used only when m_is_client_connected is true: yellow light when set, red when not.
        /// </summary>
        private bool m_is_client_selected;

        /// <summary>
        /// Raw stored difficulty; NormalDifficulty reads it back raised to the floor required by
        /// the global party difficulty.
        /// </summary>
        private EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel m_difficulty_is_normal;

        /// <summary>
        /// Copied into the model in LoadContent and again on every Update, so a new value set
        /// between frames moves the model on the next Update.
        /// </summary>
        private Vector3 m_model_position = Vector3.Zero;

        /// <summary>
        /// Rotation of the ready stamp text, -45 degrees converted to radians for
        /// SpriteBatch.DrawString.
        /// </summary>
        private readonly float TEXT_READY_ROTATION = MathHelper.ToRadians(-45.0f);

        /// <summary>
        /// First button icon, 32 by 32 pixels at (125, 90) in the 1280 by 720 layout space, offset
        /// by the entry's draw position; later rows move its Y.
        /// </summary>
        private static readonly Rectangle BUTTON_RECTANGLE = new Rectangle(125, 90, 32, 32);

        /// <summary>
        /// Layout constants below are in the 1280 by 720 space that the Draw matrix scales to the
        /// real viewport.
        /// </summary>
        private const float TEXT_MENU_POSITION_X = 160.0f;

        private const float TEXT_POSITION_Y = 90.0f;

        private const float TEXT_MENU_Y_OFFSET = 40.0f;

        private const float TEXT_MENU_SCALE = 1.0f;

        /// <summary>
        /// Vertical step between main rows; it equals TEXT_MENU_Y_OFFSET so each icon stays aligned
        /// with its text row.
        /// </summary>
        private const int RECTANGLE_Y_OFFSET = 40;

        /// <summary>
        /// Smaller step for the value line under a label; it equals TEXT_SELECTION_Y_OFFSET so icon
        /// and text stay aligned.
        /// </summary>
        private const int RECTANGLE_EMPTY_Y_OFFSET = 25;

        /// <summary>
        /// X of the centre of each value line; the drawn text is shifted left by half its measured
        /// width.
        /// </summary>
        private const float TEXT_SELECTION_POSITION_X = 205.0f;

        private const float TEXT_SELECTION_Y_OFFSET = 25.0f;

        private const float TEXT_SELECTION_SCALE = 1.0f;

        /// <summary>
        /// Ready stamp X for a CPU entry; human entries use the smaller
        /// TEXT_READY_POSITION_HUMAN_X.
        /// </summary>
        private const float TEXT_READY_POSITION_X = 250.0f;

        private const float TEXT_READY_POSITION_HUMAN_X = 230.0f;

        private const float TEXT_READY_POSITION_Y = 225.0f;

        private const float TEXT_READY_SCALE = 0.75f;

        /// <summary>
        /// Colour for row labels; SELECTION_COLOR is used for the current value under a label.
        /// </summary>
        private static readonly Color MENU_COLOR = Color.White;
            
        private static readonly Color SELECTION_COLOR = Color.Orange;

        /// <summary>
        /// Chooses which label the CPU/Human line and the ready stamp show, and where the stamp's X
        /// starts.
        /// </summary>
        private bool m_is_a_human_player = true;

        /// <summary>
        /// When true, the CPU/Human row's icon, label and value are not drawn, but its clickable
        /// rectangle is still rebuilt.
        /// </summary>
        private bool m_ordi_disable = false;
        

        /// <summary>
        /// Pixels removed from each clickable rectangle's height, so it is shorter than the
        /// measured text.
        /// </summary>
        private const int CLICKABLE_Y_OFFSET = 7;

        /// <summary>
        /// Five part labels picked from the model name in FillCharacterPartsNames;
        /// DrawSelectClothes reads the entry at m_current_clothes_part.
        /// </summary>
        private string[] m_parts_name_array;

        /// <summary>
        /// Chosen clothes set index for each of the five parts; each value wraps within
        /// EvSkinnedModelInstance.CLOTHES_SET_COUNT for its part.
        /// </summary>
        private int[] m_clothes_part_array = new int[5];

        /// <summary>
        /// Index 0 to 4 of the part being edited; SetNextPart and SetPreviousPart wrap it at both
        /// ends.
        /// </summary>
        private int m_current_clothes_part;

        
        /// <summary>
        /// Taken from the screen at the end of LoadContent and passed to every SetClothes call; it
        /// stays null until then.
        /// </summary>
        private ContentManager m_content_manager = null;

        /// <summary>
        /// Clickable rectangles below are in layout space and rebuilt by whichever overlay Draw ran
        /// last; m_ready_clickable and m_cancel_clickable are shared by several overlays. Before
        /// any Draw they are zero-sized, and Contains never matches a zero-width rectangle.
        /// </summary>
        private Rectangle m_character_select_clickable;

        private Rectangle m_ready_clickable;

        private Rectangle m_cancel_clickable;

        private Rectangle m_parts_name_clickable;

        private Rectangle m_parts_change_clickable;

        private Rectangle m_CPU_Human_clickable;

        private Rectangle m_difficulty_clickable;
        


        public bool HumanPlayer
        {
            get { 
                return m_is_a_human_player; 
            }
            set
            {
                m_is_a_human_player = value;
            }
        }

        public Vector3 ModelPosition { set { m_model_position = value; } }

        /// <summary>
        /// Effective per-character difficulty: the global party level sets a floor, AMATEUR under
        /// Normal and PRO under Hard; any other global level returns the stored value unchanged.
        /// </summary>
        public EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel NormalDifficulty
        {
            get
            {
                switch (Evolution.ScreenManager.PartyGlobal.m_difficulty_level)
                {
                    case EvPartyGlobal.EvPartyDifficultyLevel.Normal:
                        // The comparison casts to int, so it relies on the enum's declared order;
                        // a stored value below AMATEUR is reported as AMATEUR but left as stored.
                        if ((int)m_difficulty_is_normal <
                            (int)EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.AMATEUR)
                        {
                            return EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.AMATEUR;
                        }
                        break;
                    case EvPartyGlobal.EvPartyDifficultyLevel.Hard:
                        if ((int)m_difficulty_is_normal <
                            (int)EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.PRO)
                        {
                            return EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.PRO;
                        }
                        break;
                }
                return m_difficulty_is_normal;
            }
            // Unlike the getter, the setter writes the raised value back. Example: under Hard,
            // assigning BEGINNER stores PRO.
            set
            {
                m_difficulty_is_normal = value;

                switch (Evolution.ScreenManager.PartyGlobal.m_difficulty_level)
                {
                    case EvPartyGlobal.EvPartyDifficultyLevel.Normal:
                        if ((int)m_difficulty_is_normal <
                            (int)EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.AMATEUR)
                        {
                            m_difficulty_is_normal = EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.AMATEUR;
                        }
                        break;
                    case EvPartyGlobal.EvPartyDifficultyLevel.Hard:
                        if ((int)m_difficulty_is_normal <
                            (int)EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.PRO)
                        {
                            m_difficulty_is_normal = EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.PRO;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Read by Draw to choose the ready stamp over the other overlays of a Selected entry.
        /// </summary>
        public bool ReadyToPlay
        {
            get { return m_is_ready_to_play; }
            set
            {
                m_is_ready_to_play = value;
            }
        }

        /// <summary>
        /// Write-only flags below are set from outside and only read while drawing.
        /// </summary>
        public bool IsUserEditing { set { m_is_user_editing = value; } }

        public bool IsCliendConnected { set { m_is_client_connected = value; } }
        
        internal bool IsClientSelected { set { m_is_client_selected = value; } }
        /// <summary>
        /// Set to true to move from clothes editing to the CPU/Human and difficulty step; Selected
        /// = true resets it to false.
        /// </summary>
        public bool ClothesChoosen { get { return m_clothes_chosen; } set { m_clothes_chosen = value; } }

        internal bool DisableOrdi { set { m_ordi_disable = value; } }

        /// <summary>
        /// Setting true always restarts the flow at the clothes step by clearing m_clothes_chosen;
        /// setting false leaves that flag as it is.
        /// </summary>
        public bool Selected
        {
            get
            {
                return m_has_been_selected;
            }
            set
            {
                m_has_been_selected = value;

                if (value) { m_clothes_chosen = false; }
                
            }
        }

        /// <summary>
        /// Reads the id from the live model, so it throws a NullReferenceException if called before
        /// LoadContent has created m_model.
        /// </summary>
        public EvSkinnedModelHelper.EvSkinnedModelName CharacterName
        {
            get
            {
                return m_model.ModelID;
            }
        }

        /// <summary>
        /// Returns the internal array itself rather than a copy, so writes by a caller change this
        /// entry's clothes state; SetClothes is not called for such writes.
        /// </summary>
        public int[] ClothesArray
        {
            get
            {
                return m_clothes_part_array;
            }
        }

        /// <summary>
        /// Only stores the model name; the model itself is created later, in LoadContent.
        /// </summary>
        public EvCharacterMenuEntry(string a_text, EvSkinnedModelHelper.EvSkinnedModelName a_model_name)
            : base(a_text, null)
        {
            m_model_name = a_model_name;
        }

        /// <summary>
        /// Safe to call more than once: the model is created only the first time, so its clothes
        /// survive a reload, while position, part labels and idle animation are reapplied on each
        /// call.
        /// </summary>
        internal override void LoadContent(EvMenuScreen a_screen)
        {
            // Create loads the model through the screen's content manager, so this requires
            // a_screen.MenuContent to be ready.
            if (m_model == null)
            {
                m_model = new EvSkinnedModelInstance(m_model_name);
                m_model.Create(a_screen.MenuContent);
            }

            m_model.Position = m_model_position;

            // Labels depend on m_model.ModelName, so this must follow model creation.
            FillCharacterPartsNames();
            PlayRandomWaitingAnimation();

            // Stored last; the calls above do not use it, but InitializeClothes and the
            // Set*Clothes methods pass it to SetClothes.
            m_content_manager = a_screen.MenuContent;
        }


        /// <summary>
        /// Chooses a five-label set from the model name prefix, tested in order "m", "L", "r", "si"
        /// with case-sensitive StartsWith; any other name, including one matching none of them,
        /// gets the last set.
        /// </summary>
        private void FillCharacterPartsNames()
        {
            // Order matters only where prefixes overlap; each branch allocates a fresh
            // five-element array so the index range matches the five clothes parts.
            if (m_model.ModelName.StartsWith("m"))
            {
                m_parts_name_array = new string[5];
                m_parts_name_array[0] = ResourcePetanque.MIRA_PART_0;
                m_parts_name_array[1] = ResourcePetanque.MIRA_PART_1;
                m_parts_name_array[2] = ResourcePetanque.MIRA_PART_2;
                m_parts_name_array[3] = ResourcePetanque.MIRA_PART_3;
                m_parts_name_array[4] = ResourcePetanque.MIRA_PART_4;
            }
            else if (m_model.ModelName.StartsWith("L"))
            {
                m_parts_name_array = new string[5];
                m_parts_name_array[0] = ResourcePetanque.LIN_PART_0;
                m_parts_name_array[1] = ResourcePetanque.LIN_PART_1;
                m_parts_name_array[2] = ResourcePetanque.LIN_PART_2;
                m_parts_name_array[3] = ResourcePetanque.LIN_PART_3;
                m_parts_name_array[4] = ResourcePetanque.LIN_PART_4;
            }
            else if (m_model.ModelName.StartsWith("r"))
            {
                m_parts_name_array = new string[5];
                m_parts_name_array[0] = ResourcePetanque.ROXO_PART_0;
                m_parts_name_array[1] = ResourcePetanque.ROXO_PART_1;
                m_parts_name_array[2] = ResourcePetanque.ROXO_PART_2;
                m_parts_name_array[3] = ResourcePetanque.ROXO_PART_3;
                m_parts_name_array[4] = ResourcePetanque.ROXO_PART_4;
            }
            else if (m_model.ModelName.StartsWith("si"))
            {
                m_parts_name_array = new string[5];
                m_parts_name_array[0] = ResourcePetanque.SIMBA_PART_0;
                m_parts_name_array[1] = ResourcePetanque.SIMBA_PART_1;
                m_parts_name_array[2] = ResourcePetanque.SIMBA_PART_2;
                m_parts_name_array[3] = ResourcePetanque.SIMBA_PART_3;
                m_parts_name_array[4] = ResourcePetanque.SIMBA_PART_4;
            }
            else
            {
                // Fallback set for every name not caught by the earlier prefixes.
                m_parts_name_array = new string[5];
                m_parts_name_array[0] = ResourcePetanque.SVEN_PART_0;
                m_parts_name_array[1] = ResourcePetanque.SVEN_PART_1;
                m_parts_name_array[2] = ResourcePetanque.SVEN_PART_2;
                m_parts_name_array[3] = ResourcePetanque.SVEN_PART_3;
                m_parts_name_array[4] = ResourcePetanque.SVEN_PART_4;
            }
        }

        /// <summary>
        /// Steps the stored difficulty forward by one enum value, wraps at LAST_ELT back to
        /// BEGINNER, then applies the same floor as NormalDifficulty.
        /// </summary>
        public void NextDifficulty()
        {
            // Enum arithmetic; this needs the levels to be consecutive values, with LAST_ELT as
            // the first value past the real levels.
            m_difficulty_is_normal += 1;

            // Wrap point; without it the value would go past the defined levels.
            if (m_difficulty_is_normal == EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.LAST_ELT)
            {
                m_difficulty_is_normal = EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.BEGINNER;
            }

            // Example: under Hard, stepping from the highest level wraps to BEGINNER and is raised
            // straight back to PRO, so the selection stays at PRO.
            switch (Evolution.ScreenManager.PartyGlobal.m_difficulty_level)
            {
                case EvPartyGlobal.EvPartyDifficultyLevel.Beginner:
                    if ((int)m_difficulty_is_normal <
                        (int)EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.BEGINNER)
                    {
                        m_difficulty_is_normal = EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.BEGINNER;
                    }
                    break;
                case EvPartyGlobal.EvPartyDifficultyLevel.Normal:
                    if ((int)m_difficulty_is_normal <
                        (int)EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.AMATEUR)
                    {
                        m_difficulty_is_normal = EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.AMATEUR;
                    }
                    break;
                case EvPartyGlobal.EvPartyDifficultyLevel.Hard:
                    if ((int)m_difficulty_is_normal <
                        (int)EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.PRO)
                    {
                        m_difficulty_is_normal = EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.PRO;
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts one of two animation ids, picked by a random value; models named with "L" or "m"
        /// use ids 3 and 4, all others use 12 and 13.
        /// </summary>
        private void PlayRandomWaitingAnimation()
        {
            // Any non-zero result picks the first id of the pair and zero picks the second.
            int rand = EvRandom.GetRandomInt(2);

            // The same prefix split is used by both overlay methods that restart this animation,
            // so their id checks must match the pairs here.
            if (m_model.ModelName.StartsWith("L") || m_model.ModelName.StartsWith("m"))
            {
                if (rand != 0)
                {
                    m_model.PlayAnimation(3);
                }
                else
                {
                    m_model.PlayAnimation(4);
                }
            }
            else
            {
                if (rand != 0)
                {
                    m_model.PlayAnimation(12);
                }
                else
                {
                    m_model.PlayAnimation(13);
                }   
            }
        }

        /// <summary>
        /// Copies a saved clothes array into this entry and applies each value to the model. The
        /// array must have at least one and at most five elements, because m_clothes_part_array has
        /// five slots and element 0 is read after the loop. Call this after LoadContent so m_model
        /// and m_content_manager exist.
        /// </summary>
        internal void InitializeClothes(int[] a_clothes_array)
        {
            // The current part index is moved through each slot while applying, so it is reset
            // afterwards.
            for (int i = 0; i < a_clothes_array.Length; i++)
            {
                m_current_clothes_part = i;
                m_clothes_part_array[m_current_clothes_part] = a_clothes_array[m_current_clothes_part];
                m_model.SetClothes(m_current_clothes_part, m_clothes_part_array[m_current_clothes_part], m_content_manager);
            }

            // Editing starts again at the first part after loading.
            m_current_clothes_part = 0;
            m_clothes_part_array[m_current_clothes_part] = a_clothes_array[m_current_clothes_part];
        }

        /// <summary>
        /// Cycles the current part's set index down by one. Example: with CLOTHES_SET_COUNT 4 for
        /// that part, index 0 becomes -1 and wraps to 3.
        /// </summary>
        internal void SetPreviousClothes()
        {
            m_clothes_part_array[m_current_clothes_part]--;

            // Wraps to the last valid index of this part's own set count, since parts can have
            // different counts.
            if (m_clothes_part_array[m_current_clothes_part] < 0)
            {
                m_clothes_part_array[m_current_clothes_part] = EvSkinnedModelInstance.CLOTHES_SET_COUNT[m_current_clothes_part] - 1;
            }

            m_model.SetClothes(m_current_clothes_part, m_clothes_part_array[m_current_clothes_part], m_content_manager);
        }

        /// <summary>
        /// Cycles the current part's set index up. Example: with a count of 4, index 3 becomes 4,
        /// reaches the count and wraps to 0.
        /// </summary>
        internal void SetNextClothes()
        {
            m_clothes_part_array[m_current_clothes_part]++;

            // Uses >= against the count so the index stays in 0..count-1 before SetClothes uses
            // it.
            if (m_clothes_part_array[m_current_clothes_part] >= EvSkinnedModelInstance.CLOTHES_SET_COUNT[m_current_clothes_part])
            {
                m_clothes_part_array[m_current_clothes_part] = 0;
            }

            m_model.SetClothes(m_current_clothes_part, m_clothes_part_array[m_current_clothes_part], m_content_manager);
        }

        /// <summary>
        /// Moves to the next of the five parts, wrapping 4 to 0; the fixed 5 matches the sizes of
        /// m_clothes_part_array and m_parts_name_array.
        /// </summary>
        internal void SetNextPart()
        {
            m_current_clothes_part++;

            if (m_current_clothes_part >= 5)
            {
                m_current_clothes_part = 0;
            }
        }

        /// <summary>
        /// Moves to the previous part, wrapping 0 to 4.
        /// </summary>
        internal void SetPreviousPart()
        {
            m_current_clothes_part--;

            if (m_current_clothes_part < 0)
            {
                m_current_clothes_part = 4;
            }
        }

        /// <summary>
        /// Always returns false; the base update and model update run only once the model exists.
        /// </summary>
        public override bool Update(EvMenuScreen a_screen, bool an_is_selected, GameTime a_game_time)
        {
            if (m_model != null)
            {
                base.Update(a_screen, an_is_selected, a_game_time);

                m_model.Position = m_model_position;

                // Model update factor grows with viewport height: 720 pixels gives 1.35, 1080
                // gives 2.025.
                m_model.Update(a_screen.ScreenManager.Game.GraphicsDevice.Viewport.Height / 720.0f * 1.35f);
            }

            return false;
        }

        /// <summary>
        /// Renders the highlighted entry's model first, then one overlay inside its own SpriteBatch
        /// Begin/End, so the 2D text is drawn over the 3D model.
        /// </summary>
        public override void Draw(EvMenuScreen a_screen, Vector2 a_position, bool an_is_selected, GameTime a_game_time)
        {

            SpriteBatch sprite_batch = a_screen.ScreenManager.ScreensSpriteBatch;
            SpriteFont sprite_font = Evolution.GlobalResourcesManager.ScreensFont;

            if (m_model != null)
            {
                // Only the highlighted entry renders its model; other entries draw no model.
                if (an_is_selected)
                {
                    // Light tint: yellow for a connected and selected client, red for connected
                    // but not selected, black when not connected; editing resets the tint instead.
                    if (!m_is_user_editing)
                    {
                        if (m_is_client_connected)
                        {
                            if (m_is_client_selected)
                            {
                                m_model.SetLightColor(Color.Yellow);
                            }
                            else
                            {
                                m_model.SetLightColor(Color.Red);
                            }
                        }
                        else
                        {
                            m_model.SetLightColor(Color.Black);
                        }
                    }
                    else
                    {
                        m_model.ResetLightColor();
                    }

                    // SpriteBatch drawing disables depth testing and clamps texture addressing,
                    // and with SaveStateMode.None those states are not restored, so depth and wrap
                    // addressing are set here before the 3D render.
                    Evolution.Device.RenderState.DepthBufferEnable = true;
                    Evolution.Device.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                    Evolution.Device.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
                    Evolution.Device.SamplerStates[0].AddressW = TextureAddressMode.Wrap;

                    m_model.Render();
                }
            }

            // ratio and ratior map the 1280 by 720 layout space onto the viewport's width and
            // height.
            float ratio = a_screen.ScreenManager.Game.GraphicsDevice.Viewport.Width / 1280.0f;
            float ratior = a_screen.ScreenManager.Game.GraphicsDevice.Viewport.Height / 720.0f;
            Matrix m_Scale = Matrix.CreateScale(ratior, ratior, 1.0f);
            Matrix m_DrawMatrix = Matrix.Identity;

            // For aspect ratios under 1.6, layout is scaled evenly by height and shifted left
            // first. Example: 1024 by 768 gives 720 × 1.333 = 960, a shift of (1280 − 960) / 2 =
            // 160, then a scale of 768 / 720 ≈ 1.067.
            if (Evolution.AspectRatio < 1.6f)
            {
                m_DrawMatrix = Matrix.CreateTranslation((1280.0f - 720.0f * Evolution.GameWidth / Evolution.GameHeight) * 0.5f * -1.0f, 0.0f, 0.0f);
            }
            else
            {
                // At 1.6 or wider, width and height are scaled separately: 1920 by 1080 gives 1.5
                // on both axes.
                m_Scale = Matrix.CreateScale(ratio, ratior, 1.0f);
            }
            // Translation is multiplied first, so it applies in layout units before the scale.
            m_DrawMatrix *= m_Scale;
            // The mouse-input methods build this same matrix to line the clickable rectangles up
            // with what is drawn here.
            sprite_batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, m_DrawMatrix);
            
            // Overlays are drawn only for the highlighted entry; a Selected entry shows, in
            // priority order, the ready stamp, then the CPU/Human and difficulty step, then the
            // clothes step.
            if (an_is_selected)
            {
                if (Selected)
                {
                    if (ReadyToPlay)
                    {
                        DrawCharacterIsReadyStamp(a_position, sprite_batch, (sprite_font));
                    }
                    else if(ClothesChoosen)
                    {
                        DrawCharacterCPUHumanDifficulty(a_position, a_screen);
                    }
                    else
                    {
                        DrawSelectClothes(a_position, a_screen);
                    }
                }
                else if (m_is_user_editing)
                {
                    // Character chooser, shown while the entry is not Selected but the user is
                    // editing.
                    DrawChooseCharacterMenu(a_position, a_screen);
                }
            }
            sprite_batch.End();
        }

        /// <summary>
        /// Draws the rotated Human or CPU label as the ready stamp, tinted by effective difficulty,
        /// and switches the model to the ready animation.
        /// </summary>
        private void DrawCharacterIsReadyStamp(Vector2 a_position, SpriteBatch a_sprite_batch, SpriteFont a_sprite_font)
        {
            Vector2 position = new Vector2();
            // Human entries start the stamp further left, at X 230 instead of 250, both offset by
            // the entry position.
            if (!m_is_a_human_player)
            {
                position.X = TEXT_READY_POSITION_X + a_position.X;
            }
            else
            {
                position.X = TEXT_READY_POSITION_HUMAN_X + a_position.X;
            }
            position.Y = TEXT_READY_POSITION_Y + a_position.Y;


            // LightGreen is the default and covers any level not listed below.
            Color difference_color = Color.LightGreen;
            
            // Uses NormalDifficulty, not the raw field, so the colour reflects the floor set by
            // the global difficulty.
            switch (NormalDifficulty)
            {
                case EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.BEGINNER:
                    difference_color = Color.LightGreen;
                    break;
                case EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.AMATEUR:
                    difference_color = Color.LightYellow;
                    break;
                case EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.PRO:
                    difference_color = Color.LightPink;
                    break;
            }

            a_sprite_batch.DrawString(a_sprite_font,
                    m_is_a_human_player ? ResourcePetanque.HumanPlayer : ResourcePetanque.CpuPlayer,
                            position, difference_color, TEXT_READY_ROTATION, Vector2.Zero, TEXT_READY_SCALE, SpriteEffects.None, 1.0f);

            // Animation 8 or 17 is started only when not already playing, so it is not restarted
            // every frame while the stamp is shown.
            if (m_model.ModelName.StartsWith("L") || m_model.ModelName.StartsWith("m"))
            {
                if (m_model.CurrentAnimationId != 8)
                {
                    m_model.PlayAnimation(8);
                }

            }
            else
            {
                if (m_model.CurrentAnimationId != 17)
                {
                    m_model.PlayAnimation(17);
                }
            }
        }

        /// <summary>
        /// Lays out the CPU/Human row, the difficulty row, Back and Ready, and rebuilds
        /// m_CPU_Human_clickable, m_difficulty_clickable, m_cancel_clickable and m_ready_clickable.
        /// Traced Y values in layout space, before adding the entry position: CPU/Human 90, its
        /// value 115, difficulty 155, its value 180, Back 250, Ready 290.
        /// </summary>
        private void DrawCharacterCPUHumanDifficulty(Vector2 a_position, EvMenuScreen a_screen)
        {
            SpriteBatch sprite_batch = a_screen.ScreenManager.ScreensSpriteBatch;
            SpriteFont sprite_font = Evolution.GlobalResourcesManager.ScreensSecondFont;

            // Rectangle is a value type, so this copies the static template and the shared
            // constant is never changed.
            Rectangle buttom_rect = BUTTON_RECTANGLE;
            Vector2 position = new Vector2(TEXT_MENU_POSITION_X, TEXT_POSITION_Y) + a_position;

            buttom_rect.X += (int)a_position.X;
            buttom_rect.Y += (int)a_position.Y;

            // With CPU/Human disabled its icon and label are skipped; the value line below is
            // skipped too, but the row's clickable area is still built.
            if (!m_ordi_disable)
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.XButton, buttom_rect, Color.White);

                sprite_batch.DrawString(sprite_font,
                    ResourcePetanque.CpuHuman,
                        position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);
            }

            // Clickable width spans the 32-pixel icon plus the measured label; height is the label
            // height minus CLICKABLE_Y_OFFSET.
            Vector2 size_clicak = sprite_font.MeasureString(
                    ResourcePetanque.CpuHuman);
            int width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            int height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            // Rectangle starts at the icon's left edge and the text's top.
            m_CPU_Human_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);



            // Icon and text move down together by 25 for the value line under the label.
            buttom_rect.Y += RECTANGLE_EMPTY_Y_OFFSET;
            position.Y += TEXT_SELECTION_Y_OFFSET;
            position.X = TEXT_SELECTION_POSITION_X + a_position.X;
            // The value text is centred on X 205 by moving left by half its measured width.
            if (m_is_a_human_player)
            {
                position.X -= (sprite_font.MeasureString(ResourcePetanque.HumanPlayer).X / 2.0f) * TEXT_SELECTION_SCALE;

                if (!m_ordi_disable)
                {
                    sprite_batch.DrawString(sprite_font,
                    ResourcePetanque.HumanPlayer,
                        position, SELECTION_COLOR, 0.0f, Vector2.Zero, TEXT_SELECTION_SCALE, SpriteEffects.None, 1.0f);
                }
                
            }
            else
            {
                position.X -= (sprite_font.MeasureString(ResourcePetanque.CpuPlayer).X / 2.0f) * TEXT_SELECTION_SCALE;
                if (!m_ordi_disable)
                {
                    sprite_batch.DrawString(sprite_font,
                    ResourcePetanque.CpuPlayer,
                        position, SELECTION_COLOR, 0.0f, Vector2.Zero, TEXT_SELECTION_SCALE, SpriteEffects.None, 1.0f);
                }
                
            }

            // Next label row moves down 40 from the value line.
            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            position.X = TEXT_MENU_POSITION_X + a_position.X;
            position.Y += TEXT_MENU_Y_OFFSET;

            // Shows a gamepad button icon when the default player's pad is connected, otherwise a
            // keyboard key icon; the same choice is repeated for each row below.
            if (global::Evolution.EvInput.EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.YButton, buttom_rect, Color.White);
            }
            else
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.CtrlKey, buttom_rect, Color.White);
            }

            sprite_batch.DrawString(sprite_font,
                ResourcePetanque.DifficultyLevel,
                    position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);

            size_clicak = sprite_font.MeasureString(ResourcePetanque.DifficultyLevel);
            width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            // Clicking this area is reported as CLICKABLE_DIFFICULTY by
            // UpdateSelectHumanDifficultyMouseInput.
            m_difficulty_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);

 


            // Value line under the difficulty label, centred like the CPU/Human value.
            buttom_rect.Y += RECTANGLE_EMPTY_Y_OFFSET;
            position.Y += TEXT_SELECTION_Y_OFFSET;
            position.X = TEXT_SELECTION_POSITION_X + a_position.X;


            // Fallback label is the beginner text for any level not handled in the switch.
            String difficulty_text = ResourcePetanque.DifficultyBeginner;

            switch (NormalDifficulty)
            {
                case EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.BEGINNER:
                    difficulty_text = ResourcePetanque.DifficultyBeginner;
                    break;
                case EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.AMATEUR:
                    difficulty_text = ResourcePetanque.DifficultyNormal;
                    break;
                case EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.PRO:
                    difficulty_text = ResourcePetanque.DifficultyHard;
                    break;
            }
            // Centring uses the width of whichever difficulty text was chosen, so shorter labels
            // stay centred on X 205.
            position.X -= (sprite_font.MeasureString(difficulty_text).X / 2.0f) * TEXT_SELECTION_SCALE;

            sprite_batch.DrawString(sprite_font,
            difficulty_text,
                position, SELECTION_COLOR, 0.0f, Vector2.Zero, TEXT_SELECTION_SCALE, SpriteEffects.None, 1.0f);

            // Back is placed two rows below the difficulty value minus 10: icon Y 155 + 25 + 40 +
            // 40 − 10 = 250, matching text Y 180 + 40 + 40 − 10 = 250.
            buttom_rect.Y += RECTANGLE_Y_OFFSET;



            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            buttom_rect.Y -= 10;
            position.X = TEXT_MENU_POSITION_X + a_position.X;
            position.Y += TEXT_MENU_Y_OFFSET;
            position.Y += TEXT_MENU_Y_OFFSET;
            position.Y -= 10;


            if (global::Evolution.EvInput.EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.BButton, buttom_rect, Color.White);
            }
            else
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.EscKey, buttom_rect, Color.White);
            }

            sprite_batch.DrawString(sprite_font,
                ResourcePetanque.Back,
                    position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);


            // Back and Ready areas here are sized from the DifficultyLevel label's measurement,
            // not from their own labels.
            size_clicak = sprite_font.MeasureString(ResourcePetanque.DifficultyLevel);
            width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            m_cancel_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);

            // Ready row is one 40-pixel step below Back, at 290.
            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            position.X = TEXT_MENU_POSITION_X + a_position.X;
            position.Y += TEXT_MENU_Y_OFFSET;

            if (global::Evolution.EvInput.EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.AButton, buttom_rect, Color.White);
            }
            else
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.EnterKey, buttom_rect, Color.White);
            }
            sprite_batch.DrawString(sprite_font,
                ResourcePetanque.ReadyToPlay,
                    position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);


            size_clicak = sprite_font.MeasureString(ResourcePetanque.DifficultyLevel);
            width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            // Ready area for this step; UpdateSelectHumanDifficultyMouseInput tests it first.
            m_ready_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);

            // Returns the model to an idle animation if another one, such as the ready animation,
            // is playing, without restarting an idle one already running.
            if (m_model.ModelName.StartsWith("L") || m_model.ModelName.StartsWith("m"))
            {
                if (m_model.CurrentAnimationId != 3 && m_model.CurrentAnimationId != 4)
                {
                    PlayRandomWaitingAnimation();
                }
            }
            else
            {
                if (m_model.CurrentAnimationId != 12 && m_model.CurrentAnimationId != 13)
                {
                    PlayRandomWaitingAnimation();
                }
            }
        }

        /// <summary>
        /// Lays out the part-name row, the change-part row, Back and Ready for the clothes step;
        /// before the entry offset their Y values are 90, 130, 250 and 290. It needs
        /// m_parts_name_array, filled by LoadContent.
        /// </summary>
        private void DrawSelectClothes(Vector2 a_position, EvMenuScreen a_screen)
        {
            SpriteBatch sprite_batch = a_screen.ScreenManager.ScreensSpriteBatch;
            SpriteFont sprite_font = Evolution.GlobalResourcesManager.ScreensSecondFont;

            Rectangle buttom_rect = BUTTON_RECTANGLE;
            Vector2 position = new Vector2(TEXT_MENU_POSITION_X, TEXT_POSITION_Y) + a_position;

            buttom_rect.X += (int)a_position.X;
            buttom_rect.Y += (int)a_position.Y;
            // Thumbstick left/right icon beside the current part name.
            sprite_batch.Draw(Evolution.GlobalResourcesManager.LeftThumbstickLeftRightButton, buttom_rect, Color.White);
            // Restarts an idle animation only if the model is not already in one of the pair.
            if (m_model.ModelName.StartsWith("L") || m_model.ModelName.StartsWith("m"))
            {
                if (m_model.CurrentAnimationId != 3 && m_model.CurrentAnimationId != 4)
                {
                    PlayRandomWaitingAnimation();
                }
            }
            else
            {
                if (m_model.CurrentAnimationId != 12 && m_model.CurrentAnimationId != 13)
                {
                    PlayRandomWaitingAnimation();
                }
            }

            // Shows the label of the part currently edited, so it follows SetNextPart and
            // SetPreviousPart.
            sprite_batch.DrawString(sprite_font,
                m_parts_name_array[m_current_clothes_part],
                    position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);

            #region Part Name
            // Width follows the current part's label, so this area changes size as the edited part
            // changes.
            Vector2 size_clicak = sprite_font.MeasureString(m_parts_name_array[m_current_clothes_part]);
            int width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            int height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            m_parts_name_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);
            #endregion

            // Change-part row at Y 130, one step below the part name.
            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            position.X = TEXT_MENU_POSITION_X + a_position.X;
            position.Y += TEXT_MENU_Y_OFFSET;
            sprite_batch.Draw(Evolution.GlobalResourcesManager.LeftThumbstickUpDownButton, buttom_rect, Color.White);

            sprite_batch.DrawString(sprite_font,
                ResourcePetanque.ChangePart,
                    position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);

            #region Change Part
            size_clicak = sprite_font.MeasureString(ResourcePetanque.ChangePart);
            width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            m_parts_change_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);
            #endregion

            // Three 40-pixel steps leave a gap, putting Back at 250 for both icon and text.
            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            position.X = TEXT_MENU_POSITION_X + a_position.X;
            position.Y += TEXT_MENU_Y_OFFSET;
            position.Y += TEXT_MENU_Y_OFFSET;
            position.Y += TEXT_MENU_Y_OFFSET;


            // Gamepad or keyboard icon for Back, chosen by whether the default pad is connected.
            if (global::Evolution.EvInput.EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.BButton, buttom_rect, Color.White);
            }
            else
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.EscKey, buttom_rect, Color.White);
            }

            sprite_batch.DrawString(sprite_font,
                ResourcePetanque.Back,
                    position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);


            #region Back
            size_clicak = sprite_font.MeasureString(ResourcePetanque.Back);
            width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            // Overwrites the Back area left by whichever overlay drew before, so a click is tested
            // against this step's layout.
            m_cancel_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);
            #endregion

            // Ready row one step below Back, at 290.
            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            position.X = TEXT_MENU_POSITION_X + a_position.X;
            position.Y += TEXT_MENU_Y_OFFSET;

            if (global::Evolution.EvInput.EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.AButton, buttom_rect, Color.White);
            }
            else
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.EnterKey, buttom_rect, Color.White);
            }
            sprite_batch.DrawString(sprite_font,
            ResourcePetanque.ReadyToPlay,
                    position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);


            #region Ready To Play
            size_clicak = sprite_font.MeasureString(ResourcePetanque.ReadyToPlay);
            width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            // UpdateSelectClothesMouseInput tests this area before all others.
            m_ready_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);
            #endregion
        }

        /// <summary>
        /// Chooser overlay: character name row at Y 90, then Back at 250 and Ready at 290; it
        /// rebuilds m_character_select_clickable, m_cancel_clickable and m_ready_clickable.
        /// </summary>
        private void DrawChooseCharacterMenu(Vector2 a_position, EvGameScreen a_screen)
        {
            SpriteBatch sprite_batch = a_screen.ScreenManager.ScreensSpriteBatch;
            SpriteFont sprite_font = Evolution.GlobalResourcesManager.ScreensSecondFont;

            #region Character Name
            // Copy of the static template, moved by the entry position.
            Rectangle buttom_rect = BUTTON_RECTANGLE;

            buttom_rect.X += (int)a_position.X;
            buttom_rect.Y += (int)a_position.Y;

            Vector2 position = new Vector2(TEXT_MENU_POSITION_X, TEXT_POSITION_Y) + a_position;
            position.X = TEXT_MENU_POSITION_X + a_position.X;

            // Thumbstick up/down icon beside the character name.
            sprite_batch.Draw(Evolution.GlobalResourcesManager.LeftThumbstickUpDownButton, buttom_rect, Color.White);

            sprite_batch.DrawString(sprite_font,
                m_model_name.ToString(),
                    position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);

            // Name area width follows the displayed model name text.
            Vector2 size_clicak = sprite_font.MeasureString(m_model_name.ToString());
            int width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            int height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            m_character_select_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);
            #endregion

            // Four 40-pixel text steps take the text from 90 to 250; the icon gets the same four
            // steps in a different order below.
            position.Y += TEXT_MENU_Y_OFFSET;

            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            position.Y += TEXT_MENU_Y_OFFSET;

            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            position.Y += TEXT_MENU_Y_OFFSET;

            // Icon Y after these steps is 90 + 4 × 40 = 250, aligned with the Back text.
            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            position.X = TEXT_MENU_POSITION_X + a_position.X;
            position.Y += TEXT_MENU_Y_OFFSET;


            // Gamepad or keyboard icon for Back, chosen by whether the default pad is connected.
            if (global::Evolution.EvInput.EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.BButton, buttom_rect, Color.White);
            }
            else
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.EscKey, buttom_rect, Color.White);
            }

            sprite_batch.DrawString(sprite_font,
                ResourcePetanque.Back,
                    position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);


            #region Back
            size_clicak = sprite_font.MeasureString(ResourcePetanque.Back);
            width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            // Back area for the chooser, tested by UpdateSelectCharacterMouseInput.
            m_cancel_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);
            #endregion



            // Ready row at 290.
            buttom_rect.Y += RECTANGLE_Y_OFFSET;
            position.X = TEXT_MENU_POSITION_X + a_position.X;
            position.Y += TEXT_MENU_Y_OFFSET;

            if (global::Evolution.EvInput.EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.AButton, buttom_rect, Color.White);
            }
            else
            {
                sprite_batch.Draw(Evolution.GlobalResourcesManager.EnterKey, buttom_rect, Color.White);
            }
            sprite_batch.DrawString(sprite_font,
            ResourcePetanque.ReadyToPlay,
                    position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);


            #region Ready To Play
            size_clicak = sprite_font.MeasureString(ResourcePetanque.ReadyToPlay);
            width_clickable = buttom_rect.Width + (int)(TEXT_MENU_SCALE * size_clicak.X);
            height_clickable = (int)(TEXT_MENU_SCALE * size_clicak.Y) - CLICKABLE_Y_OFFSET;

            m_ready_clickable = new Rectangle(buttom_rect.X, (int)position.Y, width_clickable, height_clickable);
            #endregion
        }


        /// <summary>
        /// Hit-tests the chooser overlay's areas when the left button has just been released.
        /// Rectangles are tested in fixed order, Ready, Cancel, Character, and the first match
        /// wins, so overlapping areas resolve to the earlier one.
        /// </summary>
        internal EvCharacterEntryClickable UpdateSelectCharacterMouseInput()
        {
            // Rebuilds Draw's layout-to-screen matrix from Evolution.GameWidth and GameHeight
            // rather than the viewport, so both must describe the same size for clicks to line up
            // with the drawing.
            float ratio = Evolution.GameWidth / 1280.0f;
            float ratior = Evolution.GameHeight / 720.0f;
            Matrix m_Scale = Matrix.CreateScale(ratior, ratior, 1.0f);
            Matrix m_MouseMatrix = Matrix.Identity;

            if (Evolution.AspectRatio < 1.6f)
            {
                m_MouseMatrix = Matrix.CreateTranslation((1280.0f - 720.0f * Evolution.GameWidth / Evolution.GameHeight) * 0.5f * -1.0f, 0.0f, 0.0f);
            }
            else
            {
                m_Scale = Matrix.CreateScale(ratio, ratior, 1.0f);
            }
            m_MouseMatrix *= m_Scale;

            // A copy is passed by ref to ComputeRectangle with both matrices, so the stored layout
            // rectangle is left untouched for the next frame.
            Rectangle rectangle_test = m_ready_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            // The release flag is checked first, so the test only matches on the frame the button
            // comes up over the area.
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_READY;
            }
            rectangle_test = m_cancel_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_CANCEL;
            }
            rectangle_test = m_character_select_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_CHARACTER;
            }
            // Also returned when the mouse was released outside every tested area.
            return EvCharacterEntryClickable.CLICKABLE_NO_CLICK;
        }

        /// <summary>
        /// Same matrix and test scheme for the clothes overlay, in order Ready, Cancel, part name,
        /// change part; CLICKABLE_NO_CLICK when nothing matches.
        /// </summary>
        internal EvCharacterEntryClickable UpdateSelectClothesMouseInput()
        {
            float ratio = Evolution.GameWidth / 1280.0f;
            float ratior = Evolution.GameHeight / 720.0f;
            Matrix m_Scale = Matrix.CreateScale(ratior, ratior, 1.0f);
            Matrix m_MouseMatrix = Matrix.Identity;

            if (Evolution.AspectRatio < 1.6f)
            {
                m_MouseMatrix = Matrix.CreateTranslation((1280.0f - 720.0f * Evolution.GameWidth / Evolution.GameHeight) * 0.5f * -1.0f, 0.0f, 0.0f);
            }
            else
            {
                m_Scale = Matrix.CreateScale(ratio, ratior, 1.0f);
            }
            m_MouseMatrix *= m_Scale;

            // Ready and Cancel are shared fields, so these tests use whatever the last drawn
            // overlay stored.
            Rectangle rectangle_test = m_ready_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_READY;
            }
            rectangle_test = m_cancel_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_CANCEL;
            }
            // Part-name area; its width follows the label of the part being edited when it was
            // last drawn.
            rectangle_test = m_parts_name_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_PARTS_NAME;
            }

            // Change-part area from the last DrawSelectClothes.
            rectangle_test = m_parts_change_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_PARTS_CHANGE;
            }
            return EvCharacterEntryClickable.CLICKABLE_NO_CLICK;
        }

        /// <summary>
        /// Hit-tests the CPU/Human and difficulty overlay in order Ready, Cancel, Difficulty,
        /// CPU/Human; the CPU/Human area still matches when m_ordi_disable hid that row.
        /// </summary>
        internal EvCharacterEntryClickable UpdateSelectHumanDifficultyMouseInput()
        {
            float ratio = Evolution.GameWidth / 1280.0f;
            float ratior = Evolution.GameHeight / 720.0f;
            Matrix m_Scale = Matrix.CreateScale(ratior, ratior, 1.0f);
            Matrix m_MouseMatrix = Matrix.Identity;

            if (Evolution.AspectRatio < 1.6f)
            {
                m_MouseMatrix = Matrix.CreateTranslation((1280.0f - 720.0f * Evolution.GameWidth / Evolution.GameHeight) * 0.5f * -1.0f, 0.0f, 0.0f);
            }
            else
            {
                m_Scale = Matrix.CreateScale(ratio, ratior, 1.0f);
            }
            m_MouseMatrix *= m_Scale;

            // Uses the same layout-to-screen matrix as the other two mouse methods.
            Rectangle rectangle_test = m_ready_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_READY;
            }
            rectangle_test = m_cancel_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_CANCEL;
            }
            // Difficulty area is tested before CPU/Human, so the earlier one wins where they
            // overlap.
            rectangle_test = m_difficulty_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_DIFFICULTY;
            }


            // CPU/Human area, rebuilt on every DrawCharacterCPUHumanDifficulty whether or not the
            // row is visible.
            rectangle_test = m_CPU_Human_clickable;
            ComputeRectangle(ref m_Scale, ref m_MouseMatrix, ref rectangle_test);
            if (global::Evolution.EvInput.EvMouse.LeftButtonJustReleased && rectangle_test.Contains(global::Evolution.EvInput.EvMouse.MousePos))
            {
                return EvCharacterEntryClickable.CLICKABLE_HUMAN_CPU;
            }
            // No click this frame.
            return EvCharacterEntryClickable.CLICKABLE_NO_CLICK;
        }
    }
}
