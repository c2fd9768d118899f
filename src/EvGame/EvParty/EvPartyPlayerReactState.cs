using Microsoft.Xna.Framework;

using Evolution.EvCameras;

namespace Evolution.EvGame.EvParty
{
    class EvPartyPlayerReactState : EvPartyState
    {

        #region Constructeurs et desctructeurs

        /// <summary>
        /// Constructeur : Initialisation des attributs
        /// </summary>
        /// 
        /// <param name="a_party"> Le jeu courant</param>
        /// <param name="a_state_manager"> Le manager des états de partie</param>
        public EvPartyPlayerReactState(EvParty a_party, EvPartyStateManager a_state_manager) : base(a_party, a_state_manager)
        {
        }
        #endregion

        #region Methodes

        #region Util
        /// <summary>
        /// Permet d'initialiser les données de la camera et de la sélectionner
        /// en tant que camera courante
        /// </summary>
        private void SetCamera()
        {
            // The same position is given for both camera position and target, with yaw and pitch
            // from settings, a distance of 10 and input turned off so the player cannot move this
            // view.
            EvCameraData l_camera_data = new EvCameraData(
                EvParty.Settings.PlayerReactCameraPosition,
                EvParty.Settings.PlayerReactCameraPosition,
                                    EvParty.Settings.PlayerReactCameraYaw,
                                    EvParty.Settings.PlayerCameraPitch,
                                    10f,
                                    false);

            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.FREE_CAMERA, l_camera_data);
        }
        #endregion

        #region Start
        /// <summary>
        /// La fonction lancée au début de l'état courant
        /// </summary>
        public override void Start()
        {
            // The base start runs first, then the party is put in its react state before the
            // camera switch uses those settings.
            base.Start();
            
            //Initialisations des data du jeu courant 
            m_party.SetPlayerReactState();
            SetCamera();
        }
        #endregion

        #region Update
        /// <summary>
        /// La fonction d'update qui contrôle l'état de jeu courant
        /// Vérifie à chaque update si le joueur courant a appuyé sur A ou Y pour 
        /// passer le joueur suivant
        /// </summary>
        public override void Update()
        {
            //Passer à l'état suivant
            if (m_party.CurrentPlayer.HasReactedAfterThrowingBall ||
                m_party.IsYButtonPushed(true))
            {
                //Si le joueur a appuyé sur Y
                if (!m_party.CurrentPlayer.HasReactedAfterThrowingBall)
                {
                    // Pressing Y skips the reaction: the stand animation starts and the reaction
                    // is marked done so the flag stays consistent for the checks below.
                    m_party.CurrentPlayer.StartStandAnimation();
                    m_party.CurrentPlayer.HasReactedAfterThrowingBall = true;
                }
                
                //Si l'équipe n'a pas raté 3 jacks de suites
                if(m_party.JackThrowCount < 3)
                {
                    //et que la partie n'est pas finie
                    if (!m_party.IsEndOfMene())
                    {
                        //On passe au joueur suivant
                        m_party.CalculateNewCurrentPlayer();
                        m_state_manager.SetWaitForPlayerState();
                    }
                    else
                    {
                        //On passe à l'état d'affichage du score
                        m_state_manager.SetDisplayScoreState();
                    }
                }
                else
                {
                    //si l'équipe a raté 3 fois, on affiche le message
                    //approprié, pour lui expliquer qu'il recevra un malus
                    //dans la mene suivante, s'il loupe encore une fois
                    m_party.Draw3TimesMissedJackThrowHUD();
                    // The HUD is drawn every frame until A is pressed, so this branch is
                    // re-entered on each update while waiting.
                    if (m_party.IsAButtonPushed())
                    {
                        //Si le message a été acquitté, on avertit le jeu
                        //que cette équipe a raté 3 fois
                        m_party.TeamMissedJackThrow3Times();
                        m_state_manager.SetWaitForPlayerState();
                    }
                }
            }
            //Mise à jour du HUD
            m_party.DrawReactHUD();

            //Mise à jour de l'état de jeu courant
            this.UpdateBase();
        }
        #endregion

        #region Render
        /// <summary>
        /// La fonction de rendu permettant l'affichage des équipes et du jack
        /// </summary>
        public override void Render()
        {
            //Rendu des équipes et du jack
            m_party.RenderTeams();
            m_party.RenderJack();

            //Rendu de l'état de jeu courant
            base.Render();
        }
        #endregion

        #endregion

    }
}
