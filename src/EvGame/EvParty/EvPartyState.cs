/*
 * Base for the party's states. Each holds the party and the state manager and has empty Start,
 * Update and End hooks, while UpdateBase and Render provide the shared per-frame work.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;


namespace Evolution.EvGame.EvParty
{
    /// <summary>
    /// Classe pour stoquer les infos des etats de la Party
    /// </summary>
    abstract class EvPartyState
    {
        #region Fields
        protected EvParty m_party;
        protected EvPartyStateManager m_state_manager;
        protected bool m_lock_jack;
        #endregion
        #region Constructors
        public EvPartyState(EvParty a_party, EvPartyStateManager a_state_manager)
        {
            m_party = a_party;
            m_state_manager = a_state_manager;
        }
        #endregion
        #region Methods
        public virtual void Start()
        {
        }
        public virtual void Update()
        {
        }
        /// <summary>
        /// Updates the jack, then the teams; EvPartyStartGameState calls it at the end of its
        /// Update.
        /// </summary>
        protected void UpdateBase()
        {
            m_party.UpdateJack();
            m_party.NewUpdateTeams();
        }
        /// <summary>
        /// Draws the field, then the ball shadows; the start state draws its teams before calling
        /// this.
        /// </summary>
        public virtual void Render()
        {
            m_party.RenderField();
            m_party.RenderBallsShadows();
        }
        public virtual void End()
        {
        }
        #endregion
    }
}
