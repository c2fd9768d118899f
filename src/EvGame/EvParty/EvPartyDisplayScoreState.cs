/*
 * Shows the round score with the camera locked on the jack, draws the jack and teams each frame,
 * and moves to the end-of-round state when A is pressed.
 */
namespace Evolution.EvGame.EvParty
{
    internal class EvPartyDisplayScoreState : EvPartyState
    {

        public EvPartyDisplayScoreState(
            EvParty a_party,
            EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager)
        {
        }

        public override void Start()
        {
            // Camera limits come from the static party settings and are applied before base.Start.
            m_party.SetLockJackCamera(
                EvParty.Settings.LockJackCameraMaxDistanceToTarget,
                EvParty.Settings.LockJackCameraMaxPitch
                );

            base.Start();
        }

        public override void End()
        {
            base.End();
        }

        public override void Update()
        {
            int[] l_score = m_party.GetMeneScore(true);

            m_party.DrawDisplayScoreHUD(l_score, true);

            if (m_party.IsAButtonPushed(true))
            {
                // Advances only on A; unlike the networked end-of-round state, there is no
                // timeout.
                m_state_manager.SetEndOfMeneState();
            }

            UpdateBase();
        }

        public override void Render()
        {
            m_party.RenderJack();

            m_party.RenderTeams();

            base.Render();
        }

    }

}
