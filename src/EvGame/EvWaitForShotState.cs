/*
 * Starts the wait animation when entered; there is no per-frame work or cleanup.
 */
using Evolution.EvGraphics;
using EvolvA;

namespace Evolution.EvGame
{
    class EvWaitForShotState : EvCharacterState
    {
        public EvWaitForShotState(EvPlayer a_player)
            : base(a_player)
        {
        }

        public override void Start()
        {
            base.Start();

            m_player.StartWaitAnimation();
        }
    }
}
