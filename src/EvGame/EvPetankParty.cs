/*
 * Game subclass whose Initialize runs the base setup and then, unless m_invited_session is set,
 * adds the splash screen.
 */
using Microsoft.Xna.Framework;

using Evolution.EvGameState.EvGameScreens;

namespace Evolution.EvGame
{
    class EvPetankParty : Evolution
    {
        protected override void Initialize()
        {
            base.Initialize();

            if (m_invited_session == false)
            {
                ScreenManager.AddScreen(new EvSplashScreen());
            }
        }
    }
}
