/*
 * Runs the lottery over the network. Only the machine whose player is current may stop the lottery
 * and read its result. That machine sends the stop and the result once each, using the server or
 * the client message call to match its role. Other machines show the HUD in its passive form and
 * leave the state when the state manager reports that the lottery effect has finished.
 */
using Evolution;
using Evolution.EvCameras;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Evolution.EvGame.EvParty
{
    class EvPartyLoteryStateNetwork : EvPartyLoteryState
    {
        /// <summary>
        /// Set when the stop message is sent, so later frames don't send it again; cleared in
        /// Start.
        /// </summary>
        bool m_stop_lotery_msg_sent;

        public EvPartyLoteryStateNetwork(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager) {}

        public override void Start()
        {
            m_stop_lotery_msg_sent = false;
            // Done before base.Start so that starting the lottery and positioning the players run
            // with this current player.
            m_party.SetHumanPlayerAsCurrent();
            base.Start();
        }

        public override void Update()
        {
            m_party.UpdateMagicBallLotery();
            if (!m_party.LotteryStopped)
            {
                m_party.DrawLotteryHUD(m_state_manager.IsCurrentPlayer());
                // Uses the same three stop conditions as the base class, but they are acted on
                // only where IsCurrentPlayer is true.
                if (m_state_manager.IsCurrentPlayer() && 
                    ((m_party.CurrentPlayer.HumanPlayer && m_party.IsAButtonPushed()) ||
                     (!m_party.CurrentPlayer.HumanPlayer && m_CPU_timer > CPU_WAITING_TIME) ||
                     m_lottery_timer < 0))
                    
                {
                    m_party.StopLottery();
                    if (m_state_manager.IsServer)
                    {
                        if (!m_stop_lotery_msg_sent)
                        {
                            m_stop_lotery_msg_sent = true;
                            m_state_manager.SendStopLotteryMessage();
                        }
                    }
                    else if (m_state_manager.IsCurrentPlayer() && !m_stop_lotery_msg_sent)
                    {
                        m_stop_lotery_msg_sent = true;
                        m_state_manager.CurrentPlayerSendStopLotteryMsg();
                    }
                }
            }
            else
            {
                m_party.DrawLotteryHUD(m_state_manager.IsCurrentPlayer());
                // Only the current player's machine computes the result and sends it; the server
                // and a client use different send calls.
                if (m_state_manager.IsCurrentPlayer())
                {
                    if (m_state_manager.IsServer)
                    {
                        if (m_party.LotteryEffectFinished)
                        {
                            m_party.GetLotteryResult();
                            m_state_manager.SendLotteryResult();
                            m_state_manager.SetWaitForPlayerState();
                        }
                    }
                    else
                    {
                        if (m_party.LotteryEffectFinished)
                        {
                            m_party.GetLotteryResult();
                            m_state_manager.CurrentPlayerSendLotteryResult();
                            m_state_manager.SetWaitForPlayerState();
                        }
                    }
                }
                else
                {
                    // Other machines compute no result here and just wait for the state manager's
                    // signal before moving on.
                    if (m_state_manager.IsLotteryEffectFinished())
                    {
                        m_state_manager.SetWaitForPlayerState();
                    }
                }
                
            }
            UpdateBase();
            // The timers run on every machine, even where they cannot trigger a stop.
            m_CPU_timer     += (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
            m_lottery_timer -= (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
        }
    }
}
