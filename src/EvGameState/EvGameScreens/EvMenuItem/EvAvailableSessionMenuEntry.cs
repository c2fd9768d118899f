using Microsoft.Xna.Framework.Net;

namespace Evolution.EvGameState.EvGameScreens.EvMenuItem
{
    /// <summary>
    /// A menu entry for one session found by a search; selecting it lets the screen join
    /// AvailableSession.
    /// </summary>
    class EvAvailableSessionMenuEntry : EvMenuEntry
    {
        private AvailableNetworkSession m_available_session;

        public AvailableNetworkSession AvailableSession
        {
            get { return m_available_session; }
        }

        public EvAvailableSessionMenuEntry(AvailableNetworkSession an_available_session)
            : base(Resource.JoinSession, null)
        {
            m_available_session = an_available_session;
        }
    }
}
