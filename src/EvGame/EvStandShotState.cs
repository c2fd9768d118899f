/*
 * Plays the standing-shot animation on Start. When that animation ends, the handler is detached
 * and the player is put into the wait animation. End also detaches the handler from the player's
 * current clip, in case the state is left before the shot ends.
 */
using EvolvA;
using Evolution.EvGraphics;

namespace Evolution.EvGame
{
    class EvStandShotState : EvCharacterState
    {
        public EvStandShotState(EvPlayer a_player)
            : base(a_player)
        {
        }

        public override void Start()
        {
            base.Start();

            m_player.StartStandShotAnimation(OnEndShot);
        }

        private void OnEndShot(object sender, EvAnimationEventArgs an_event_arg )
        {
            EvolvA.EvAnimationClip clip = sender as EvolvA.EvAnimationClip;
            if (clip != null)
            {
                clip.NewAnimationEndedEvents -= OnEndShot;
            }
            
            // When a_shot have been launched wait untill the ball stop.
            m_player.StartWaitAnimation();
        }

        public override void End()
        {
            base.End();

            m_player.CurrentClip.NewAnimationEndedEvents -= OnEndShot;
        }

    }
}
