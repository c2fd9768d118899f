/*
 * Provides the shared behaviour of list-style menu screens: subclasses fill MenuEntries in their
 * constructors and attach handlers, and this class draws, updates and navigates them. Each frame
 * Update lets entries claim the selection, UpdateInput moves m_selected_entry with wraparound or
 * fires select and cancel from keys, pad or mouse, and Draw lays the entries out vertically before
 * drawing the title, version string and navigation hints. The mouse hit boxes that UpdateInput
 * tests are the rectangles rebuilt by the latest DrawNavigationButtons call, so mouse input
 * depends on a prior draw. Cancel exits the screen unless a subclass overrides OnCancel.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Evolution;
using Evolution.EvHelpers;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvGame;
using Evolution.EvInput;
using Evolution.EvGame.EvParty;
using Evolution.EvNetwork;
using Microsoft.Xna.Framework.GamerServices;

namespace Evolution.EvGameState.EvGameScreens
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    internal abstract class EvMenuScreen : EvGameScreen
    {
        #region Fields

        /// <summary>
        /// Scale applied to the button and key icons and to the width and height of their clickable
        /// rectangles; 0.5 halves the texture size.
        /// </summary>
        protected const float SPRITE_SIZE = 0.5f;
        /// <summary>
        /// Index of the highlighted entry in m_menu_entries_list. Subclass constructors assign it
        /// directly, which bypasses the wraparound in SelectedEntryIndex.
        /// </summary>
        protected int m_selected_entry = 0;
        private string m_menu_title;
        /// <summary>
        /// Exposed through MenuContent and unloaded in UnloadContent; this class never assigns it,
        /// so it stays null unless a subclass sets it.
        /// </summary>
        protected ContentManager m_content;
        /// <summary>
        /// Only the RGB of the title comes from here; when drawn, its alpha is replaced by
        /// TransitionAlpha.
        /// </summary>
        protected Color m_title_color = Color.LawnGreen;
        /// <summary>
        /// Screen-space hit box of the select hint. It is rebuilt on every DrawNavigationButtons
        /// call and tested against the mouse in UpdateInput. It starts empty, so clicks cannot
        /// match it before the first draw.
        /// </summary>
        protected Rectangle m_clickable_ok = new Rectangle();
        /// <summary>
        /// Same role as m_clickable_ok for the back hint; a left-button release inside it cancels
        /// the menu.
        /// </summary>
        protected Rectangle m_clickable_cancel = new Rectangle();

        /// <summary>
        /// Title and menu anchors are fractions of the viewport size, e.g. 0.5 × 1280 = 640 px
        /// across; subclasses move them through the protected properties.
        /// </summary>
        private float m_menu_title_position_x = 0.5f;
        private float m_menu_title_position_y = 0.35f;
        private float m_menu_position_x = 0.5f;
        private float m_menu_position_y = 0.5f;
        private List<EvMenuEntry> m_menu_entries_list = new List<EvMenuEntry>();

        protected static readonly Color FONT_COLOR = Color.WhiteSmoke;


        /// <summary>
        /// Fractional viewport position of the version string; on a 1280×720 viewport it lands at
        /// (1024, 648).
        /// </summary>
        private readonly Vector2 VERSION_POSITION = new Vector2( 0.8f, 0.9f );
        #endregion

        #region Properties
        
        public ContentManager MenuContent
        {
            get { return m_content; }
        }

        protected float MenuPositionX
        {
            get { return m_menu_position_x; }
            set { m_menu_position_x = value; }
        }

        protected float MenuPositionY
        {
            get { return m_menu_position_y; }
            set { m_menu_position_y = value; }
        }

        public string MenuTitle
        {
            get { return m_menu_title; }
            set { m_menu_title = value; }
        }

        protected float MenuTitlePositionX
        {
            get { return m_menu_title_position_x; }
            set { m_menu_title_position_x = value; }
        }

        protected float MenuTitlePositionY
        {
            get { return m_menu_title_position_y; }
            set { m_menu_title_position_y = value; }
        }

        /// <summary>
        /// Returns the live list itself: subclasses add and remove entries through it. Entries may
        /// be null, and drawing, updating and selecting all skip null slots.
        /// </summary>
        internal List<EvMenuEntry> MenuEntries
        {
            get { return m_menu_entries_list; }
        }

        /// <summary>
        /// Setting wraps out-of-range values: -1 becomes Count - 1 and Count becomes 0, so with
        /// three entries -1 gives 2 and 3 gives 0.
        /// </summary>
        internal int SelectedEntryIndex
        {
            get { return m_selected_entry; }
            private set
            {
                m_selected_entry = value;

                if ( m_selected_entry < 0 )
                {
                    m_selected_entry = m_menu_entries_list.Count - 1;
                }

                if ( m_selected_entry >= m_menu_entries_list.Count )
                {
                    m_selected_entry = 0;
                }
            }
        }

        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="a_menu_title">String to be used as the menu title at the top of the screen.</param>
        public EvMenuScreen( string a_menu_title )
        {
            m_menu_title = a_menu_title;

            // Both transitions take one second; Draw and DrawMenuTitle turn the resulting
            // TransitionPosition into slide offsets.
            TransitionOnTime = TimeSpan.FromSeconds( 1.0f );
            TransitionOffTime = TimeSpan.FromSeconds( 1.0f );
        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Forwards the select action to the highlighted entry. It does nothing when the list is
        /// empty or that slot holds null.
        /// </summary>
        protected virtual void OnSelectEntry()
        {
            if ( ( m_menu_entries_list != null ) && ( m_menu_entries_list.Count > 0 ) )
            {
                if ( m_menu_entries_list[ m_selected_entry ] != null )
                {
                    m_menu_entries_list[ m_selected_entry ].OnSelectEntry();
                }
            }
        }

        /// <summary>
        /// Handler for when the use has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel()
        {
            this.ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel( object a_sender, EventArgs an_event_arg )
        {
            // Calls the virtual overload, so when this is attached to an entry's
            // m_on_selected_event a subclass override such as a confirmation dialog runs instead
            // of a plain exit.
            OnCancel();
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw( GameTime a_game_time )
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Entries start at the menu anchor scaled to the viewport, e.g. (0.5, 0.5) on 1280×720
            // gives (640, 360).
            Vector2 position = new Vector2( m_menu_position_x * viewport.Width,
                                                                        m_menu_position_y * viewport.Height );

            // Adjust the animatino only on X Axes
            float transitionOffset = (float) Math.Pow(  TransitionPosition, 2 );

            // Squaring TransitionPosition eases the slide. At 0.5 the offset factor is 0.25, so
            // entries sit 64 px left while transitioning on and 128 px right in any other state.
            if( ScreenState == EvScreenState.TransitionOn )
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;
            

            // Text size and entry spacing scale with viewport height relative to 720 lines: 1080
            // gives 1.5 and 720 gives 1.0.
            float resolution_scale = ScreenManager.GraphicsDevice.Viewport.Height / 720.0f;

            // Begin the drawing
            ScreenManager.ScreensSpriteBatch.Begin();
            {
                // Draw each menu entry in turn.
                for ( int i = 0; i < m_menu_entries_list.Count; i++ )
                {
                    EvMenuEntry menu_entry = m_menu_entries_list[ i ];

                    // Only an active screen shows a highlight, so a screen under a popup draws
                    // every entry unselected.
                    bool is_selected = IsActive && ( i == m_selected_entry );

                    // A null entry is not drawn and takes no vertical space.
                    if ( menu_entry != null )
                    {
                        menu_entry.Draw( this, position, is_selected, a_game_time );

                        // Set the position of the next menu entry:
                        position.Y += menu_entry.GetHeight( this ) * resolution_scale;
                    }
                }

                // The title and version string are drawn inside the same Begin/End pair as the
                // entries.
                DrawMenuTitle();

                // Draw the game verion number
                position = new Vector2( VERSION_POSITION.X * viewport.Width, VERSION_POSITION.Y * viewport.Height );

                DrawVersionNumber( position, resolution_scale );
            }
            
            // end the drawing
            ScreenManager.ScreensSpriteBatch.End();
            // Called after End, so the hints are drawn outside the ScreensSpriteBatch pass; the
            // call also refreshes the mouse hit boxes used by the next UpdateInput.
            DrawNavigationButtons(); //On ne veut pas qu'il soit taché par un sprite effect

        }

        /// <summary>
        /// Draw the version number in the menu screen
        /// </summary>
        private void DrawVersionNumber( Vector2 a_position, float a_res_scale )
        {
            // The version string is drawn in black with no rotation and a zero origin, so
            // a_position is its top-left corner, scaled by the resolution factor.
            ScreenManager.ScreensSpriteBatch.DrawString( Evolution.GlobalResourcesManager.ScreensSecondFont, Evolution.ASSEMBLY_VERSION, a_position, Color.Black,
                                                                                                0, Vector2.Zero, a_res_scale, 0, 0 );
        }


        /// <summary>
        /// dessin des boutons de navigations
        /// </summary>
        protected virtual void DrawNavigationButtons()
        {
            Color alpha_color;
            Color font_alpha_color = FONT_COLOR;
            // Hints use FONT_COLOR with the transition alpha, so they fade in and out with the
            // screen.
            alpha_color = new Color( font_alpha_color.R, FONT_COLOR.G, FONT_COLOR.B, TransitionAlpha );

            // A connected default pad selects the A/B button icons, otherwise the Enter/Esc key
            // icons are shown. Either way both hit boxes are rebuilt, so mouse input follows
            // whichever set is on screen.
            if( EvGamePadsManager.GetGamePad( Evolution.m_default_player_index ).Connected )
            {
                //---- Bouton retour, On Game Pad ----//
                Evolution.FontManager.DrawString( Evolution.GlobalResourcesManager.BButton, SPRITE_SIZE, ResourcePetanque.Back,
                                        EvMessagePositionHelper.m_menu_B_button_messages_pos, alpha_color, 1, 1f );
                Vector2 text_size = Evolution.FontManager.MeasureSecondFontString( ResourcePetanque.Back );
                // The hit box starts at the hint position, raised by one eighth of the B button
                // texture height. Its width is the half-scaled icon plus the measured label and
                // its height is the half-scaled icon. For example, a 64×64 icon with an 80 px
                // label gives 112 by 32.
                m_clickable_cancel = new Rectangle( (int)EvMessagePositionHelper.m_menu_B_button_messages_pos.X, (int)( EvMessagePositionHelper.m_menu_B_button_messages_pos.Y ) - ( Evolution.GlobalResourcesManager.BButton.Height / 8 ), (int)( (float)( Evolution.GlobalResourcesManager.BButton.Width * SPRITE_SIZE) + text_size.X), (int)(Evolution.GlobalResourcesManager.BButton.Height * SPRITE_SIZE ) );
                // The rectangle is passed by ref, so the helper may rewrite it in place for the
                // current resolution before UpdateInput tests it.
                EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution( ref m_clickable_cancel, true );

                //---- Bouton ok, On Game Pad ----//                
                Evolution.FontManager.DrawString( Evolution.GlobalResourcesManager.AButton, SPRITE_SIZE, ResourcePetanque.Select,
                                        EvMessagePositionHelper.m_menu_A_button_messages_pos, alpha_color, 1, 1f );
                text_size = Evolution.FontManager.MeasureSecondFontString( ResourcePetanque.Select );
                m_clickable_ok = new Rectangle( (int)EvMessagePositionHelper.m_menu_A_button_messages_pos.X, (int)( EvMessagePositionHelper.m_menu_A_button_messages_pos.Y ) - ( Evolution.GlobalResourcesManager.BButton.Height / 8 ), (int)( (float)( Evolution.GlobalResourcesManager.AButton.Width * SPRITE_SIZE ) + text_size.X), (int)(Evolution.GlobalResourcesManager.AButton.Height * SPRITE_SIZE ) );
                EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution( ref m_clickable_ok, true );

            }
            else
            {
                //---- Bouton retour, Sur PC ----//
                Evolution.FontManager.DrawString( Evolution.GlobalResourcesManager.EscKey, SPRITE_SIZE, ResourcePetanque.Back,
                                EvMessagePositionHelper.m_menu_B_button_messages_pos, alpha_color, 1, 1f );
                Vector2 text_size = Evolution.FontManager.MeasureSecondFontString( ResourcePetanque.Back );
                // Built the same way as in the pad branch but sized from the key icon; the
                // vertical lift still uses the B button texture height.
                m_clickable_cancel = new Rectangle( (int)EvMessagePositionHelper.m_menu_B_button_messages_pos.X, (int)( EvMessagePositionHelper.m_menu_B_button_messages_pos.Y ) - ( Evolution.GlobalResourcesManager.BButton.Height / 8 ), (int)( (float)( Evolution.GlobalResourcesManager.EscKey.Width * SPRITE_SIZE ) + text_size.X), (int)(Evolution.GlobalResourcesManager.EscKey.Height * SPRITE_SIZE ) );
                EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution( ref m_clickable_cancel, true );

                //---- Bouton ok, Sur PC ----//
                Evolution.FontManager.DrawString( Evolution.GlobalResourcesManager.EnterKey, SPRITE_SIZE, ResourcePetanque.Select,
                                    EvMessagePositionHelper.m_menu_A_button_messages_pos, alpha_color, 1, 1f );
                text_size = Evolution.FontManager.MeasureSecondFontString( ResourcePetanque.Select );
                m_clickable_ok = new Rectangle( (int)EvMessagePositionHelper.m_menu_A_button_messages_pos.X, (int)( EvMessagePositionHelper.m_menu_A_button_messages_pos.Y ) - ( Evolution.GlobalResourcesManager.BButton.Height / 8 ), (int)( (float)( Evolution.GlobalResourcesManager.EnterKey.Width * SPRITE_SIZE ) + text_size.X), (int)(Evolution.GlobalResourcesManager.EnterKey.Height * SPRITE_SIZE ) );
                EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution( ref m_clickable_ok, true );

            }
                
                
        }

        /// <summary>
        /// Draws the menu title.
        /// </summary>
        protected void DrawMenuTitle()
        {
            SpriteFont sprite_font = Evolution.GlobalResourcesManager.ScreensFont;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Vector2 position = new Vector2( m_menu_title_position_x * viewport.Width,
                                                                        m_menu_title_position_y * viewport.Height );
            // Using half the measured size as the origin centres the title on its anchor instead
            // of placing its top-left corner there.
            Vector2 origin = sprite_font.MeasureString( m_menu_title ) / 2;
            Color alpha_color = new Color( m_title_color.R, m_title_color.G, m_title_color.B, TransitionAlpha );

            float resolution_scale = ScreenManager.GraphicsDevice.Viewport.Height / 720.0f;
            // The title is drawn at 1.25 times the resolution scale, e.g. 1.875 at 1080 lines.
            float title_scale = 1.25f * resolution_scale;

            // Adjust the y-pos with transition animation
            float transitionOffset = (float) Math.Pow(  TransitionPosition, 2 );
            // The title slides vertically while the entries slide horizontally; the lift is 100 px
            // times the squared position, e.g. 25 px at 0.5.
            position.Y -= transitionOffset * 100;

            // draw sprite font
            ScreenManager.ScreensSpriteBatch.DrawString( sprite_font, m_menu_title, position, alpha_color,
                                                        0, origin, title_scale, 0, 0 );
        }
        #endregion

        #region Update and Handle Input
        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update( GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen )
        {
            // The glow post effect is switched off on every update while a menu screen runs.
            if( Evolution.GlowPostEffect != null && Evolution.GlowPostEffect.Visible == true )
            {
                Evolution.GlowPostEffect.Visible = false;
            }

            // Update each nested MenuEntry object.
            base.Update( a_game_time, an_other_screen_has_focus, a_covered_by_another_screen );

            // Entries only update when this screen has focus and is uncovered; base.Update above
            // runs regardless.
            if ( !an_other_screen_has_focus && !a_covered_by_another_screen)
            {
                for ( int i = 0; i < m_menu_entries_list.Count; i++ )
                {
                    bool is_selected = IsActive && ( i == m_selected_entry );
                    
                    // Call update every one
                    if ( ( m_menu_entries_list[ i ] != null ) && ( m_menu_entries_list[ i ].Update( this, is_selected, a_game_time ) ) )
                    {
                        // An entry returning true from Update becomes the selection through the
                        // wrapping setter. If several do so in one frame, the last one in list
                        // order wins.
                        SelectedEntryIndex = i;
                    }
                }

            }
        }


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void UpdateInput( EvGameScreenInputState an_input_state )
        {
            // Move to the previous menu entry?
            if ( an_input_state.MenuUp )
            {
                // The else-if chain handles one action per call: up first, then down, select and
                // cancel. Wraparound is written on the field here, e.g. up from entry 0 with four
                // entries goes to 3.
                m_selected_entry--;

                if ( m_selected_entry < 0 )
                    m_selected_entry = m_menu_entries_list.Count - 1;

                // Sound cues play only when a sound manager exists; navigation works either way.
                if( Evolution.SoundManager != null )
                    Evolution.SoundManager.Play2DCue( "upAndDown" );
            }
            else if ( an_input_state.MenuDown )
            {
                m_selected_entry++;

                if ( m_selected_entry >= m_menu_entries_list.Count )
                    m_selected_entry = 0;

                if( Evolution.SoundManager != null )
                    Evolution.SoundManager.Play2DCue( "upAndDown" );
            }
            else if ( an_input_state.MenuSelect || ( m_clickable_ok.Contains( EvMouse.MousePos ) && EvMouse.LeftButtonJustReleased ) )
            {
                // Select and cancel also fire on a left-button release inside the hit boxes built
                // during the last draw.
                if( Evolution.SoundManager != null )
                    Evolution.SoundManager.Play2DCue( "menuPressA" );

                OnSelectEntry();
            }
            else if ( an_input_state.MenuCancel || ( m_clickable_cancel.Contains( EvMouse.MousePos ) && EvMouse.LeftButtonJustReleased ) )
            {
                if( Evolution.SoundManager != null )
                    Evolution.SoundManager.Play2DCue( "menuPressB" );

                OnCancel();
            }
            
            // Base input handling runs after this screen's own handling, whichever branch was
            // taken.
            base.UpdateInput( an_input_state );
        }

        #endregion

        public override void UnloadContent()
        {
            // Only this screen's own ContentManager is unloaded, and only when one was set.
            if( MenuContent != null )
            {
                MenuContent.Unload();
            }
        }
    }
}
