/*
 * Runs the end of a mene. Start moves the camera to a fixed free view and places up to three
 * players per team at positions from the settings. It also stops the arrows and particles and
 * copies the mene score into a countdown array. Update first animates that score through
 * UpdateAnimatedScore at a fixed period and accepts no input meanwhile. Once both entries reach
 * zero, A presses decide what follows: the next mene, set scoring and the next set, or the end of
 * the game. The end-of-mene HUD with the full mene score is drawn every frame.
 */
#region USING

using static global::Evolution.Evolution;
using Evolution.EvCameras;
using Evolution.EvSound;
using Microsoft.Xna.Framework;
using Evolution.EvGraphics;
using Evolution.EvInput;

#endregion

namespace Evolution.EvGame.EvParty
{
    class EvPartyEndOfMeneState : EvPartyState
    {
        /// <summary>
        /// At 60 frames per second, a period of 0.25 calls UpdateAnimatedScore about every 15
        /// frames; the timer is reset to the full period, so any overshoot is dropped.
        /// </summary>
        public float SCORE_ANIMATION_PERIOD = 0.25f;

        public float m_remaining_time = 0.0f;
        /// <summary>
        /// Indexed by team, 0 and 1; Update keeps animating while either entry is above zero.
        /// </summary>
        public int[] m_animated_remaing_score = new int[2];

        protected bool m_draw_won_set_message = false;

        public EvPartyEndOfMeneState(EvParty a_party, EvPartyStateManager a_state_manager) : base(a_party, a_state_manager){ }

        public override void Start() {
            base.Start();

            EvCameraData l_data = new EvCameraData(EvParty.Settings.EndOfMeneCameraPosition,
                                EvParty.Settings.EndOfMeneCameraPosition, EvParty.Settings.EndOfMeneCameraYaw,
                                EvParty.Settings.EndOfMeneCameraPitch, 10.0f, false);

            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.FREE_CAMERA, l_data);

            //Position the players into an arc.
            m_party.Teams[0].Players[0].Position = EvParty.Settings.EndOfMenePlayerPosition0.Position;
            m_party.Teams[0].Players[0].RotationY = EvParty.Settings.EndOfMenePlayerPosition0.RotationY;
            // Teams of one to three players are placed; a fourth or later player keeps its old
            // position.
            if (m_party.Teams[0].Players.GetLength(0) > 1)
            {
                m_party.Teams[0].Players[1].Position = EvParty.Settings.EndOfMenePlayerPosition1.Position;
                m_party.Teams[0].Players[1].RotationY = EvParty.Settings.EndOfMenePlayerPosition1.RotationY;
            }
            if (m_party.Teams[0].Players.GetLength(0) > 2)
            {
                m_party.Teams[0].Players[2].Position = EvParty.Settings.EndOfMenePlayerPosition2.Position;
                m_party.Teams[0].Players[2].RotationY = EvParty.Settings.EndOfMenePlayerPosition2.RotationY;
            }

            m_party.Teams[1].Players[0].Position = EvParty.Settings.EndOfMenePlayerPosition3.Position;
            m_party.Teams[1].Players[0].RotationY = EvParty.Settings.EndOfMenePlayerPosition3.RotationY;
            if (m_party.Teams[1].Players.GetLength(0) > 1)
            {
                m_party.Teams[1].Players[1].Position = EvParty.Settings.EndOfMenePlayerPosition4.Position;
                m_party.Teams[1].Players[1].RotationY = EvParty.Settings.EndOfMenePlayerPosition4.RotationY;
            }
            if (m_party.Teams[1].Players.GetLength(0) > 2)
            {
                m_party.Teams[1].Players[2].Position = EvParty.Settings.EndOfMenePlayerPosition5.Position;
                m_party.Teams[1].Players[2].RotationY = EvParty.Settings.EndOfMenePlayerPosition5.RotationY;

            }

            m_party.SetEndMenePlayersState();

            m_party.ResetEmitters();

            // CopyTo fills this state's own array, so UpdateAnimatedScore changing it leaves the
            // array returned by GetMeneScore as it was.
            m_party.GetMeneScore(false).CopyTo(m_animated_remaing_score,0);

			m_remaining_time = SCORE_ANIMATION_PERIOD;
            m_party.StopJackArrow(false);
            m_party.StopBallPointParticles(false);

            // Reset so that the set-won step starts over at every end of mene.
            m_draw_won_set_message = false;
        }

        public override void Update() {
            int[] l_mene_score_toattribute = m_party.GetMeneScore(false);

            //decrement time elpased since last score update
            m_remaining_time -= (float)GameTimer.ElapsedGameTime.TotalSeconds;

            if ((m_animated_remaing_score[0] > 0) || (m_animated_remaing_score[1] > 0))
            {
                if (m_remaining_time <= 0)
	            {
                //set the new elapsed update
				m_remaining_time = SCORE_ANIMATION_PERIOD;
		            // set animated score.
		            m_party.UpdateAnimatedScore(ref m_animated_remaing_score);
	            }
            
            }
            else
            {
                // While the set is still running, one A press calls CalculateCurrentTeam while the
                // finished mene is still in place, then resets the mene and returns to waiting for
                // a player.
                if (!m_party.IsEndOfSet())
                {
                    if (m_party.IsAButtonPushed(true))
                    {
                        m_party.CalculateCurrentTeam();
                        m_party.ResetMene();
                        m_state_manager.SetWaitForPlayerState();
                    }
                    
                }
                else
                {
                    m_party.DrawEndOfSetHUD();
                    // A one-set party goes straight to the end-of-game state on A, without calling
                    // UpdateSetScore.
                    if (m_party.IsAOneSetParty())
                    {
                        if (m_party.IsAButtonPushed(true))
                        {                        
                            m_state_manager.SetEndOfGameState();
                        }
                    }
                    else		//not an one set party : add the cursor to the score
                    {
                        // Two presses are needed here: the first adds the mene score to the set
                        // score and raises the won-set message, and the second starts a new set or
                        // ends the game.
                        if (!m_draw_won_set_message)
                        {
                            if (m_party.IsAButtonPushed(true))
                            {
                                m_party.UpdateSetScore(l_mene_score_toattribute);
                                m_draw_won_set_message = true;
                            }
                        }
                        else
                        {
                            m_party.DrawWonSetHUD(); //hud won set
                            if (!m_party.IsEndOfGame())
                            {
                                if (m_party.IsAButtonPushed(true))
                                {
                                    m_party.CalculateCurrentTeam();
                                    m_party.ResetMene();
                                    // Unlike a new mene, a new set also calls ResetScore after
                                    // ResetMene.
                                    m_party.ResetScore();
                                    m_state_manager.SetWaitForPlayerState();
                                }
                            }
                            else
                            {	//message end of game
                                if (m_party.IsAButtonPushed(true))
                                {
                                    m_state_manager.SetEndOfGameState();
                                }
                            }
                        }
                    }
                }
            }

            // Drawn after the branches on every frame, using the full mene score rather than the
            // animated countdown.
            m_party.DrawEndOfMeneHUD(l_mene_score_toattribute, true);  
            UpdateBase();
        }

        public override void Render() {
            m_party.RenderJack();
            m_party.RenderTeams();
            base.Render();
        }
    }

}
