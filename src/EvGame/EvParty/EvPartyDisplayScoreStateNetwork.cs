/*
 * Shows the round's score in network play and keeps host and clients in step before leaving it. A
 * client sends the host one message per Start saying it has reached this state. The host waits
 * until AreClientsInDisplayScoreState is true, then moves to the end-of-round state when A is
 * pressed or after about ten seconds. Both roles draw the score and run UpdateBase every frame.
 */
using static global::Evolution.Evolution;
using Evolution.EvHelpers;
using Evolution.EvNetwork;
using Evolution.EvGameState;

namespace Evolution.EvGame.EvParty
{
    /// <summary>
    /// EvParty state class : Display players score (after a Mene :) ).
    /// </summary>
    internal class EvPartyDisplayScoreStateNetwork : EvPartyDisplayScoreState
    {
        /// <summary>
        /// Permet de fermer le message box automatiquement
        /// </summary>
        private static float PUSH_A_TIMER = 10f;

        /// <summary>
        /// Détermine si le client a envoyé son message de affichage du score
        /// </summary>
        private bool m_client_msg_sent;

        /// <summary>
        /// Permet de fermer le message box automatiquement
        /// </summary>
        private float m_remaining_auto_push=PUSH_A_TIMER;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public EvPartyDisplayScoreStateNetwork(
            EvParty a_party, 
            EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager)
        { }


        public override void Start()
        {
            // Clearing the flag on every Start lets a client report again each time the state is
            // entered for a new round.
            m_client_msg_sent = false;
            base.Start();
        }

        /// <summary>
        /// Called during the EvGameScreen's Update method, as part of the game loop.
        /// </summary>
        public override void Update()
        {
            // The two scores from GetMeneScore(true) go to the HUD. Its highlighted display is
            // requested only on the host once all clients have reported; clients always pass
            // false.
            int[] l_score_array = m_party.GetMeneScore(true);


            //Win case : Affichage différent pour les gagnants
            m_party.DrawDisplayScoreHUD(l_score_array, m_state_manager.IsServer && m_state_manager.AreClientsInDisplayScoreState());

            //state transition
            if(m_state_manager.IsServer)
            {// Hoster: Wait for all subscribers have seen the scores
                if(m_state_manager.AreClientsInDisplayScoreState())
                {
                    // The countdown only runs while all clients are in this state, so the ten
                    // seconds count from that moment. It is reset to PUSH_A_TIMER when the
                    // transition fires, so the next round starts with the full delay.
                    if (m_party.IsAButtonPushed(true) || m_remaining_auto_push < 0f)
                    {
                        m_state_manager.SetEndOfMeneState();
                        //Relance de l'audo push
                        m_remaining_auto_push = PUSH_A_TIMER;
                    }
                    m_remaining_auto_push -= (float)GameTimer.ElapsedGameTime.TotalSeconds;
                }
            }
            else
            {// Subscriber: Send message to host when he has seen the scores
                if(!m_client_msg_sent)
                {
                    // The flag makes this a single message per round rather than one per frame.
                    m_state_manager.SendClientInDisplayScoreStateMsg();
                    m_client_msg_sent = true;
                }
            }

            //update base class
            this.UpdateBase();
        }

    }
}
