/*
 * Draws a menu entry as a sprite centred horizontally on the given position and shows its label
 * beneath it only while it is selected. LoadContent must run before Draw, because Draw reads the
 * loaded texture's size. Draw refreshes EntryMouseRect each frame. UpdateMouseInput tests
 * m_entry_rect, records hover in m_clickable (which Draw uses for the tint), plays sounds and
 * fires the select event.
 */
namespace Evolution.EvGameState.EvGameScreens.EvMenuItem
{
    using System.IO;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using global::Evolution.EvHelpers;
    using global::Evolution.EvInput;

    internal class EvSpriteMenuEntry : EvMenuEntry
    {
        private const int HORIZONTAL_PAD = 32;
        private const int VERTICAL_PAD = 32;

        private Texture2D m_sprite;
        private string m_sprite_name;
        private int m_width;
        private int m_height;

        private readonly Color UNSELECTED_COLOR = new Color(255, 255, 255, 100);
        private readonly Color MOUSE_OVER_COLOR = new Color(255, 0, 0, 100);
        private Color m_level_name_color = Color.Yellow;

        public EvSpriteMenuEntry(string a_text, string a_sprite_name, int a_width, int an_height)
            : base(a_text, null)
        {
            m_sprite_name = a_sprite_name;
            m_width = a_width;
            m_height = an_height;
        }

        public override void Draw(EvMenuScreen a_screen, Vector2 a_position, bool an_is_selected, GameTime a_game_time)
        {
            Rectangle bg_source_rect = new Rectangle((int)a_position.X, (int)a_position.Y,
                m_width, m_height);
            EvMathHelper.GetSpriteRectangleAccordingToResolution(ref bg_source_rect);

            // Alpha follows the selection fade but is raised to at least 100: a fade of 0.2 gives
            // 51, which becomes 100, and a fade of 1 gives 255.
            byte color = (byte)(255 * m_selection_fade);
            Color l_color = new Color(255, 255, 255, (color > 100 ? color : (byte)100));

            // An unselected entry is drawn at alpha 100, white normally and red while the mouse
            // hovers over it.
            if (!an_is_selected)
            {
                if (!m_clickable)
                    l_color = UNSELECTED_COLOR;
                else l_color = MOUSE_OVER_COLOR;
            }

            // When no select handler is set, the entry is greyed, which overrides every colour
            // chosen above, and it fades only with the screen transition.
            if (!IsOnSelectEntryEventSet())
            {
                Color color_gray = Color.Gray;
                l_color = new Color(color_gray.R, Color.Gray.G, Color.Gray.B, a_screen.TransitionAlpha);
            }

            Rectangle source_rect = new Rectangle(0, 0, m_sprite.Width, m_sprite.Height);
            // The origin is the top centre of the texture, so the sprite is centred on
            // a_position.X and hangs down from a_position.Y.
            Vector2 origin = new Vector2(source_rect.Width / 2.0f, 0);

            a_screen.ScreenManager.ScreensSpriteBatch.Draw(m_sprite, bg_source_rect, source_rect,
                l_color, 0, origin, SpriteEffects.None, 0);

            Rectangle mouse_rect = new Rectangle((int)a_position.X, (int)a_position.Y,
                m_width, m_height);
            EvMathHelper.GetSpriteRectangleAccordingToResolution(ref mouse_rect);
            // Shifts the hit rectangle left by half the sprite width scaled by GameHeight / 720 so
            // that it covers the centred sprite; at a height of 1080 a width of 200 shifts it by
            // 150.
            mouse_rect.Offset(-(int)((m_width * (Evolution.GameHeight / 720.0f)) / 2), 0);
            EntryMouseRect = mouse_rect;

            if (an_is_selected == true)
            {
                // Places the label just below the scaled sprite; its yellow takes its alpha from
                // the selection fade, without the minimum of 100.
                a_position.Y += bg_source_rect.Height;

                Viewport r_viewport = a_screen.ScreenManager.GraphicsDevice.Viewport;
                float scale = (r_viewport.Height / 720.0f);

                origin.X = Evolution.GlobalResourcesManager.ScreensFont.MeasureString(this.Text).X / 2;
                origin.Y = 0;
                l_color = new Color(m_level_name_color.R, m_level_name_color.G, m_level_name_color.B,
                    (byte)(255 * m_selection_fade));

                a_screen.ScreenManager.ScreensSpriteBatch.DrawString(Evolution.GlobalResourcesManager.ScreensFont, this.Text,
                    a_position, l_color, 0, origin, scale, SpriteEffects.None, 1);
            }
        }

        internal override void LoadContent(EvMenuScreen a_screen)
        {
            m_sprite = a_screen.MenuContent.Load<Texture2D>(Path.Combine(EvDirectories.ContentTexture2DDirectory, m_sprite_name));
        }

        protected override bool UpdateMouseInput(bool an_is_selected)
        {
            // The hover sound plays once on entering, since it plays only while m_clickable is
            // still false from the previous call.
            if (m_entry_rect.Contains(EvMouse.MousePos) == true)
            {
                if (m_clickable == false && Evolution.SoundManager != null)
                    Evolution.SoundManager.Play2DCue("upAndDown");

                m_clickable = true;
                if (an_is_selected == true)
                    if (EvMouse.LeftButtonJustReleased == true)
                    {
                        if (Evolution.SoundManager != null)
                            Evolution.SoundManager.Play2DCue("menuPressA");

                        OnSelectEntry();
                    }
                // A release over an entry that is not selected yields true; every other path
                // returns false, including the one that fires OnSelectEntry.
                if (an_is_selected == false)
                    if (EvMouse.LeftButtonJustReleased == true)
                        return true;
            }
            else
                m_clickable = false;

            return false;
        }
    }
}
