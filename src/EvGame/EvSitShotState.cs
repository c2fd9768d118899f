/*
 * Plays the sitting-shot animation on Start. When its end event fires, the handler removes itself
 * from the clip that raised it and switches the player to the wait animation. End removes the same
 * handler from whatever clip is current when the state is left.
 */
using EvolvA;
using Evolution.EvGraphics;

namespace Evolution.EvGame
{
    class EvSitShotState : EvCharacterState
    {
        public EvSitShotState(EvPlayer a_player)
            : base(a_player)
        {
        }

        #region Handling Animations
        public override void Start()
        {
            base.Start();

            m_player.StartSitShotAnimation(OnSitEndShot);
        }

        private void OnSitEndShot(object sender, EvAnimationEventArgs an_animation_event)
        {
            EvolvA.EvAnimationClip clip = sender as EvolvA.EvAnimationClip;
            if (clip != null)
            {
                // Detached first, so later end events from this clip don't restart the wait
                // animation.
                clip.NewAnimationEndedEvents -= OnSitEndShot;
            }

            //once character has started standing shot and that it has end its shot
            //after launching the ball, wait until the ball has stopped.
            m_player.StartWaitAnimation();
        }
        #endregion

        #region Handle end of State
        public override void End()
        {
            base.End();

            m_player.CurrentClip.NewAnimationEndedEvents -= OnSitEndShot;
        }
        #endregion
    }
}
