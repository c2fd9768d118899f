/*
 * Shows a full-screen background image with "back" and "select" prompts, and closes itself when
 * either prompt is used. Draw stretches the texture over the viewport and then calls
 * DrawNavigationButtons. DrawNavigationButtons draws the prompts and rebuilds m_clickable_ok and
 * m_clickable_cancel on every frame. UpdateInput hit-tests the mouse against those two rectangles,
 * so it always sees the layout from the latest Draw, and both rectangles stay empty until the
 * first Draw. Menu cancel, menu select and a left-button release inside either rectangle all lead
 * to the same result: a sound cue, then ExitScreen.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Evolution.EvHelpers;
using Evolution.EvInput;
using Evolution.EvGame;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;

namespace Evolution.EvGameState.EvGameScreens
{
	class EvNavigableBackgroundScreen : EvBackgroundScreen
	{
		/// <summary>
		/// Scale factor passed to DrawString for the button icon, and also used to scale the icon's
		/// width and height inside the hit rectangles.
		/// </summary>
		protected const float SPRITE_SIZE = 0.5f;

		protected static readonly Color FONT_COLOR = Color.WhiteSmoke;

		//  Clickable region of the select message
		protected Rectangle m_clickable_ok;

		//  Clickable region of the back message
		protected Rectangle m_clickable_cancel;

		public EvNavigableBackgroundScreen( String a_texture_name )
			: base( a_texture_name )
		{
		}

		public override void UpdateInput( EvGameScreenInputState an_input_state )
		{
			base.UpdateInput( an_input_state );

			// OK and cancel are not told apart here; any of the four triggers closes the screen. A
			// default (empty) rectangle contains no point, so clicks cannot match before the first
			// Draw.
			if( an_input_state.MenuCancel ||
				an_input_state.MenuSelect ||
				( m_clickable_cancel.Contains( EvMouse.MousePos ) && EvMouse.LeftButtonJustReleased ) ||
				( m_clickable_ok.Contains( EvMouse.MousePos ) && EvMouse.LeftButtonJustReleased ) )
			{
				// The sound is skipped when no sound manager exists, but the screen still exits.
				if( Evolution.SoundManager != null )
				{
					Evolution.SoundManager.Play2DCue( "menuPressB" );
				}
				ExitScreen();
			}
		}

		public override void Draw( GameTime a_game_time )
		{
            Viewport v_viewport = ScreenManager.GraphicsDevice.Viewport;
			// TransitionAlpha is used below as a grey tint with full opacity, so during a
			// transition the background darkens toward black rather than becoming transparent. For
			// example, an alpha of 128 gives the tint (128,128,128) and halves the brightness.
			byte v_new_alpha = TransitionAlpha;
			SpriteBatch v_sprite_batch = ScreenManager.ScreensSpriteBatch;

			//  Draw background texture
			Rectangle v_source = new Rectangle( 0, 0, v_viewport.Width, v_viewport.Height );
			Rectangle v_default_source = new Rectangle( 0, 0, m_background_texture.Width, m_background_texture.Height );
			// The full-texture source rectangle is cropped in place by the helper before drawing,
			// so only part of the texture may be shown.
			EvMathHelper.CropSourceRectangleAccordingToRatio( ref v_default_source );

			// The background gets its own Begin/End pair, which closes the batch before
			// DrawNavigationButtons draws the prompts on top.
			v_sprite_batch.Begin();
			v_sprite_batch.Draw( m_background_texture, v_source, v_default_source, new Color( v_new_alpha, v_new_alpha, v_new_alpha ) );
			v_sprite_batch.End();

			DrawNavigationButtons();
		}

		/// <summary>
		/// Both branches use the same layout and differ only in icons: gamepad A/B when the default
		/// player's pad is connected, Enter/Esc otherwise. Each hit rectangle starts at the message
		/// position and is shifted up by an eighth of the BButton height in all four cases. Its
		/// width is the scaled icon width plus the measured text width, and its height is the
		/// scaled icon height. Example: a 64x64 icon, text 100 wide and position (50,600) give the
		/// rectangle (50, 592, 132, 32) before resolution adjustment.
		/// </summary>
		protected virtual void DrawNavigationButtons()
		{
			// Text keeps the WhiteSmoke RGB and takes TransitionAlpha as its alpha, so the prompts
			// fade by transparency, unlike the background.
			Color v_font_color = new Color( FONT_COLOR.R, FONT_COLOR.G, FONT_COLOR.B, TransitionAlpha );
			// The pad is checked on every draw, so connecting or disconnecting it swaps the icons
			// and the hit rectangles on the next frame.
			if( EvGamePadsManager.GetGamePad( Evolution.m_default_player_index ).Connected )
			{
				//  Back message Position
				Vector2 v_back_message_position = EvMessagePositionHelper.m_menu_B_button_messages_pos;
				Evolution.FontManager.DrawString( Evolution.GlobalResourcesManager.BButton, SPRITE_SIZE, ResourcePetanque.Back, v_back_message_position, v_font_color, 1 );

				Vector2 v_message_size = Evolution.FontManager.MeasureSecondFontString( ResourcePetanque.Back );
				m_clickable_cancel = new Rectangle( (int)( v_back_message_position.X ), (int)( v_back_message_position.Y ) - Evolution.GlobalResourcesManager.BButton.Height / 8, (int)( Evolution.GlobalResourcesManager.BButton.Width * SPRITE_SIZE + v_message_size.X ), (int)( Evolution.GlobalResourcesManager.BButton.Height * SPRITE_SIZE ) );
				// The rectangle is adjusted in place for the current resolution before it is kept
				// for the next UpdateInput hit test.
				EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution( ref m_clickable_cancel, true );

				//  Select message position
				Vector2 v_select_message_position = EvMessagePositionHelper.m_menu_A_button_messages_pos;
				Evolution.FontManager.DrawString( Evolution.GlobalResourcesManager.AButton, SPRITE_SIZE, ResourcePetanque.Select, v_select_message_position, v_font_color, 1 );

				v_message_size = Evolution.FontManager.MeasureSecondFontString( ResourcePetanque.Select );
				m_clickable_ok = new Rectangle( (int)( v_select_message_position.X ), (int)( v_select_message_position.Y ) - Evolution.GlobalResourcesManager.BButton.Height / 8, (int)( Evolution.GlobalResourcesManager.AButton.Width * SPRITE_SIZE + v_message_size.X ), (int)( Evolution.GlobalResourcesManager.AButton.Height * SPRITE_SIZE ) );
				EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution( ref m_clickable_ok, true );
			}
			else
			{
				//  Back message Position
				Vector2 v_back_message_position = EvMessagePositionHelper.m_menu_B_button_messages_pos;
				Evolution.FontManager.DrawString( Evolution.GlobalResourcesManager.EscKey, SPRITE_SIZE, ResourcePetanque.Back, v_back_message_position, v_font_color, 1 );

				Vector2 v_message_size = Evolution.FontManager.MeasureSecondFontString( ResourcePetanque.Back );
				m_clickable_cancel = new Rectangle( (int)( v_back_message_position.X ), (int)( v_back_message_position.Y ) - Evolution.GlobalResourcesManager.BButton.Height / 8, (int)( Evolution.GlobalResourcesManager.EscKey.Width * SPRITE_SIZE + v_message_size.X ), (int)( Evolution.GlobalResourcesManager.EscKey.Height * SPRITE_SIZE ) );
				EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution( ref m_clickable_cancel, true );

				//  Select message position
				Vector2 v_select_message_position = EvMessagePositionHelper.m_menu_A_button_messages_pos;
				Evolution.FontManager.DrawString( Evolution.GlobalResourcesManager.EnterKey, SPRITE_SIZE, ResourcePetanque.Select, v_select_message_position, v_font_color, 1 );

				v_message_size = Evolution.FontManager.MeasureSecondFontString( ResourcePetanque.Select );
				m_clickable_ok = new Rectangle( (int)( v_select_message_position.X ), (int)( v_select_message_position.Y ) - Evolution.GlobalResourcesManager.BButton.Height / 8, (int)( Evolution.GlobalResourcesManager.EnterKey.Width * SPRITE_SIZE + v_message_size.X ), (int)( Evolution.GlobalResourcesManager.EnterKey.Height * SPRITE_SIZE ) );
				EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution( ref m_clickable_ok, true );
			}
		}
	}
}
