/*
 * Same flow as the win-ball state, but with the losing reaction: it clears
 * HasReactedAfterThrowingBall and plays the next lose-ball animation. When that ends, it detaches
 * the handler, starts the wait animation and sets the flag.
 */
using Evolution.EvGraphics;
using EvolvA;

namespace Evolution.EvGame
{
    class EvLoseBallState : EvCharacterState
    {
        public EvLoseBallState(EvPlayer a_player)
            : base(a_player)
        {
        }

        public override void Start()
        {
            base.Start();
            // Cleared before the animation starts, so the flag is false for the whole reaction.
            m_player.HasReactedAfterThrowingBall = false;

            m_player.StartNextLooseBallAnimation(OnEndLooseBall);
        }

        private void OnEndLooseBall(object sender, EvAnimationEventArgs arg)
        {
            EvolvA.EvAnimationClip clip = sender as EvolvA.EvAnimationClip;
            if (clip != null)
            {
                clip.NewAnimationEndedEvents -= OnEndLooseBall;
            }

            m_player.StartWaitAnimation();

            m_player.HasReactedAfterThrowingBall = true;
        }

        public override void End()
        {
            base.End();

            m_player.CurrentClip.NewAnimationEndedEvents -= OnEndLooseBall;
        }
    }
}
