/*
 * Plays the win animation and, each time its end event fires for this player's own model, the
 * win-mene sound. The handler stays attached until End removes it from the current clip.
 */
using EvolvA;
using Evolution.EvGraphics;
namespace Evolution.EvGame
{
    class EvWinState : EvCharacterState
    {
        public EvWinState(EvPlayer a_player)
            : base(a_player)
        {
        }

        public override void Start()
        {
            base.Start();
            m_player.StartWinAnimation(OnEndWin);
        }

        private void OnEndWin(object sender, EvAnimationEventArgs an_event_arg)
        {
            EvSkinnedModelInstance model = an_event_arg.SkinnedModel as EvSkinnedModelInstance;

            if (m_player.SkinnedModel == model)
            {
                m_player.PlayWinMeneSound();
            }
        }

        public override void End()
        {
            base.End();

            m_player.CurrentClip.NewAnimationEndedEvents -= OnEndWin;
        }

    }
}
