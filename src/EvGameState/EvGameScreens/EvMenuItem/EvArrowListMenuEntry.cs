/*
 * A generic menu entry that lets the user step through a list of values with left and right arrow
 * buttons, drawing the current value's text between two arrow textures. Values are appended with
 * AddElement. Draw calls m_string_func on the current element, so it needs a delegate and at least
 * one element. After drawing, Draw recomputes the on-screen rectangles, and UpdateMouseInput tests
 * mouse releases against the rectangles left by the previous Draw, stepping the index with
 * wraparound.
 */
using static global::Evolution.Evolution;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvHelpers;
using Evolution;
using Evolution.EvInput;
using System.Collections.Generic;

namespace Evolution.EvGameState.EvGameScreens.EvMenuItem
{
	///
	/// A 'ListMenuEntry' has the ability to make the user select one of many.
	/// The list is predefined, by the programmer and the 'drawer' specifies
	/// how to convert the string format to an appropriate text for display.
	///
	internal class EvArrowListMenuEntry<T> : EvMenuEntry
	{
		/// <summary>
		/// Multiplier applied to the measured text size before it is scaled to the resolution; at
		/// 1.0 it leaves the size unchanged.
		/// </summary>
		private float FONT_SIZE = 1.0f;

		private List<T> m_elements_list = new List<T>();
		/// <summary>
		/// Position in m_elements_list; NextElement and PreviousElement wrap it, while
		/// SetCurrentElementByIndex stores the value as given, so callers keep it within 0..Count-1
		/// because CurrentElement and Draw index the list with it directly.
		/// </summary>
		private int m_current_element_index = 0;

		private Vector2 m_left_arrow_size;
		private Vector2 m_right_arrow_size;
		private Vector2 m_string_size;
		
		/// <summary>
		/// Screen-space hit areas filled by CalculateClickable and read by UpdateMouseInput.
		/// </summary>
		private Rectangle m_left_arrow_rect;
		private Rectangle m_right_arrow_rect;
		
		/// <summary>
		/// Turns an element into the text shown between the arrows; Draw calls it every frame, so
		/// it must be assigned before the first Draw.
		/// </summary>
		public EvArrowListFormatStringDelegate m_string_func = null;
		
		public delegate string EvArrowListFormatStringDelegate(T an_item);

		public T CurrentElement
		{
			get
			{
				// Throws when no element has been added, since index 0 is then out of range.
				return m_elements_list[m_current_element_index];
			}
		}
		
		/// Constructors
		///
		public EvArrowListMenuEntry(string a_state_bar_text) : base(null, a_state_bar_text)
		{
		}


		public void AddElement(T an_item)
		{
			m_elements_list.Add(an_item);
		}
		
		
		/// <summary>
		/// Lays the entry out as left arrow, text, right arrow, starting at Position converted for
		/// the resolution. font_index 0 measures with ScreensFont and any other value with
		/// ScreensSecondFont. For example, at 1920x1080 both scales are 1.5, so a 32x32 arrow
		/// becomes 48x48.
		/// </summary>
		protected override void CalculateClickable(float res_scale, int font_index)
		{
			if (font_index == 0)
			{
				m_string_size = GlobalResourcesManager.ScreensFont.MeasureString(Text);
			}
			else
			{
				m_string_size = GlobalResourcesManager.ScreensSecondFont.MeasureString(Text);
			}
			
			m_string_size *= FONT_SIZE;
			
			float width_scale = Evolution.GameWidth / 1280.0f;
			float height_scale = Evolution.GameHeight / 720.0f;
			
			// Arrows use the height ratio on both axes so they keep their shape on screens that
			// are not 16:9, while the text below is stretched by width and height separately.
			Matrix scaleMatrix = Matrix.CreateScale(height_scale, height_scale, 1.0f);
			
			m_left_arrow_size = new Vector2(GlobalResourcesManager.LeftArrowListButton.Width, GlobalResourcesManager.LeftArrowListButton.Height);
			m_right_arrow_size = new Vector2(GlobalResourcesManager.RightArrowListButton.Width, GlobalResourcesManager.RightArrowListButton.Height);
			
			m_left_arrow_size = Vector2.Transform(m_left_arrow_size, scaleMatrix);
			m_right_arrow_size = Vector2.Transform(m_right_arrow_size, scaleMatrix);

			scaleMatrix = Matrix.CreateScale(width_scale, height_scale, 1.0f);
			
			m_string_size = Vector2.Transform(m_string_size, scaleMatrix);
			
			Vector2 temp_position = Position;
			
			EvMathHelper.GetPositionAccordingToResolution(ref temp_position);
			
			m_left_arrow_rect.X = (int)temp_position.X;
			m_left_arrow_rect.Y = (int)temp_position.Y;
			m_left_arrow_rect.Width = (int)m_left_arrow_size.X;
			m_left_arrow_rect.Height = (int)(m_left_arrow_size.Y);
			
			m_entry_rect.X = (int)temp_position.X;
			m_entry_rect.Y = (int)temp_position.Y;
			// The entry spans all three parts, e.g. 48 + 200 + 48 = 296 pixels wide.
			m_entry_rect.Width = (int)(m_left_arrow_size.X + m_string_size.X + m_right_arrow_size.X);
			m_entry_rect.Height = (int)(m_string_size.Y);
			
			m_right_arrow_rect.Y = (int)temp_position.Y;
			// Places the right arrow flush with the right edge of the entry rectangle.
			m_right_arrow_rect.X = m_entry_rect.X + m_entry_rect.Width - (int)(m_right_arrow_size.X);
			m_right_arrow_rect.Width = (int)m_right_arrow_size.X;
			m_right_arrow_rect.Height = (int)(m_right_arrow_size.Y);
		}
		
		public override void Draw(EvMenuScreen a_screen, Vector2 a_position, bool an_is_selected, GameTime a_game_time)
		{
			// Text is rebuilt from the current element every frame, so index changes show up on
			// the next Draw without further calls.
			Text = m_string_func(m_elements_list[m_current_element_index]);
			
			Color color = an_is_selected ? SELECTED_ENTRY_COLOR : UNSELECTED_ENTRY_COLOR;

			color = new Color(color.R, color.G, color.B, a_screen.TransitionAlpha);

			Viewport viewport = a_screen.ScreenManager.GraphicsDevice.Viewport;
			float res_scale = viewport.Height / 720.0f;
			
			// Rectangle is a struct, so advancing this copy along X leaves m_entry_rect untouched.
			Rectangle m_rectangle = m_entry_rect;
			
			m_rectangle.Width = (int)m_left_arrow_size.X;
			m_rectangle.Height = (int)m_left_arrow_size.Y;
		
			a_screen.ScreenManager.ScreensSpriteBatch.Draw(GlobalResourcesManager.LeftArrowListButton, m_rectangle, color);
			
			m_rectangle.X += m_rectangle.Width;
			m_rectangle.Width = (int)m_string_size.X;
			m_rectangle.Height = (int)m_string_size.Y;
		
			a_screen.ScreenManager.ScreensSpriteBatch.DrawString(GlobalResourcesManager.ScreensSecondFont, Text, new Vector2(m_rectangle.X, m_rectangle.Y), color, 0,
			                                                                      Vector2.Zero,
			                                                                      a_screen.ScreenManager.GraphicsDevice.Viewport.Width / 1280.0f, SpriteEffects.None, 0);
			
			m_rectangle.X += (int)m_string_size.X;
			
			m_rectangle.Width = (int)m_right_arrow_size.X;
			m_rectangle.Height = (int)m_right_arrow_size.Y;
		
			a_screen.ScreenManager.ScreensSpriteBatch.Draw(GlobalResourcesManager.RightArrowListButton, m_rectangle, color);
		
			if (an_is_selected == true)
			{
				if (m_state_bar_text != null)
				{
					Vector2 _state_bar_position = Position;
					// Centres the state bar horizontally while keeping the entry's Y position.
					_state_bar_position.X = GameWidth / 2.0f;
				
					DrawStateText(a_screen, ref _state_bar_position, ref color, res_scale);
				}
			}

			// Font index 1 matches the ScreensSecondFont used by DrawString above, so the hit
			// rectangles fit the text just drawn.
			CalculateClickable(res_scale, 1);
		}

		
		protected override bool UpdateMouseInput(bool an_is_selected)
		{
			// The else-if means one release moves the index by at most one step, with the left
			// arrow checked first.
			if(EvMouse.LeftButtonJustReleased && m_left_arrow_rect.Contains(EvMouse.MousePos))
			{
				this.PreviousElement();
			}
			else if(EvMouse.LeftButtonJustReleased && m_right_arrow_rect.Contains(EvMouse.MousePos))
			{
				this.NextElement();
			}
			
			return base.UpdateMouseInput(an_is_selected);
		}
		
		/// <summary>
		/// Wraps forward, e.g. with 3 elements index 2 becomes 3 and then 0.
		/// </summary>
		public void NextElement()
		{
			this.m_current_element_index++;
			
			if(m_current_element_index >= m_elements_list.Count)
			{
				m_current_element_index = 0;
			}
		}
		
		/// <summary>
		/// Wraps backward, e.g. index 0 becomes -1 and then Count - 1.
		/// </summary>
		public void PreviousElement()
		{
			this.m_current_element_index--;
			
			if(m_current_element_index < 0)
			{
				m_current_element_index = m_elements_list.Count - 1;
			}
		}

		internal void SetCurrentElementByIndex(int an_index)
		{
			m_current_element_index = an_index;
		}
	}
}
