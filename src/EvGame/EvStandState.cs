/*
 * On Start, switches the player to the standing animation and does nothing else.
 */
using EvolvA;

namespace Evolution.EvGame
{
    class EvStandState : EvCharacterState
    {
        public EvStandState(EvPlayer a_player)
            : base(a_player)
        {
        }

        public override void Start()
        {
            base.Start();

            m_player.StartStandAnimation();
        }
    }
}
