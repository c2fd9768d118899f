/*
 * Shows one ball in a ball-choice menu. When its entry is selected, Draw renders the ball's 3D
 * model spinning in place. It then draws a sprite batch scaled from a 1280x720 layout to the
 * screen, holding either a prompt with Back and Ready buttons or a tilted Ready label. LoadContent
 * must run before the model appears, and Update drives the spin. Drawing the prompt stores three
 * clickable rectangles in layout space, which UpdateSelectBallMouseInput maps through the same
 * scaling to test mouse releases.
 */
using static global::Evolution.Evolution;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvGraphics;
using System.IO;
using System;
using global::Evolution.EvInput;

namespace Evolution.EvGameState.EvGameScreens.EvMenuItem
{
    class EvBallMenuEntry : EvMenuEntry
    {
        #region Enumeration

        /// <summary>
        /// Result of UpdateSelectBallMouseInput. CLICKABLE_NO_CLICK means no rectangle was hit or
        /// the left button was not released this frame.
        /// </summary>
        public enum EvBallMenuEntryClickable
        {
            CLICKABLE_NO_CLICK = 0,
            CLICKABLE_BALL,
            CLICKABLE_READY,
            CLICKABLE_CANCEL
        }

        #endregion // Enumeration

        #region Constants

        /// <summary>
        /// Icon rectangle in layout units, relative to the entry position; DrawSelectBallMenu moves
        /// a copy down row by row.
        /// </summary>
        static readonly Rectangle BUTTON_RECTANGLE = new Rectangle(125, 90, 32, 32);
        /// <summary>
        /// About -0.785 radians; the Ready label is rotated by this about its top-left corner.
        /// </summary>
        readonly float TEXT_READY_ROTATION = MathHelper.ToRadians(-45.0f);
        static readonly Color MENU_COLOR = Color.White;
        const float TEXT_READY_POSITION_X = 150.0f;
        const float TEXT_READY_POSITION_Y = 225.0f;
        const float TEXT_READY_SCALE = 0.75f;
        /// <summary>
        /// Equals TEXT_MENU_Y_OFFSET, so icons and their text rows move down in step.
        /// </summary>
        const int RECTANGLE_Y_OFFSET = 40;
        const float TEXT_MENU_POSITION_X = 160.0f;
        const float TEXT_POSITION_Y = 90.0f;
        const float TEXT_MENU_Y_OFFSET = 40.0f;
        const float TEXT_MENU_SCALE = 1.0f;
        const int CLICKABLE_Y_OFFSET = 7;

        #endregion // Constants

        #region Attributs

        string m_model_name;
        /// <summary>
        /// Stays null until LoadContent; Draw and Update skip all model work until then.
        /// </summary>
        EvModel m_model = null;
        bool m_is_ready;
        Vector3 m_model_position;
        float m_rotation = 0.0f;

        /// <summary>
        /// These rectangles are in unscaled layout units. Each DrawSelectBallMenu call rewrites
        /// them, and they stay empty until the prompt is first drawn.
        /// </summary>
        Rectangle m_ball_select_clickable;
        Rectangle m_ready_clickable;
        Rectangle m_cancel_clickable;

        #endregion


        #region Proprietes

        public string BallName
        {
            get { return m_model_name; }
        }

        public bool ModelLoaded
        {
            get { return (m_model != null); }
        }

        public Vector3 ModelPosition
        {
            get { return m_model_position; }
            set { m_model_position = value; }
        }

        public bool Ready
        {
            set { m_is_ready = value; }
            get { return m_is_ready; }
        }

        #endregion // Proprietes

        #region Constructor

        /// <summary>
        /// The base entry gets no state bar text. Path.Combine puts the file name under the boules
        /// folder using the platform separator.
        /// </summary>
        public EvBallMenuEntry(string a_text, string a_file_name) : base(a_text, null)
        {
            m_model_name = Path.Combine("boules", a_file_name);
        }

        #endregion // Constructor

        #region Methodes

        /// <summary>
        /// The model is drawn before the sprite batch, only for the selected entry. Unselected
        /// entries still open and close an empty batch.
        /// </summary>
        public override void Draw(EvMenuScreen a_screen, Vector2 a_position, bool an_is_selected, GameTime a_game_time)
        {
            SpriteBatch sprite_batch = a_screen.ScreenManager.ScreensSpriteBatch;

            if (an_is_selected && m_model != null)
            {
                // Fix depth buffer for shader itself : marble (if it would be in the same .fx than the other shaders, I think it would be OK)
                Evolution.Device.RenderState.DepthBufferEnable = true;
                // Fix model's texture wrapping
                Evolution.Device.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                Evolution.Device.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
                Evolution.Device.SamplerStates[0].AddressW = TextureAddressMode.Wrap;
                // Scale follows screen height: 10 at 720 pixels high, 15 at 1080.
                m_model.Render(10.0f * a_screen.ScreenManager.Game.GraphicsDevice.Viewport.Height / 720.0f);
            }

            // Below aspect 1.6, e.g. 1024x768, layout is scaled by height and first shifted left
            // by (1280 - 720*1024/768)/2 = 160 units, centring the visible 960 units. At 1.6 and
            // above, x and y scale separately.
            float xscale = a_screen.ScreenManager.Game.GraphicsDevice.Viewport.Width / 1280.0f;
            float yscale = a_screen.ScreenManager.Game.GraphicsDevice.Viewport.Height / 720.0f;
            Matrix translationMatrix = Matrix.CreateScale(yscale, yscale, 1.0f);
            Matrix transformationMatrix = Matrix.Identity;
            if (Evolution.AspectRatio < 1.6f)
            {
                const float ORIGINAL_SCREEN_WIDTH = 1280.0f;
                const float ORIGINAL_SCREEN_HEIGHT = 720.0f;
                transformationMatrix = Matrix.CreateTranslation((ORIGINAL_SCREEN_WIDTH - ORIGINAL_SCREEN_HEIGHT * Evolution.GameWidth / Evolution.GameHeight) / 2.0f * -1.0f, 0.0f, 0.0f);
            }
            else
                translationMatrix = Matrix.CreateScale(xscale, yscale, 1.0f);

            transformationMatrix *= translationMatrix;

            // All positions below are given in 1280x720 layout units.
            sprite_batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, transformationMatrix);
            if (an_is_selected)
            {
                if (false == m_is_ready)
                {
                    DrawSelectBallMenu(a_position, a_screen);
                }
                else
                {
                    DrawBallIsReady(a_position, sprite_batch, GlobalResourcesManager.ScreensFont);
                }
            }
            sprite_batch.End();
        }

        /// <summary>
        /// Draws the label at the entry position plus (150, 225). It leaves the clickable
        /// rectangles at their last values.
        /// </summary>
        void DrawBallIsReady(Vector2 a_position, SpriteBatch a_sprite_batch, SpriteFont a_sprite_font)
        {
            Vector2 text_position;

            // Display Ready
            text_position = new Vector2();
            text_position.X = TEXT_READY_POSITION_X + a_position.X;
            text_position.Y = TEXT_READY_POSITION_Y + a_position.Y;
            a_sprite_batch.DrawString(a_sprite_font, ResourcePetanque.Ready, text_position, Color.LightGreen, TEXT_READY_ROTATION, Vector2.Zero, TEXT_READY_SCALE, SpriteEffects.None, 1.0f);
        }

        /// <summary>
        /// Lays out rows relative to a_position: choose ball at y 90, Back at 250, Ready at 290.
        /// Each row has a 32x32 icon at x 125, text at x 160, and a stored clickable rectangle
        /// covering both.
        /// </summary>
        void DrawSelectBallMenu(Vector2 a_position, EvMenuScreen a_screen)
        {
            SpriteBatch sprite_batch = a_screen.ScreenManager.ScreensSpriteBatch;
            SpriteFont sprite_font = GlobalResourcesManager.ScreensSecondFont;
            Vector2 text_position;

            // Print Descriptif du boule
            Rectangle rect = BUTTON_RECTANGLE;
            rect.X += (int)a_position.X;
            rect.Y += (int)a_position.Y;
            text_position = new Vector2(TEXT_MENU_POSITION_X, TEXT_POSITION_Y) + a_position;
            text_position.X = TEXT_MENU_POSITION_X + a_position.X;
            sprite_batch.Draw(GlobalResourcesManager.LeftThumbstickUpDownButton, rect, Color.White);
            sprite_batch.DrawString(sprite_font, ResourcePetanque.ChooseBall, text_position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);
            Vector2 textSize = sprite_font.MeasureString(ResourcePetanque.ChooseBall);
            textSize *= TEXT_MENU_SCALE;
            // For a 200x40 text, the rectangle is 32+200 = 232 wide and 40-7 = 33 high, with its
            // top at the text's y.
            int clickable_width = rect.Width + (int)(textSize.X);
            int clickable_height = (int)(textSize.Y) - CLICKABLE_Y_OFFSET;
            m_ball_select_clickable = new Rectangle(rect.X, (int)text_position.Y, clickable_width, clickable_height);

            // These steps move the icon from 90 to 250 but the text only to 130; Back then adds
            // three text rows so both reach 250.
            rect.Y = rect.Y + RECTANGLE_Y_OFFSET;
            text_position.Y = text_position.Y + TEXT_MENU_Y_OFFSET;
            rect.Y = rect.Y + RECTANGLE_Y_OFFSET;

            
            rect.Y = rect.Y + RECTANGLE_Y_OFFSET;
            rect.Y = rect.Y + RECTANGLE_Y_OFFSET;

            //Draw Cancel
            text_position.X = TEXT_MENU_POSITION_X + a_position.X;
            text_position.Y = text_position.Y + TEXT_MENU_Y_OFFSET;
            text_position.Y = text_position.Y + TEXT_MENU_Y_OFFSET;
            text_position.Y = text_position.Y + TEXT_MENU_Y_OFFSET;
            
            // A connected gamepad for the default player selects the gamepad icon, otherwise the
            // keyboard icon; the Ready row repeats this check.
            if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                sprite_batch.Draw(GlobalResourcesManager.BButton, rect, Color.White);
            else
                sprite_batch.Draw(GlobalResourcesManager.EscKey, rect, Color.White);

            sprite_batch.DrawString(sprite_font, ResourcePetanque.Back, text_position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);
            textSize = sprite_font.MeasureString(ResourcePetanque.Back);
            textSize *= TEXT_MENU_SCALE;
            clickable_width = rect.Width + (int)(textSize.X);
            clickable_height = (int)(textSize.Y) - CLICKABLE_Y_OFFSET;
            m_cancel_clickable = new Rectangle(rect.X, (int)text_position.Y, clickable_width, clickable_height);

            // Draw Ready
            rect.Y = rect.Y + RECTANGLE_Y_OFFSET;
            text_position.X = TEXT_MENU_POSITION_X + a_position.X;
            text_position.Y = text_position.Y + TEXT_MENU_Y_OFFSET;

            if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                sprite_batch.Draw(GlobalResourcesManager.AButton, rect, Color.White);
            else
                sprite_batch.Draw(GlobalResourcesManager.EnterKey, rect, Color.White);

            sprite_batch.DrawString(sprite_font, ResourcePetanque.ReadyToPlay, text_position, MENU_COLOR, 0.0f, Vector2.Zero, TEXT_MENU_SCALE, SpriteEffects.None, 1.0f);
            textSize = sprite_font.MeasureString(ResourcePetanque.ReadyToPlay);
            textSize *= TEXT_MENU_SCALE;
            clickable_width = rect.Width + (int)(textSize.X);
            clickable_height = (int)(textSize.Y) - CLICKABLE_Y_OFFSET;
            m_ready_clickable = new Rectangle(rect.X, (int)text_position.Y, clickable_width, clickable_height);
        }

        /// <summary>
        /// The model is created once and then reused, but its position is copied on every call, so
        /// set ModelPosition before calling this.
        /// </summary>
        internal override void LoadContent(EvMenuScreen a_screen)
        {
            if (null == m_model)
                m_model = new EvModel(m_model_name, false, a_screen.MenuContent);
            m_model.Position = m_model_position;
        }

        /// <summary>
        /// The angle grows one radian per second of game time, about 6.28 seconds per turn, even
        /// while no model is loaded.
        /// </summary>
        public override bool Update(EvMenuScreen a_screen, bool an_is_selected, GameTime a_game_time)
        {
            // Compute Angle
            m_rotation += (float)a_game_time.ElapsedGameTime.TotalSeconds;
            MathHelper.Clamp(m_rotation, 0.0f, MathHelper.TwoPi);

            if (null != m_model)
            {
                base.Update(a_screen, an_is_selected, a_game_time);

                // Rotating before translating makes the ball spin about its own centre at
                // m_model_position.
                m_model.World = Matrix.CreateRotationY(m_rotation)
                                  * Matrix.CreateTranslation(m_model_position);

                // Update model
                m_model.Update();
            }

            return false;
        }

        /// <summary>
        /// Rebuilds Draw's transform from GameWidth and GameHeight; keep both in step or clicks
        /// miss the buttons. Ready is checked first, then Back, then the ball prompt.
        /// </summary>
        internal EvBallMenuEntryClickable UpdateSelectBallMouseInput()
        {
            // Compute the entry's clickable rectangle for navigating with the mouse
            float xscale = Evolution.GameWidth / 1280.0f;
            float yscale = Evolution.GameHeight / 720.0f;
            Matrix translationMatrix = Matrix.CreateScale(yscale, yscale, 1.0f);

            Matrix transformationMatrix = Matrix.Identity;
            if (Evolution.AspectRatio < 1.6f)
            {
                const float ORIGINAL_SCREEN_WIDTH = 1280.0f;
                const float ORIGINAL_SCREEN_HEIGHT = 720.0f;
                transformationMatrix = Matrix.CreateTranslation((ORIGINAL_SCREEN_WIDTH - ORIGINAL_SCREEN_HEIGHT * Evolution.GameWidth / Evolution.GameHeight) / 2.0f * -1.0f, 0.0f, 0.0f);
            }
            else
                translationMatrix = Matrix.CreateScale(xscale, yscale, 1.0f);

            transformationMatrix *= translationMatrix;

            // So we can use the ball position to compute the clickable rect
            Rectangle entry_clickable = m_ready_clickable;
            ComputeRectangle(ref translationMatrix, ref transformationMatrix, ref entry_clickable);
            if (EvMouse.LeftButtonJustReleased && entry_clickable.Contains(EvMouse.MousePos))
                return EvBallMenuEntryClickable.CLICKABLE_READY;

            entry_clickable = m_cancel_clickable;
            ComputeRectangle(ref translationMatrix, ref transformationMatrix, ref entry_clickable);
            if (EvMouse.LeftButtonJustReleased && entry_clickable.Contains(EvMouse.MousePos))
                return EvBallMenuEntryClickable.CLICKABLE_CANCEL;

            entry_clickable = m_ball_select_clickable;
            ComputeRectangle(ref translationMatrix, ref transformationMatrix, ref entry_clickable);
            if (EvMouse.LeftButtonJustReleased && entry_clickable.Contains(EvMouse.MousePos))
                return EvBallMenuEntryClickable.CLICKABLE_BALL;

            return EvBallMenuEntryClickable.CLICKABLE_NO_CLICK;
        }
        #endregion // Methodes
    }
}
