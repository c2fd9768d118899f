/*
 * Collects text draw requests during a frame and renders them all in one SpriteBatch pass in Draw.
 * Callers give positions in a 1280x720 reference space. Each request is converted to screen pixels
 * when it is queued, and the font is scaled by GameWidth/1280 when it is drawn. The aligned
 * overload first shifts the position by the measured text size, and the icon overloads queue a
 * sprite drawn to the left or right of the text. Draw does not empty the queue, so callers use
 * Clear to start a new set; the two fonts sit in a static array shared by every instance.
 */
using static global::Evolution.Evolution;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Evolution.EvHelpers;

namespace Evolution.EvGraphics
{
    public class EvFont : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// Names which point of the text box the given position marks; DrawString moves the
        /// position by the measured size so that point lands there.
        /// </summary>
        public enum EvFontAlignment
        {
            TopLeft,
            MiddleLeft,
            BottomLeft,
            TopMiddle,
            Center,
            BottomMiddle,
            TopRight,
            MiddleRight,
            BottomRight
        }

        // Type managing differents texts to render
        // Avoid the Must be static limitation
        internal class EvTextToRender
        {
            public Vector2 m_position;
            public string m_text;
            public Color m_color;
            public int m_font_index;
            public float m_font_size;
            public Texture2D m_sprite;
            public float m_sprite_scale;
            /// <summary>
            /// Only the eight-argument constructor changes it, and Draw reads it only for entries
            /// that have a sprite.
            /// </summary>
            public bool m_left_align = true;

            public EvTextToRender(Vector2 a_position,
                                string a_text,
                                Color a_color,
                                int a_font_index,
                                float a_font_size)
            {
                // Example: X 640, Y 360 in a 1920x1080 game gives 960, 540.
                m_position.X = (a_position.X / 1280f) * Evolution.GameWidth;
                m_position.Y = (a_position.Y / 720f) * Evolution.GameHeight;
                m_text = a_text;
                m_color = a_color;
                m_font_index = a_font_index;
                m_font_size = a_font_size;
                // A null sprite makes Draw render the text alone.
                m_sprite = null;
            }

            public EvTextToRender(Vector2 a_position,
                                float a_sprite_scale,
                                string a_text,
                                Color a_color,
                                int a_font_index,
                                float a_font_size,
                                Texture2D a_sprite,
                                bool a_left_align)
            {
                m_position.X = (a_position.X / 1280f) * Evolution.GameWidth;
                m_position.Y = (a_position.Y / 720f) * Evolution.GameHeight;
                m_text = a_text;
                m_color = a_color;
                m_font_index = a_font_index;
                m_font_size = a_font_size;
                m_sprite = a_sprite;
                m_sprite_scale = a_sprite_scale;
                m_left_align = a_left_align;
            }
        }

        /// <summary>
        /// Index 0 is the screen font and index 1 the second font; any other font index throws when
        /// the text is measured or drawn.
        /// </summary>
        static SpriteFont[] m_sprite_font = new SpriteFont[2];
        // Font managing variables
        #region Variables
        private SpriteBatch m_sprite_batch;
        /// <summary>
        /// These read the shared fonts, which must be loaded; LineSpacing is in unscaled font
        /// pixels.
        /// </summary>
        public int Height { get { return m_sprite_font[0].LineSpacing; } }
        public int SecondHeight { get { return m_sprite_font[1].LineSpacing; } }
        /// <summary>
        /// The setters change the shared SpriteFont objects, so every user of these fonts sees the
        /// new spacing.
        /// </summary>
        public float Spacing { get { return m_sprite_font[0].Spacing; } set { m_sprite_font[0].Spacing = value; } }
        public float SecondSpacing { get { return m_sprite_font[1].Spacing; } set { m_sprite_font[1].Spacing = value; } }
        List<EvTextToRender> m_texts_to_render_list = new List<EvTextToRender>();
        #endregion
        
        public EvFont(Game a_game) : base(a_game)
        {
        }

        /// <summary>
        /// Draw redraws everything still queued, so this must be called before queueing a new set
        /// of texts.
        /// </summary>
        public void Clear()
        {
            m_texts_to_render_list.Clear();
        }        

        protected override void Dispose(bool disposing)
        {
            if (m_texts_to_render_list != null)
            {
                m_texts_to_render_list.Clear();
            }
            if (disposing && m_sprite_batch != null)
            {
                m_sprite_batch.Dispose();
                m_sprite_batch = null;
            }
            if (m_sprite_font != null)
            {
                // The array is static, so disposing one instance empties the fonts for every
                // instance until LoadContent or Load runs again.
                m_sprite_font[0] = null;
                m_sprite_font[1] = null;
            }
            base.Dispose(disposing);
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
            if (m_sprite_batch != null)
            {
                // LoadContent creates a new batch because it checks for null.
                m_sprite_batch.Dispose();
                m_sprite_batch = null;
            }
        }

        public void DrawString(string a_text, Vector2 a_position, int a_font_index)
        {
            // The short overloads draw white, with the position taken as the bottom-left corner of
            // the text.
            DrawString(a_text, a_position, Color.White, EvFontAlignment.BottomLeft, a_font_index, 1f);
        }

        public void DrawString(string a_text, Vector2 a_position, int a_font_index, float a_size)
        {
            DrawString(a_text, a_position, Color.White, EvFontAlignment.BottomLeft, a_font_index, a_size);
        }

        public void DrawString(string a_text,
                                Vector2 a_position,
                                Color a_color,
                                EvFontAlignment an_alignment,
                                int a_font_index = 0,
                                float a_font_size = 1f)
        {
            Vector2 text_measure = Vector2.Zero;
            // TopLeft needs no offset, so measuring is skipped and the position is used unchanged.
            if (an_alignment != EvFontAlignment.TopLeft)
            {
                // Measured in unscaled font pixels and multiplied by the size, then applied to the
                // reference-space position before the constructor scales it.
                text_measure = m_sprite_font[a_font_index].MeasureString(a_text);
                text_measure *= a_font_size;
            }
             switch (an_alignment)
            {
                case EvFontAlignment.MiddleLeft:
                    a_position.Y = a_position.Y - (text_measure.Y / 2);
                    break;

                case EvFontAlignment.BottomLeft:
                    a_position.Y = a_position.Y - text_measure.Y;
                    break;

                case EvFontAlignment.TopMiddle:
                    a_position.X = a_position.X - (text_measure.X / 2);
                    break;

                // Example: text measuring 200x40 at size 0.5 gives 100x20, so Center at (640, 360)
                // stores a top-left of (590, 350) before resolution scaling.
                case EvFontAlignment.Center:
                    a_position.X = a_position.X - (text_measure.X / 2);
                    a_position.Y = a_position.Y - (text_measure.Y / 2);
                    break;

                case EvFontAlignment.BottomMiddle:
                    a_position.X = a_position.X - (text_measure.X / 2);
                    a_position.Y = a_position.Y - text_measure.Y;
                    break;

                case EvFontAlignment.TopRight:
                    a_position.X = a_position.X - text_measure.X;
                    break;

                case EvFontAlignment.MiddleRight:
                    a_position.X = a_position.X - text_measure.X;
                    a_position.Y = a_position.Y - (text_measure.Y / 2);
                    break;

                case EvFontAlignment.BottomRight:
                    a_position.X = a_position.X - text_measure.X;
                    a_position.Y = a_position.Y - text_measure.Y;
                    break;
            }

            // Only stored here; nothing is drawn until Draw.
            EvTextToRender text_to_render = new EvTextToRender(a_position, a_text, a_color, a_font_index, a_font_size);
            m_texts_to_render_list.Add(text_to_render);
        }

        public void DrawString(Texture2D a_sprite,
                                float a_sprite_scale,
                                string a_text,
                                Vector2 a_position,
                                Color a_color,
                                int a_font_index,
                                float a_font_size,
                                bool a_left_align)
        {
            // Icon requests get no alignment offset; a_left_align picks which side of the position
            // the icon and text go.
            EvTextToRender text_to_render = new EvTextToRender(a_position, a_sprite_scale, a_text, a_color, a_font_index, a_font_size, a_sprite, a_left_align);
            m_texts_to_render_list.Add(text_to_render);
        }

        public void DrawString(Texture2D a_sprite,
                                float a_sprite_scale,
                                string a_text,
                                Vector2 a_position,
                                Color a_color,
                                int a_font_index,
                                float a_font_size = 1f)
        {
            // Always left-aligned: the icon starts at the position and the text follows it.
            EvTextToRender text_to_render = new EvTextToRender(a_position, a_sprite_scale, a_text, a_color, a_font_index, a_font_size, a_sprite, true);
            m_texts_to_render_list.Add(text_to_render);
        }

        /// <summary>
        /// Icon and text in font 0. Like the other icon overloads, it applies no alignment offset.
        /// </summary>
        public void DrawString(Texture2D a_sprite,
                                float a_sprite_scale,
                                string a_text,
                                Vector2 a_position,
                                Color a_color,
                                EvFontAlignment an_alignment,
                                float a_font_size = 1f,
                                bool a_left_align = true)
        {
            DrawString(a_sprite, a_sprite_scale, a_text, a_position, a_color, 0, a_font_size, a_left_align);
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            // The batch is kept across calls and recreated only after UnloadContent or Dispose has
            // cleared it.
            if (m_sprite_batch == null)
            {
                m_sprite_batch = new SpriteBatch(this.Game.GraphicsDevice);
            }
            // Without a global resources manager the fonts keep whatever they held before, which
            // may be null.
            if (Evolution.GlobalResourcesManager != null)
            {
                m_sprite_font[0] = Evolution.GlobalResourcesManager.ScreensFont;
                m_sprite_font[1] = Evolution.GlobalResourcesManager.ScreensSecondFont;
                Spacing = Settings.FONT_0_SPACING;
                SecondSpacing = Settings.FONT_1_SPACING;
            }
        }

        /// <summary>
        /// Same font and spacing setup as LoadContent, but without touching the sprite batch.
        /// </summary>
        internal void Load()
        {
            if (Evolution.GlobalResourcesManager != null)
            {
                m_sprite_font[0] = Evolution.GlobalResourcesManager.ScreensFont;
                m_sprite_font[1] = Evolution.GlobalResourcesManager.ScreensSecondFont;
                Spacing = Settings.FONT_0_SPACING;
                SecondSpacing = Settings.FONT_1_SPACING;
            }
        }

        public Vector2 MeasureString(string a_text)
        {
            // Unscaled: the result ignores both the font size and the GameWidth/1280 factor used
            // in Draw.
            return m_sprite_font[0].MeasureString(a_text);
        }

        public Vector2 MeasureSecondFontString(string a_text)
        {
            return m_sprite_font[1].MeasureString(a_text);
        }

        public override void Draw(GameTime gameTime)
        {
            if (m_sprite_batch != null)
            {
                // Immediate sorting draws in queue order, so later requests paint over earlier
                // ones; SaveState restores the device states the batch changes.
                m_sprite_batch.Begin(SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Immediate, SaveStateMode.SaveState);
                Vector2 world_pos;
                Rectangle sprite_rect;
                Color new_color;

                foreach (EvTextToRender text_to_render in m_texts_to_render_list)
                {
                    if (text_to_render.m_sprite == null)
                    {
                        // The scale is GameWidth/1280 times the entry's size, for example 1.5 at
                        // size 1 in a 1920-wide game.
                        m_sprite_batch.DrawString(m_sprite_font[text_to_render.m_font_index],
                            text_to_render.m_text,
                            text_to_render.m_position, text_to_render.m_color, 0,
                            Vector2.Zero, ((Evolution.GameWidth / 1280f) * text_to_render.m_font_size), SpriteEffects.None, 0);
                    }
                    else
                    {
                        if (text_to_render.m_left_align)
                        {
                            // Left-aligned icon: the sprite rectangle starts at the position, and
                            // the text starts just after the icon's width.
                            world_pos = text_to_render.m_position;
                            // Vertical offset: half the scaled line spacing minus the scaled
                            // sprite height, times the resolution factor and the size, halved.
                            // Example: spacing 40, size 1, sprite height 32, scale 1 and width
                            // 1280 give (20 - 32) / 2 = -6, so the icon's top sits 6 pixels above
                            // the text's Y.
                            sprite_rect = new Rectangle((int)text_to_render.m_position.X,
                            (int)(text_to_render.m_position.Y + (((m_sprite_font[text_to_render.m_font_index].LineSpacing * text_to_render.m_font_size) / 2f) - ((text_to_render.m_sprite.Height * text_to_render.m_sprite_scale)))
                            * (Evolution.GameWidth / 1280f) * text_to_render.m_font_size / 2f),
                            (int)(text_to_render.m_sprite.Width * text_to_render.m_sprite_scale), (int)(text_to_render.m_sprite.Height * text_to_render.m_sprite_scale));
                            EvMathHelper.GetSpriteRectangleAccordingToResolution(ref sprite_rect);

                            // Uses the width after GetSpriteRectangleAccordingToResolution, so the
                            // gap before the text follows the adjusted icon size.
                            world_pos.X = world_pos.X + sprite_rect.Width;
                            m_sprite_batch.DrawString(m_sprite_font[text_to_render.m_font_index],
                                text_to_render.m_text,
                                world_pos, text_to_render.m_color, 0,
                                Vector2.Zero, ((Evolution.GameWidth / 1280f) * text_to_render.m_font_size), SpriteEffects.None, 0);

                            // The white tint keeps the icon's own colours while copying the text's
                            // alpha, so icon and text fade together.
                            new_color = new Color(255, 255, 255, text_to_render.m_color.A);
                            // Drawn after the text, so with Immediate sorting the icon is on top
                            // where the two overlap.
                            m_sprite_batch.Draw(text_to_render.m_sprite, sprite_rect, new_color);
                        }
                        else
                        {
                            // Right-aligned: the text is moved left by its drawn width so it ends
                            // at the position, and the icon starts at the position.
                            world_pos = text_to_render.m_position;
                            Vector2 string_size = m_sprite_font[text_to_render.m_font_index].MeasureString(text_to_render.m_text);

                            // Example: text 100 units wide at size 1 in a 1920-wide game moves
                            // left by 150 pixels.
                            world_pos.X = world_pos.X - (string_size.X * (Evolution.GameWidth / 1280f) * text_to_render.m_font_size);
                            m_sprite_batch.DrawString(m_sprite_font[text_to_render.m_font_index],
                                text_to_render.m_text,
                                world_pos, text_to_render.m_color, 0,
                                Vector2.Zero, ((Evolution.GameWidth / 1280f) * text_to_render.m_font_size), SpriteEffects.None, 0);

                            world_pos = text_to_render.m_position;
                            // The vertical offset uses the measured string height and
                            // GameHeight/720, where the left-aligned case uses line spacing and
                            // GameWidth/1280.
                            sprite_rect = new Rectangle((int)world_pos.X,
                            (int)(world_pos.Y + (((string_size.Y * text_to_render.m_font_size) / 2f) - ((text_to_render.m_sprite.Height * text_to_render.m_sprite_scale)))
                            * (Evolution.GameHeight / 720f) * text_to_render.m_font_size / 2f),
                            (int)(text_to_render.m_sprite.Width * text_to_render.m_sprite_scale), (int)(text_to_render.m_sprite.Height * text_to_render.m_sprite_scale));
                            EvMathHelper.GetSpriteRectangleAccordingToResolution(ref sprite_rect);
                            new_color = new Color(255, 255, 255, text_to_render.m_color.A);
                            m_sprite_batch.Draw(text_to_render.m_sprite, sprite_rect, new_color);
                        }
                    }
                }

                m_sprite_batch.End();
            }
        }
    }
}
