/*
 * Runs one player's slot of the character selection screen, holding six EvCharacterMenuEntry
 * items, one per character. m_menu_index picks which of six screen positions the slot draws at,
 * and m_selected_entry picks the highlighted character. The constructor and LoadContent restore an
 * earlier choice from ScreenManager.PartyGlobal.selected_character_array for that slot. Each entry
 * moves through three stages (Selected, then ClothesChoosen, then ReadyToPlay). UpdateInput
 * advances these with pad buttons or mouse clicks, and cancel steps back one stage. The public
 * properties read or set the highlighted entry's choices for the owning screen.
 */
using static global::Evolution.Evolution;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Evolution;
using Evolution.EvHelpers;
using Evolution.EvInput;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using static Evolution.EvGame.EvParty.EvPartyGlobal.EvPartySelectedCharacterAndBall;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
	/// <summary>
	/// Character selection menu of one player: the player chooses a character,
	/// its clothes, human or computer control and the difficulty, then gets ready.
	/// </summary>
	internal class EvPPCharacterSelectMenuScreen : EvMenuScreen
	{
		/// <summary>
		/// Order must match the CHARACTERn_NAME constants: the constructor pairs entry i with
		/// element i, and the restore loop maps a stored character name back to index i.
		/// </summary>
		private readonly EvSkinnedModelHelper.EvSkinnedModelName[] CHARACTER_FILE_NAME_ARRAY = new EvSkinnedModelHelper.EvSkinnedModelName[] { EvSkinnedModelHelper.EvSkinnedModelName.ROXO,
																																			EvSkinnedModelHelper.EvSkinnedModelName.SIMBA,
																																			EvSkinnedModelHelper.EvSkinnedModelName.MIRA,
																																			EvSkinnedModelHelper.EvSkinnedModelName.LINYAO,
																																			EvSkinnedModelHelper.EvSkinnedModelName.PATRICK,
																																			EvSkinnedModelHelper.EvSkinnedModelName.SVEN 
																																		  };
		
		private const string CHARACTER1_NAME = "ROXO";
		private const string CHARACTER2_NAME = "SIMBA";
		private const string CHARACTER3_NAME = "MIRA";
		private const string CHARACTER4_NAME = "LINYAO";
		private const string CHARACTER5_NAME = "PATRICK";
		private const string CHARACTER6_NAME = "SVEN";
		
		/// <summary>
		/// Slot layout: slots 0, 2 and 4 form the top row (y 55), slots 1, 3 and 5 the bottom row
		/// (y 325), in columns at x 192, 432 and 672.
		/// </summary>
		private static readonly Vector2 POSITION_MENU_0 = new Vector2(192, 55);
		private static readonly Vector2 POSITION_MENU_1 = new Vector2(192, 325);
		private static readonly Vector2 POSITION_MENU_2 = new Vector2(432, 55);
		private static readonly Vector2 POSITION_MENU_3 = new Vector2(432, 325);
		private static readonly Vector2 POSITION_MENU_4 = new Vector2(672, 55);
		private static readonly Vector2 POSITION_MENU_5 = new Vector2(672, 325);
		
		/// <summary>
		/// Model anchors for the same six slots; Draw converts them for the resolution every frame,
		/// while LoadContent assigns them unconverted.
		/// </summary>
		private static readonly Vector3 MODEL_POSITION_MENU_0 = new Vector3(478, 380, 00);
		private static readonly Vector3 MODEL_POSITION_MENU_1 = new Vector3(478, 650, 00);
		private static readonly Vector3 MODEL_POSITION_MENU_2 = new Vector3(727, 380, 00);
		private static readonly Vector3 MODEL_POSITION_MENU_3 = new Vector3(727, 650, 00);
		private static readonly Vector3 MODEL_POSITION_MENU_4 = new Vector3(960, 380, 00);
		private static readonly Vector3 MODEL_POSITION_MENU_5 = new Vector3(960, 650, 00);
		
		private const float MENU_TITLE_SCALE = 1.0f;
		
		/// <summary>
		/// Slot number 0..5; Draw throws for any other value.
		/// </summary>
		private int m_menu_index;
		private bool m_is_ready;
		
		/// <summary>
		/// When false, every entry is forced to human control and SelectedHuman always reports
		/// true.
		/// </summary>
		private bool m_can_choose_ordi = true;
		
		/// <summary>
		/// Affects only the highlighted entry, unlike IsClientConnected and IsClientSelected, which
		/// are pushed to every entry.
		/// </summary>
		public bool IsBeingEdited
		{
			set
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				edited_entry.IsUserEditing = value;
			}
		}
		
		public bool IsClientConnected
		{
			set
			{
				for(int i = 0; i < MenuEntries.Count; ++i)
				{
					EvCharacterMenuEntry edited_entry = MenuEntries[i] as EvCharacterMenuEntry;
					if(edited_entry != null)
					{
						edited_entry.IsCliendConnected = value;
					}
				}
			}
		}
		
		internal bool IsClientSelected
		{
			set
			{
				for(int i = 0; i < MenuEntries.Count; ++i)
				{
					EvCharacterMenuEntry edited_entry = MenuEntries[i] as EvCharacterMenuEntry;
					if(edited_entry != null)
					{
						edited_entry.IsClientSelected = value;
					}
				}
			}
		}

		/// <summary>
		/// The getter reads the highlighted entry; the setter highlights the entry whose
		/// CharacterName matches and leaves m_selected_entry unchanged when none does.
		/// </summary>
		public EvSkinnedModelHelper.EvSkinnedModelName SelectedCharacterName
		{
			get
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				return edited_entry.CharacterName;
			}
			
			set
			{
				for(int i = 0; i < MenuEntries.Count; ++i)
				{
					EvCharacterMenuEntry edited_entry = MenuEntries[i] as EvCharacterMenuEntry;
					if(edited_entry.CharacterName == value)
					{
						m_selected_entry = i;
					}
				}
			}
		}
		
		public int[] SelectedClothesArray
		{
			get
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				return edited_entry.ClothesArray;
			}
		}
		
		public EvCharacterDifficultyLevel SelectedDifficulty
		{
			get
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				return edited_entry.NormalDifficulty;
			}
			
			set
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				edited_entry.NormalDifficulty = value;
			}
		}
		
		/// <summary>
		/// Reports true without asking the entry while CPU control is disabled.
		/// </summary>
		public bool SelectedHuman
		{
			get
			{
				if(m_can_choose_ordi)
				{
					EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
					return edited_entry.HumanPlayer;
				}
				
				return true;
			}
			
			set
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				
				if(m_can_choose_ordi)
				{
					edited_entry.HumanPlayer = value;
				}
				else
				{
					edited_entry.HumanPlayer = true;
				}
			}
		}
		
		public bool Selected
		{
			get
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				return edited_entry.Selected;
			}
			
			set
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				edited_entry.Selected = value;
			}
		}
		
		public bool ClothesChoosen
		{
			get
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				return edited_entry.ClothesChoosen;
			}
			
			set
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				edited_entry.ClothesChoosen = value;
			}
		}
		
		/// <summary>
		/// Keeps the screen flag and the highlighted entry's ReadyToPlay in step; UpdateInput goes
		/// through this property when readying or unreadying.
		/// </summary>
		public bool Ready
		{
			get
			{
				return m_is_ready;
			}
			
			set
			{
				m_is_ready = value;
				
				EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
				
				edited_entry.ReadyToPlay = value;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public EvPPCharacterSelectMenuScreen(string a_menu_title, int a_menu_index, ContentManager a_content_manager, EvScreenManager a_screen_manager)
			: base(a_menu_title)
		{
			// Slot n first highlights character n; the restore loop below can replace this.
			m_menu_index = a_menu_index;
			
			EvCharacterMenuEntry character1_entry = new EvCharacterMenuEntry(CHARACTER1_NAME, CHARACTER_FILE_NAME_ARRAY[0]);
			character1_entry.m_on_selected_event += OnSelectCharacter;
			MenuEntries.Add(character1_entry);

			EvCharacterMenuEntry character2_entry = new EvCharacterMenuEntry(CHARACTER2_NAME, CHARACTER_FILE_NAME_ARRAY[1]);
			character2_entry.m_on_selected_event += OnSelectCharacter;
			MenuEntries.Add(character2_entry);
			
			EvCharacterMenuEntry character3_entry = new EvCharacterMenuEntry(CHARACTER3_NAME, CHARACTER_FILE_NAME_ARRAY[2]);
			character3_entry.m_on_selected_event += OnSelectCharacter;
			MenuEntries.Add(character3_entry);
			
			EvCharacterMenuEntry character4_entry = new EvCharacterMenuEntry(CHARACTER4_NAME, CHARACTER_FILE_NAME_ARRAY[3]);
			character4_entry.m_on_selected_event += OnSelectCharacter;
			MenuEntries.Add(character4_entry);
			
			EvCharacterMenuEntry character5_entry = new EvCharacterMenuEntry(CHARACTER5_NAME, CHARACTER_FILE_NAME_ARRAY[4]);
			character5_entry.m_on_selected_event += OnSelectCharacter;
			MenuEntries.Add(character5_entry);
			
			EvCharacterMenuEntry character6_entry = new EvCharacterMenuEntry(CHARACTER6_NAME, CHARACTER_FILE_NAME_ARRAY[5]);
			character6_entry.m_on_selected_event += OnSelectCharacter;
			MenuEntries.Add(character6_entry);
			
			m_selected_entry = a_menu_index;
			// Must be assigned before the loop, which reads ScreenManager.PartyGlobal.
			this.ScreenManager = a_screen_manager;
			
			int menu_index = m_menu_index;
			
			for(int i = 0; i < CHARACTER_FILE_NAME_ARRAY.Length; ++i)
			{
				// A null slot means no earlier choice, so the default highlight and settings stay;
				// otherwise the stored character is highlighted and its human and difficulty
				// settings are copied onto its entry.
				if(ScreenManager.PartyGlobal.selected_character_array[menu_index] != null && ScreenManager.PartyGlobal.selected_character_array[menu_index].m_character_name == CHARACTER_FILE_NAME_ARRAY[i])
				{
					m_selected_entry = i;
					EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
					edited_entry.HumanPlayer = ScreenManager.PartyGlobal.selected_character_array[menu_index].m_is_human;
					edited_entry.NormalDifficulty = ScreenManager.PartyGlobal.selected_character_array[menu_index].m_is_normal_difficulty;
				}
			}
			
			// Fraction of the viewport height used by Draw, e.g. 72 pixels at a height of 720.
			MenuTitlePositionY = 0.1f;
			
			this.m_content = a_content_manager;
		}
		
		/// <summary>
		/// Each select event advances the entry by one stage, Selected, then ClothesChoosen, then
		/// ReadyToPlay; once all three are true, further events change nothing.
		/// </summary>
		private void OnSelectCharacter(object a_sender, EventArgs an_arg)
		{
			EvCharacterMenuEntry entry = a_sender as EvCharacterMenuEntry;
			if(entry != null)
			{
				if(entry.Selected == false)
				{
					entry.Selected = true;
				}
				else if(entry.ClothesChoosen == false)
				{
					entry.ClothesChoosen = true;
				}
				else if(entry.ReadyToPlay == false)
				{
					entry.ReadyToPlay = true;
				}
			}
		}
		
		/// <summary>
		/// Only disabling touches the entries, forcing HumanPlayer on each; calling with false
		/// changes m_can_choose_ordi alone.
		/// </summary>
		internal void DisableOrdi(bool a_disable)
		{
			m_can_choose_ordi = !a_disable;
			
			if(m_can_choose_ordi == false)
			{
				for(int i = 0; i < MenuEntries.Count; ++i)
				{
					EvCharacterMenuEntry edited_entry = MenuEntries[i] as EvCharacterMenuEntry;
					edited_entry.HumanPlayer = true;
					edited_entry.DisableOrdi = a_disable;
				}
			}
		}
		
		public override void Draw(GameTime a_game_time)
		{
			SpriteBatch spriteBatch = ScreenManager.ScreensSpriteBatch;

			// Draw each menu entry in turn.
			for (int entry_index = 0; entry_index < MenuEntries.Count; entry_index++)
			{
				EvCharacterMenuEntry edited_entry = MenuEntries[entry_index] as EvCharacterMenuEntry;
				
				// Nothing is shown as selected while the screen is inactive.
				bool is_selected = IsActive && (entry_index == m_selected_entry);
				
				Vector2 entry_position;
				Vector3 model_position;
				switch(m_menu_index)
				{
				case 0:
					{
						entry_position = POSITION_MENU_0;
						model_position = MODEL_POSITION_MENU_0;
					}break;
				case 1:
					{
						entry_position = POSITION_MENU_1;
						model_position = MODEL_POSITION_MENU_1;
					}break;
				case 2:
					{
						entry_position = POSITION_MENU_2;
						model_position = MODEL_POSITION_MENU_2;
					}break;
				case 3:
					{
						entry_position = POSITION_MENU_3;
						model_position = MODEL_POSITION_MENU_3;
					}break;
				case 4:
					{
						entry_position = POSITION_MENU_4;
						model_position = MODEL_POSITION_MENU_4;
					}break;
				case 5:
					{
						entry_position = POSITION_MENU_5;
						model_position = MODEL_POSITION_MENU_5;
					}break;
				default:
					{
						throw(new Exception("invalid menu index"));
					}
				}
				
				// model_position is a local copy, so the static anchor is not changed by the
				// conversion.
				EvMathHelper.Get3DOrthoPositionAccordingToResolution(ref model_position);
				
				edited_entry.ModelPosition = model_position;
				
				MenuEntries[entry_index].Draw(this, entry_position, is_selected, a_game_time);
			}
			
			spriteBatch.Begin();
			
			// Only slot 0 draws the title.
			if(m_menu_index == 0)
			{
				SpriteFont font = GlobalResourcesManager.ScreensFont;
				Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
				
				Vector2 title_position = new Vector2(MenuTitlePositionX * viewport.Width, MenuTitlePositionY * viewport.Height);

				// Half the text width as origin centres the title on MenuTitlePositionX; a zero Y
				// keeps its top edge at the given height.
				Vector2 title_origin = font.MeasureString(MenuTitle) / 2.0f;
				
				title_origin.Y = 0.0f;
				
				Color titleColor = new Color(m_title_color.R, m_title_color.G, m_title_color.B, TransitionAlpha);

				// E.g. a 1080-pixel viewport gives a scale of 1.5.
				float title_scale = MENU_TITLE_SCALE * (viewport.Height / 720.0f);
				
				// Make the title slide into place during transitions, using a
				// power curve to make things look more interesting (this makes
				// the movement slow down as it nears the end).
				float half_transition_position = (float)Math.Pow(TransitionPosition, 2);
				
				// At TransitionPosition 0.5 the title sits 25 pixels higher, and at 1.0 it sits
				// 100 pixels higher.
				title_position.Y -= half_transition_position * 100;
				
				ScreenManager.ScreensSpriteBatch.DrawString(font, MenuTitle, title_position, titleColor, 0.0f, title_origin, title_scale, SpriteEffects.None, 0.0f);
			}
			
			spriteBatch.End();
		}

		public override void LoadContent()
		{
			// Loads every entry and gives each one its slot's unconverted model anchor.
			for(int entry_index = 0; entry_index < MenuEntries.Count; ++entry_index)
			{
				MenuEntries[entry_index].LoadContent(this);
				
				EvCharacterMenuEntry edited_entry = MenuEntries[entry_index] as EvCharacterMenuEntry;
				
				switch(m_menu_index)
				{
				case 0:
					{
						edited_entry.ModelPosition = MODEL_POSITION_MENU_0;
					}break;
				case 1:
					{
						edited_entry.ModelPosition = MODEL_POSITION_MENU_1;
					}break;
				case 2:
					{
						edited_entry.ModelPosition = MODEL_POSITION_MENU_2;
					}break;
				case 3:
					{
						edited_entry.ModelPosition = MODEL_POSITION_MENU_3;
					}break;
				case 4:
					{
						edited_entry.ModelPosition = MODEL_POSITION_MENU_4;
					}break;
				case 5:
					{
						edited_entry.ModelPosition = MODEL_POSITION_MENU_5;
					}break;
				}
				
				// Restores stored clothes only on the entry highlighted by the constructor, and
				// only when the slot has an earlier choice.
				if(m_selected_entry == entry_index && ScreenManager.PartyGlobal.selected_character_array[m_menu_index] != null)
				{
					edited_entry.InitializeClothes(ScreenManager.PartyGlobal.selected_character_array[m_menu_index].m_clothes_array);
				}
			}
		}
		
		/// <summary>
		/// Dispatches by the highlighted entry's stage: before a character is selected, mouse
		/// clicks cycle or confirm the character; after that, input edits clothes, then control and
		/// difficulty.
		/// </summary>
		public override void UpdateInput(EvGameScreenInputState an_input_state)
		{
			EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
			if(edited_entry.Selected == true)
			{
				// Cancel steps back one stage: ready becomes not ready, chosen clothes reopen
				// clothes editing, and otherwise the character is deselected.
				if(an_input_state.MenuCancel)
				{
					if(!edited_entry.ReadyToPlay)
					{
						if(!edited_entry.ClothesChoosen)
						{
							edited_entry.Selected = false;
						}
						else
						{
							edited_entry.ClothesChoosen = false;
						}
					}
					else
					{
						this.Ready = false;
					}
				}
				
				// Runs after the cancel handling in the same frame, so a cancel that clears
				// ClothesChoosen sends this frame's input to the clothes branch below.
				if(edited_entry.ClothesChoosen)
				{
					// The mouse query is made again in each test; short-circuit evaluation skips
					// it when the button was pressed.
					if(an_input_state.XButtonJustPressed || edited_entry.UpdateSelectHumanDifficultyMouseInput() == EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_HUMAN_CPU)
					{
						// With CPU control disabled the toggle is ignored and no sound plays.
						if(m_can_choose_ordi)
						{
							edited_entry.HumanPlayer = !edited_entry.HumanPlayer;
							
							if(Evolution.SoundManager != null)
							{
								Evolution.SoundManager.Play2DCue("upAndDown");
							}
						}
					}
					
					if(an_input_state.YButtonJustPressed || edited_entry.UpdateSelectHumanDifficultyMouseInput() == EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_DIFFICULTY)
					{
						edited_entry.NextDifficulty();
						
						if(Evolution.SoundManager != null)
						{
							Evolution.SoundManager.Play2DCue("upAndDown");
						}
					}
					
					if(an_input_state.MenuSelect || edited_entry.UpdateSelectHumanDifficultyMouseInput() == EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_READY)
					{
						if(Evolution.SoundManager != null)
						{
							Evolution.SoundManager.Play2DCue("menuPressA");
						}
						
						this.Ready = true;
					}
					
					// Mouse cancel unreadies a ready entry and otherwise reopens clothes editing.
					if(edited_entry.UpdateSelectHumanDifficultyMouseInput() == EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_CANCEL)
					{
						if(edited_entry.ReadyToPlay)
						{
							this.Ready = false;
						}
						else
						{
							edited_entry.ClothesChoosen = false;
						}
					}
				}
				else
				{
					// The else-if chain performs at most one clothes action per frame, checked in
					// the order left, right, up, down, select, cancel.
					if(an_input_state.MenuLeft)
					{
						edited_entry.SetPreviousClothes();
						
						if(Evolution.SoundManager != null)
						{
							Evolution.SoundManager.Play2DCue("upAndDown");
						}
					}
					else if(an_input_state.MenuRight || edited_entry.UpdateSelectClothesMouseInput() == EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_PARTS_NAME)
					{
						edited_entry.SetNextClothes();
						
						if(Evolution.SoundManager != null)
						{
							Evolution.SoundManager.Play2DCue("upAndDown");
						}
					}
					else if(an_input_state.MenuUp)
					{
						edited_entry.SetPreviousPart();
						
						if(Evolution.SoundManager != null)
						{
							Evolution.SoundManager.Play2DCue("upAndDown");
						}
					}
					else if(an_input_state.MenuDown || edited_entry.UpdateSelectClothesMouseInput() == EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_PARTS_CHANGE)
					{
						edited_entry.SetNextPart();
						
						if(Evolution.SoundManager != null)
						{
							Evolution.SoundManager.Play2DCue("upAndDown");
						}
					}
					else if(an_input_state.MenuSelect || edited_entry.UpdateSelectClothesMouseInput() == EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_READY)
					{
						if(Evolution.SoundManager != null)
						{
							Evolution.SoundManager.Play2DCue("menuPressA");
						}
						
						this.ClothesChoosen = true;
					}
					else if(edited_entry.UpdateSelectClothesMouseInput() == EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_CANCEL)
					{
						edited_entry.Selected = false;
					}
				}
			}
			else
			{
				// Marks the highlighted entry as being edited before any character has been
				// selected.
				edited_entry.IsUserEditing = true;
				
				switch(UpdateSelectCharacterMouseInput())
				{
				case EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_READY:
					{
						if(Evolution.SoundManager != null)
						{
							Evolution.SoundManager.Play2DCue("menuPressA");
						}
						OnSelectEntry();
					}break;
				case EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_CHARACTER:
					{
						// Cycles the highlight with wraparound, e.g. with six entries 5 becomes 0.
						m_selected_entry++;

						if (m_selected_entry >= MenuEntries.Count)
						{
							m_selected_entry = 0;
						}

						if(Evolution.SoundManager != null)
						{
							Evolution.SoundManager.Play2DCue("upAndDown");
						}
					}break;
				case EvCharacterMenuEntry.EvCharacterEntryClickable.CLICKABLE_NO_CLICK:
					{
						// The base screen's input handling runs only when the mouse hit nothing on
						// the entry.
						base.UpdateInput(an_input_state);
					}break;
				}
			}
		}
		
		/// <summary>
		/// Forwards to the highlighted entry, which reports what the mouse hit.
		/// </summary>
		public EvCharacterMenuEntry.EvCharacterEntryClickable UpdateSelectCharacterMouseInput()
		{
			EvCharacterMenuEntry edited_entry = MenuEntries[m_selected_entry] as EvCharacterMenuEntry;
			return edited_entry.UpdateSelectCharacterMouseInput();
		}
	}
}
