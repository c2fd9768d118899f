/*
 * Shows a full-screen page that offers the full game and handles its two choices. UpdateInput
 * closes the screen on the menu select input. When the default pad is signed in to a valid Live
 * account, X opens the marketplace and then closes the screen. DrawNavigationButtons draws the
 * matching prompts and stores clickable rectangles around them. The buy prompt is drawn only under
 * the same account check that gates the X button.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Evolution.EvHelpers;
using Evolution.EvGraphics;
using Evolution.EvGame;
using Evolution.EvInput;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvPPBuyGameScreen : EvNavigableBackgroundScreen
    {
        /// <summary>
        /// The texture name goes straight to the base background screen.
        /// </summary>
        public EvPPBuyGameScreen(string a_texture_name) : base(a_texture_name)
        {
        }

        public override void UpdateInput(EvGameScreenInputState an_input_state)
        {
            // The base screen's input handling runs before this screen checks its own choices.
            base.UpdateInput(an_input_state);

            // Select is tested first, so when both inputs arrive in one update the screen closes
            // without opening the marketplace.
            if (an_input_state.MenuSelect)
            {
                if (Evolution.SoundManager != null)
                {
                    Evolution.SoundManager.Play2DCue("menuPressA");
                }

                ExitScreen();
            }
            else
            {
                if (Evolution.IsDefaultPadValidLiveAccount())
                {
                    if (an_input_state.XButtonJustPressed)
                    {
                        if (Evolution.SoundManager != null)
                        {
                            Evolution.SoundManager.Play2DCue("menuPressA");
                        }

                        // Opens the marketplace for the default player index, then closes this
                        // screen in the same update.
                        Guide.ShowMarketplace(Evolution.m_default_player_index);
                        ExitScreen();
                    }
                }
            }
        }

        protected override void DrawNavigationButtons()
        {
            // The prompts keep the font color but take the screen's transition alpha, so they fade
            // with the screen.
            Color screen_font_color = new Color(FONT_COLOR.R, FONT_COLOR.G, FONT_COLOR.B, TransitionAlpha);

            // While the default pad is disconnected, nothing is drawn and neither clickable
            // rectangle is refreshed.
            if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
            {
                if (Evolution.IsDefaultPadValidLiveAccount())
                {
                    Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.XButton, 0.5f, ResourcePetanque.BuyTheGame, EvMessagePositionHelper.m_menu_B_button_messages_pos, screen_font_color, 1, 1f);
                    Vector2 buy_the_game_dim = Evolution.FontManager.MeasureSecondFontString(ResourcePetanque.BuyTheGame);
                    // The hit area starts at the prompt position, raised by an eighth of the
                    // button height. It spans half the button width plus the measured text width
                    // and is half a button high. It is then converted to the current resolution.
                    m_clickable_cancel = new Rectangle((int)EvMessagePositionHelper.m_menu_B_button_messages_pos.X, (int)EvMessagePositionHelper.m_menu_B_button_messages_pos.Y - Evolution.GlobalResourcesManager.BButton.Height / 8, (int)(Evolution.GlobalResourcesManager.BButton.Width * 0.5f + buy_the_game_dim.X), (int)(Evolution.GlobalResourcesManager.BButton.Height * 0.5f));
                    EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution(ref m_clickable_cancel, true);
                }

                Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.AButton, 0.5f, ResourcePetanque.Back, EvMessagePositionHelper.m_menu_A_button_messages_pos, screen_font_color, 1, 1f);
                Vector2 back_dim = Evolution.FontManager.MeasureSecondFontString(ResourcePetanque.Back);
                // This is the same layout as the rectangle above, built around the A button
                // prompt.
                m_clickable_ok = new Rectangle((int)EvMessagePositionHelper.m_menu_A_button_messages_pos.X, (int)EvMessagePositionHelper.m_menu_A_button_messages_pos.Y - Evolution.GlobalResourcesManager.BButton.Height / 8, (int)(Evolution.GlobalResourcesManager.AButton.Width * 0.5f + back_dim.X), (int)(Evolution.GlobalResourcesManager.AButton.Height * 0.5f));
                EvMathHelper.GetSpriteRectangleAndPositionAccordingToResolution(ref m_clickable_ok, true);
            }
        }
    }
}
