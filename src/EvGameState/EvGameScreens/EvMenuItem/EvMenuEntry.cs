using System;
using Evolution.EvInput;
using Evolution.EvHelpers;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evolution.EvGameState.EvGameScreens.EvMenuItem
{
    /// <summary>
    /// Classe de base des différents éléments des menus.
    /// </summary>
    class EvMenuEntry
    {
        #region Fields && Properties

        /// <summary>
        /// Couleur des élément non séléctionné
        /// </summary>
        protected readonly Color UNSELECTED_ENTRY_COLOR = Color.BurlyWood;

        // Facteur de dimensions lorsque l'on calcule la zone cliquable en fonction du texte;
        protected const float CLICKABLE_ZONE_HEIGHT_FACTOR = 0.8f;

        /// <summary>
        /// Couleur des élement séléctionné.
        /// </summary>
        internal static readonly Color SELECTED_ENTRY_COLOR = Color.Yellow;

        /// <summary>
        /// Same green as Color.Green but with alpha 100 of 255, so the clickable zone shows as a
        /// translucent tint.
        /// </summary>
        protected readonly Color CLICKABLE_COLOR = new Color(Color.Green.R, Color.Green.G, Color.Green.B, 100);

        /// <summary>
        /// Permet de savoir si il est séléctionnable.
        /// </summary>
        protected bool m_clickable = false;

        /// <summary>
        /// Indique les dimensions de l'élement par rapport a la sourie.
        /// </summary>
        protected Rectangle m_entry_rect;

        /// <summary>
        /// Accesseur de la variable m_entry_rect;
        /// </summary>
        public Rectangle EntryMouseRect { get { return m_entry_rect; } protected set { m_entry_rect = value; } }

        /// <summary>
        /// Position de l'élement.
        /// </summary>
        private Vector2 m_position = Vector2.Zero;
        public Vector2 Position { get { return m_position; } set { m_position = value; } }

        /// <summary>
        /// Texte de l'élément.
        /// </summary>
        private string m_text;
        public string Text { get { return m_text; } set { m_text = value; } }

        /// <summary>
        /// Texte affiché dans le bas de l'écran lorsque l'élément est sélectionné.
        /// </summary>
        protected string m_state_bar_text;

        /// <summary>
        /// Evenement signalant que l'élément à été sélectionné.
        /// </summary>
        public event EventHandler<EventArgs> m_on_selected_event;

        /// <summary>
        /// Variable permettant la transition fluide entre un élément sélectionné et non sélectionné.
        /// </summary>
        protected float m_selection_fade;

        #endregion

        /// <summary>
        /// Constructeur de la classe.
        /// </summary>
        public EvMenuEntry(String a_text, string a_state_bar_text)
        {
            Text = a_text;
            m_state_bar_text = a_state_bar_text;
        }

        #region Methods
        /// <summary>
        /// Vérifie si l'évenement associé l'élément est attribué.
        /// </summary>
        protected bool IsOnSelectEntryEventSet()
        {
            return m_on_selected_event != null;
        }

        /// <summary>
        /// Appelle l'évenement associé à l'élément si il a été attribué.
        /// </summary>
        protected internal virtual void OnSelectEntry()
        {
            if (m_on_selected_event != null)
            {
                m_on_selected_event(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Met a jour l'évaluation de l'état de l'élément.
        /// </summary>
        public virtual bool Update(EvMenuScreen a_screen, bool an_is_selected, GameTime a_game_time)
        {
            float the_delta_time = (float)a_game_time.ElapsedGameTime.TotalSeconds;
            if (an_is_selected)
            {
                // Fade rises by elapsed seconds and is clamped to 1, so a full fade-in takes one
                // second; at 60 fps each frame adds about 0.0167.
                m_selection_fade = Math.Min(m_selection_fade + the_delta_time, 1);
            }
            else
            {
                // Clamped at 0 so repeated unselected frames cannot drive the fade negative and
                // delay the next fade-in.
                m_selection_fade = Math.Max(m_selection_fade - the_delta_time, 0);
            }

            // Mouse input only counts while the screen is Active, so entries on a screen that is
            // transitioning ignore the cursor.
            return (a_screen.ScreenState == EvScreenState.Active && UpdateMouseInput(an_is_selected));
        }

        /// <summary>
        /// Met a jour l'élément en fonction de la sourie.
        /// </summary>
        protected virtual bool UpdateMouseInput(bool an_is_selected)
        {
            if (m_entry_rect.Contains(EvMouse.MousePos))
            {
                // The hover sound plays only on the frame the cursor enters the zone, because
                // m_clickable is still false from the previous frame.
                if (m_clickable == false && Evolution.SoundManager != null)
                {
                    Evolution.SoundManager.Play2DCue("upAndDown");
                }
                m_clickable = true;
                // A release activates the entry only if it is already selected; on an unselected
                // entry, hovering, moving or releasing returns true instead, so the caller can
                // move the selection onto it.
                if (an_is_selected)
                {
                    if (EvMouse.LeftButtonJustReleased == true)
                    {
                        if (Evolution.SoundManager != null)
                            Evolution.SoundManager.Play2DCue("menuPressA");
                        OnSelectEntry();
                    }
                }
                else if (EvMouse.RelativeMove.X != 0 || EvMouse.RelativeMove.Y != 0 || EvMouse.LeftButtonJustReleased == true)
                    return true;
            }
            else
            {
                m_clickable = false;
            }

            // Returns false whenever the cursor is outside, or the entry is already selected.
            return false;
        }

        /// <summary>
        /// Calcule les dimensions de l'élément en fonction du texte.
        /// </summary>
        protected virtual void CalculateClickable(float res_scale, int font_index = 0)
        {
            //Calculer les dimensions du rendu du texte.
            Vector2 the_font_size;

            if (font_index == 0)
                the_font_size = Evolution.GlobalResourcesManager.ScreensFont.MeasureString(Text);
            else
                the_font_size = Evolution.GlobalResourcesManager.ScreensSecondFont.MeasureString(Text);

            // Only the height is reduced, by 0.8, so the zones of stacked entries overlap less
            // than the full line height would.
            the_font_size.Y *= CLICKABLE_ZONE_HEIGHT_FACTOR;
            the_font_size *= res_scale;

            // The rectangle is centred on Position, matching Draw's centred text origin; for text
            // 200x40 scaled by 1, height becomes 32 and the rect spans X-100..X+100, Y-16..Y+16.
            m_entry_rect = new Rectangle((int)Position.X - (int)(the_font_size.X / 2.0), (int)Position.Y - (int)(the_font_size.Y / 2.0),
                (int)the_font_size.X, (int)the_font_size.Y);
        }

        /// <summary>
        /// Méthode de test pour le réajustement des éléments de menu en fonction de la résolution.
        /// </summary>
        protected void ComputeRectangle(ref Matrix a_sprite_scale, ref Matrix a_translation, ref Rectangle a_rectangle)
        {
            // The position takes the translation and the size takes only the scale, so the size is
            // not shifted by the translation.
            Vector2 position = new Vector2(a_rectangle.X, a_rectangle.Y);
            position = Vector2.Transform(position, a_translation);
            a_rectangle.X = (int)position.X;
            a_rectangle.Y = (int)position.Y;

            Vector2 dimension = new Vector2(a_rectangle.Width, a_rectangle.Height);
            dimension = Vector2.Transform(dimension, a_sprite_scale);
            a_rectangle.Width = (int)dimension.X;
            a_rectangle.Height = (int)dimension.Y;
        }


        /// <summary>
        /// Dessine l'élément de menu.
        /// </summary>
        public virtual void Draw(EvMenuScreen a_screen, Vector2 a_position, bool an_is_selected, GameTime a_game_time)
        {
            Color the_entry_color = (an_is_selected) ? SELECTED_ENTRY_COLOR : GetColor();
            // Entries with no handler are drawn gray even when selected, so they read as disabled.
            if (m_on_selected_event == null)
            {
                the_entry_color = Color.Gray;
            }

            // Simulation du pulse.
            double the_time = a_game_time.TotalGameTime.TotalSeconds;
            // Sin is offset by 1 to range 0..2, so the pulse only ever enlarges the text, by up to
            // 10% of base size at full fade.
            float the_pulse = (float)Math.Sin(the_time * 6) + 1;

            // The layout is authored for a 720-pixel-high screen; at 1080 pixels the scale is 1.5.
            float the_res_scale = (a_screen.ScreenManager.GraphicsDevice.Viewport.Height / (float)720);

            float scale = the_res_scale + the_pulse * 0.05f * m_selection_fade;

            // Permet d'avoir un effet de fondue.
            the_entry_color = new Color(the_entry_color.R, the_entry_color.G, the_entry_color.B, a_screen.TransitionAlpha);

            // Calculer les coordonnées d'origine du texte.
            Vector2 font_origin = new Vector2((Evolution.GlobalResourcesManager.ScreensFont.MeasureString(Text) / 2).X, Evolution.GlobalResourcesManager.ScreensFont.LineSpacing / 2);

            // Afficher le texte.
            a_screen.ScreenManager.ScreensSpriteBatch.DrawString(Evolution.GlobalResourcesManager.ScreensFont, Text, a_position, the_entry_color, 0, font_origin, scale, SpriteEffects.None, 0);

            // The position passed to Draw is stored so the next Update tests the mouse against
            // where the text was last drawn.
            m_position = a_position;

            if (an_is_selected && m_state_bar_text != null)
                DrawStateText(a_screen, ref a_position, ref the_entry_color, the_res_scale);

            // The click zone is recomputed every frame from the unpulsed scale, so it follows
            // resolution changes but does not pulse.
            CalculateClickable(the_res_scale);
        }

        /// <summary>
        /// Retourne la couleur de l'élément en fonction de son activation.
        /// </summary>
        protected virtual Color GetColor()
        {
            return UNSELECTED_ENTRY_COLOR;
        }

        /// <summary>
        /// Affiche le texte d'aide dans le bas de l'écran.
        /// </summary>
        protected void DrawStateText(EvMenuScreen a_screen, ref Vector2 a_position, ref Color color, float res_scale)
        {
            // Calculer les coordonnées d'origine du texte.
            Vector2 font_origin = new Vector2((Evolution.GlobalResourcesManager.ScreensSecondFont.MeasureString(m_state_bar_text) / 2f).X, Evolution.GlobalResourcesManager.ScreensSecondFont.LineSpacing / 2);
            // 627 is a Y in the 720-high layout, converted to the current resolution; X is then
            // replaced so the help text lines up under the entry.
            Vector2 position = new Vector2(0, 627);
            EvMathHelper.GetPositionAccordingToResolution(ref position);
            position.X = a_position.X;
            // Afficher le texte.
            a_screen.ScreenManager.ScreensSpriteBatch.DrawString(Evolution.GlobalResourcesManager.ScreensSecondFont, m_state_bar_text, position, color, 0, font_origin, res_scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Charge les ressources de l'élément.
        /// </summary>
        internal virtual void LoadContent(EvMenuScreen a_screen)
        {
        }

        /// <summary>
        /// Retourne la taille de l'élément en terme d'affichage. (pour la réactualisation des colones du menu principal).
        /// </summary>
        public virtual int GetHeight(EvMenuScreen a_screen)
        {
            // The base height is one line of the main font; subclasses with larger content
            // override this so menu columns stay aligned.
            return Evolution.GlobalResourcesManager.ScreensFont.LineSpacing;
        }
        #endregion
    }

}
