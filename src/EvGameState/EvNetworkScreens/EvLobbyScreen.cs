using System;
using Microsoft.Xna.Framework.Net;

namespace Evolution.EvGameState.EvNetworkScreens
{
    /// <summary>
    /// The network lobby, pushed once a session is created or joined and whenever a game session
    /// returns to the lobby state. It keeps the session and leaves on cancel.
    /// </summary>
    class EvLobbyScreen : EvGameScreen
    {
        private NetworkSession m_network_session;

        public EvLobbyScreen(NetworkSession a_network_session)
        {
            m_network_session = a_network_session;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void UpdateInput(EvGameScreenInputState an_input_state)
        {
            if (an_input_state.MenuCancel)
            {
                ExitScreen();
            }
        }
    }
}
