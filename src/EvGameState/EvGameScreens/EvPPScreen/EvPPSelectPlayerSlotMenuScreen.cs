/*
 * A menu of player-slot entries shown over a network character-selection screen. Entries are added
 * from outside through AddEntry, and cancelling hands control back to the parent screen's
 * QuitScreen. The transition position is held at 0, so the menu always draws fully on.
 */
using Microsoft.Xna.Framework;
using Evolution.EvHelpers;
using Microsoft.Xna.Framework.Graphics;
using EvolvA;
using Evolution.EvGraphics;
using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Microsoft.Xna.Framework.Input;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvPPSelectPlayerSlotMenuScreen : EvMenuScreen
    {
        /// <summary>
        /// The network session
        /// </summary>
        private EvNetwork.EvBaseNetworkSession m_windows_net_session;
        private EvPPCharacterSelectScreenNetwork m_parent_screen;

        public EvPPSelectPlayerSlotMenuScreen(string a_menu_title,
                EvScreenManager a_screen_manager,
                EvNetwork.EvBaseNetworkSession a_session,
                EvPPCharacterSelectScreenNetwork a_parent_screen)
            : base(a_menu_title)
        {
            m_windows_net_session = a_session;
            this.ScreenManager = a_screen_manager;

            // Y position of the Title
            this.MenuTitlePositionY = 0.35f;
            // Y position of the first menu entry
            MenuPositionY = 0.45f;
            // Set here and again before every draw.
            TransitionPosition = 0;

            m_parent_screen = a_parent_screen;
        }

        internal void AddEntry(EvMenuEntry entry)
        {
            MenuEntries.Add(entry);
        }

        public override void Draw(GameTime a_game_time)
        {
            // Reset on every frame, so whatever the base transition update does, the menu draws at
            // the fully-on end of its transition.
            TransitionPosition = 0;
            base.Draw(a_game_time);
        }

        protected override void OnCancel()
        {
            // Does not call the base cancel; the parent screen decides how this menu closes.
            m_parent_screen.QuitScreen();
        }
    }
}
