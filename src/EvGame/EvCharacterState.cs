/*
 * Base animation state for one player: keeps the player and offers empty Start, Update and End
 * hooks.
 */
namespace Evolution.EvGame
{
    class EvCharacterState
    {
        protected EvPlayer m_player;

        public EvCharacterState(EvPlayer a_player)
        {
            m_player = a_player;
        }

        public virtual void Start() {}

        public virtual void Update() {}

        public virtual void End() {}
    }
}
