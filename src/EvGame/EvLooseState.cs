/*
 * On Start, switches the player to the losing animation; there is no update or cleanup.
 */
using Evolution.EvGraphics;
using EvolvA;

namespace Evolution.EvGame
{
    class EvLooseState : EvCharacterState
    {
        public EvLooseState(EvPlayer a_player)
            : base(a_player)
        {
        }

        public override void Start()
        {
            base.Start();

            m_player.StartLooseAnimation();
        }
    }
}
