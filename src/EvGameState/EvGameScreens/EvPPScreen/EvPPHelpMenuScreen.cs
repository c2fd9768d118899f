/*
 * Builds a help menu with three entries, and each one pushes an EvNavigableBackgroundScreen that
 * shows a single picture until the player confirms or backs out. Which texture is loaded is
 * decided when the entry is selected. When the current culture's LCID is one of six listed values,
 * a texture with the _FR suffix is used. For the controls entry, the texture also depends on
 * whether the default player's gamepad is connected at that moment. Credits use one texture for
 * every culture.
 */
using System;

using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvInput;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvPPHelpMenuScreen : EvMenuScreen
    {
        /// <summary>
        /// The order of the Add calls below sets the order of the menu items: balls, controls, then
        /// credits.
        /// </summary>
        public EvPPHelpMenuScreen(string a_menu_title) : base(a_menu_title) 
        {
            var v_balls = new EvMenuEntry(ResourcePetanque.HelpMagicBalls, ResourcePetanque.HelpMagicBallsState);
            var v_controls = new EvMenuEntry(ResourcePetanque.HelpControls, ResourcePetanque.HelpControlsState);
            var v_credits = new EvMenuEntry(ResourcePetanque.Credits, ResourcePetanque.CreditsState);

            v_balls.m_on_selected_event += this.OnBalls;
            v_controls.m_on_selected_event += this.OnControls;
            v_credits.m_on_selected_event += this.OnCredits;

            MenuEntries.Add(v_balls);
            MenuEntries.Add(v_controls);
            MenuEntries.Add(v_credits);
        }

        private void OnBalls(object a_sender, EventArgs an_arg)
        {
            // The culture is read on every selection, so a change in culture takes effect the next
            // time the entry is chosen. Any LCID outside these six values gets the unsuffixed
            // texture.
            if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1036
				|| System.Globalization.CultureInfo.CurrentCulture.LCID == 5132
				|| System.Globalization.CultureInfo.CurrentCulture.LCID == 6156
				|| System.Globalization.CultureInfo.CurrentCulture.LCID == 4108
				|| System.Globalization.CultureInfo.CurrentCulture.LCID == 2060
				|| System.Globalization.CultureInfo.CurrentCulture.LCID == 3084 )
            {
                var v_screen = new EvNavigableBackgroundScreen("HelpMagic_FR");
                this.ScreenManager.AddScreen(v_screen);
            }
            else
            {
                var v_screen = new EvNavigableBackgroundScreen("HelpMagic");
                this.ScreenManager.AddScreen(v_screen);
            }
        }

        private void OnControls(object a_sender, EventArgs an_arg)
        {
            if (System.Globalization.CultureInfo.CurrentCulture.LCID == 1036
				|| System.Globalization.CultureInfo.CurrentCulture.LCID == 5132
				|| System.Globalization.CultureInfo.CurrentCulture.LCID == 6156
				|| System.Globalization.CultureInfo.CurrentCulture.LCID == 4108
				|| System.Globalization.CultureInfo.CurrentCulture.LCID == 2060
				|| System.Globalization.CultureInfo.CurrentCulture.LCID == 3084 )
            {
                // The pad is checked only when the entry is selected. Connecting a pad later does
                // not swap the picture, although the prompts on the pushed screen do switch frame
                // by frame.
                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    var v_screen = new EvNavigableBackgroundScreen("TutPadConfig_FR");
                    this.ScreenManager.AddScreen(v_screen);
                }
                else
                {
                    var v_screen = new EvNavigableBackgroundScreen("TutMouseConfig_FR");
                    this.ScreenManager.AddScreen(v_screen);
                }
            }
            else
            {
                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    var v_screen = new EvNavigableBackgroundScreen("TutPadConfig");
                    this.ScreenManager.AddScreen(v_screen);
                }
                else
                {
                    var v_screen = new EvNavigableBackgroundScreen("TutMouseConfig");
                    this.ScreenManager.AddScreen(v_screen);
                }
            }
        }

        private void OnCredits(object a_sender, EventArgs an_arg)
        {
            // No culture check is made here, so every language sees the same credits texture.
            var v_screen = new EvNavigableBackgroundScreen("credits");
            this.ScreenManager.AddScreen(v_screen);
        }
    }
}
