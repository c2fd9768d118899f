/*
 * Plays the next win-ball reaction, then the wait animation. HasReactedAfterThrowingBall is
 * cleared on Start and set only after the reaction ends, so it stays false while the reaction
 * plays. End detaches the handler from the current clip.
 */
using Evolution.EvGraphics;

using EvolvA;
namespace Evolution.EvGame
{
    class EvWinBallState : EvCharacterState
    {
        public EvWinBallState(EvPlayer a_player)
            : base(a_player)
        {
        }

        public override void Start()
        {
            base.Start();

            m_player.HasReactedAfterThrowingBall = false;

            m_player.StartNextWinBallAnimation(OnEndWinBall);
        }

        private void OnEndWinBall(object sender, EvAnimationEventArgs arg)
        {
            EvolvA.EvAnimationClip clip = sender as EvolvA.EvAnimationClip;
            if (clip != null)
            {
                clip.NewAnimationEndedEvents -= OnEndWinBall;
            }
            
            //when the animation ended wait for the ball. No we are not sure ball still exist, because with network
            //game, ball can be catched by other player.
            m_player.StartWaitAnimation();

            // Set after StartWaitAnimation, so the flag turns true once the player is already
            // waiting.
            m_player.HasReactedAfterThrowingBall = true;
        }

        public override void End()
        {
            base.End();

            m_player.CurrentClip.NewAnimationEndedEvents -= OnEndWinBall;
        }
    }
}
