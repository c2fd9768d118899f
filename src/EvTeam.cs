/*
 * Holds one team's players and score, tracks which player is current, and manages the team's two
 * magic ball slots and which of them is selected. Most members loop over the player array and
 * forward to each EvPlayer. The rest decide who plays next, skipping players without balls or
 * without a human. Player i of a team is read from the shared settings arrays at team_number times
 * the team size plus i, both in the constructor and in SetPlayersClothes. In both
 * SetPlayersPosition and Update, the current player takes the first position, teammates follow,
 * and the other team uses positions 3 onward.
 */
using Evolution.EvGraphics.EvParticles;
using Evolution.EvGame.EvParty;
using Evolution.EvSettings;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Evolution
{
    namespace EvGame
    {
        class EvTeam
        {
            #region member
            /// <summary>
            /// One entry per player, fixed at construction. m_current_player indexes this array,
            /// and the accessors that read it do not range-check the index.
            /// </summary>
            EvPlayer [] m_players_array;
            int m_current_player;
            /// <summary>
            /// Index of the selected magic ball slot. MAGIC_BALL_NB_ELT means nothing is selected,
            /// while FIRST_MAGIC_BALL and SECOND_MAGIC_BALL index m_magic_ball.
            /// </summary>
            int m_selected_magic_ball = EvParty.EvMagicBallLotery.MAGIC_BALL_NB_ELT;
            /// <summary>
            /// Two slots that both start empty; MAGIC_BALL_LAST_ELT is the empty marker.
            /// </summary>
            EvParty.EvMagicBallLotery.EvMagicBallType[] m_magic_ball = { EvParty.EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT,
                                                                          EvParty.EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT};
            /// <summary>
            /// Read and written only through MagicBallLotteryDrawn; no method in this class changes
            /// it.
            /// </summary>
            bool m_magic_ball_lotery_has_been_drawn;
            int m_score;
            #endregion

            #region accessors

            public int CurrentPlayerIndex
            {
                get { return m_current_player; }
                set { m_current_player = value; }
            }

            internal EvBall CurrentBall
            {
                get
                {
                    return m_players_array[m_current_player].CurrentBall;
                }
            }

            /// <summary>
            /// Reads the empty marker MAGIC_BALL_LAST_ELT when no slot is selected, so callers get
            /// "no ball" instead of indexing the array with the sentinel.
            /// </summary>
            public EvParty.EvMagicBallLotery.EvMagicBallType CurrentMagicBall
            {
                get
                {
                    if (m_selected_magic_ball == EvMagicBallLotery.MAGIC_BALL_NB_ELT)
                        return EvParty.EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
                    return m_magic_ball[m_selected_magic_ball];
                }
                
            }

            /// <summary>
            /// Raw selection index, including the MAGIC_BALL_NB_ELT no-selection value. The setter
            /// stores the value as given.
            /// </summary>
            public int CurrentMagicBallIndex
            {
                get { return m_selected_magic_ball; }
                set { m_selected_magic_ball = value; }
            }

            internal EvBall LastPlayedBall
            {
                get { return m_players_array[m_current_player].LastPlayedBall; }
            }

            /// <summary>
            /// Gives direct access to the first slot, whatever the current selection is.
            /// </summary>
            public EvParty.EvMagicBallLotery.EvMagicBallType MagicBall
            {
                get { return m_magic_ball[EvMagicBallLotery.FIRST_MAGIC_BALL]; }
                set { m_magic_ball[EvMagicBallLotery.FIRST_MAGIC_BALL] = value; }
            }

            public EvParty.EvMagicBallLotery.EvMagicBallType SecondMagicBall
            {
                get { return m_magic_ball[EvMagicBallLotery.SECOND_MAGIC_BALL]; }
                set { m_magic_ball[EvMagicBallLotery.SECOND_MAGIC_BALL] = value; }
            }

            public bool MagicBallLotteryDrawn
            {
                get { return m_magic_ball_lotery_has_been_drawn; }
                set { m_magic_ball_lotery_has_been_drawn = value; }
            }

            /// <summary>
            /// Returns what the next selection step would reach by slot order alone, without
            /// checking whether slots are filled. With no selection it returns the first slot even
            /// when that slot is empty. With the second slot selected it returns the empty marker.
            /// </summary>
            public EvParty.EvMagicBallLotery.EvMagicBallType NextMagicBall
            {
                get
                {
                    switch (m_selected_magic_ball)
                    {
                        case EvMagicBallLotery.MAGIC_BALL_NB_ELT :
                            return m_magic_ball[EvMagicBallLotery.FIRST_MAGIC_BALL];
                        case EvMagicBallLotery.FIRST_MAGIC_BALL:
                            return m_magic_ball[EvMagicBallLotery.SECOND_MAGIC_BALL];
                        case EvMagicBallLotery.SECOND_MAGIC_BALL:
                            return EvParty.EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
                        default:
                            return EvParty.EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
                    }
                }
            }

            public EvPlayer[] Players
            {
                get { return m_players_array; }
            }

            public int Score
            {
                get { return m_score; }
                set { m_score = value; }
            }

            #endregion

            #region methods

            /// <summary>
            /// Player i of team t uses settings entry t times a_player_count plus i. For example,
            /// team 1 with 2 players reads entries 2 and 3. The first EvPlayer argument is 2 for a
            /// three-player team and 3 otherwise. Every player starts at a_start_position.
            /// </summary>
            public EvTeam(int a_player_count, Vector3 a_start_position, int team_number, EvGameSettings a_game_settings)
            {
                m_players_array = new EvPlayer[a_player_count];

                for (int i = 0; i < a_player_count; ++i)
                {
                    m_players_array[i] = new EvPlayer(a_player_count == 3 ? 2 : 3, a_start_position,
                        a_game_settings.PlayerSettingsArray[i + team_number * a_player_count].BallFileName,
                        a_game_settings.PlayerSettingsArray[team_number * a_player_count + i].CharacterFileName,
                        a_game_settings.PlayerSettingsArray[team_number * a_player_count + i].IsHumanPlayer,
                        a_game_settings.PlayerSettingsArray[team_number * a_player_count + i].IsNormalDifficulty);
                }
            }

            /// <summary>
            /// True only if every player reports all its balls stopped; an empty team counts as
            /// stopped.
            /// </summary>
            public bool AreAllBallsStopped()
            {
                foreach (EvPlayer player in m_players_array)
                    if (!player.AreAllBallsStopped())
                        return false;
                return true;
            }

            /// <summary>
            /// Returns the current player without a bounds check on m_current_player.
            /// </summary>
            internal EvPlayer GetCurrentPlayer()
            {
                return m_players_array[m_current_player];
            }

            /// <summary>
            /// Steps the selection from no selection to the first slot, then the second slot, then
            /// back to none, skipping empty slots. A select or cancel cue plays when a sound
            /// manager exists. Returns true when a slot ends up selected. From no selection, with
            /// the first slot empty and the second filled, it selects the second. From the first
            /// slot with the second empty, it returns to no selection and plays the cancel cue.
            /// </summary>
            public bool SelectNextMagicBall()
            {
                if (m_selected_magic_ball == EvMagicBallLotery.MAGIC_BALL_NB_ELT)
                {
                    if (m_magic_ball[EvMagicBallLotery.FIRST_MAGIC_BALL] != EvParty.EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                    {
                        m_selected_magic_ball = EvMagicBallLotery.FIRST_MAGIC_BALL;
                        if (Evolution.SoundManager != null)
                            Evolution.SoundManager.Play2DCue("magicBallSelect");
                        return true;
                    }
                    else if (m_magic_ball[EvMagicBallLotery.SECOND_MAGIC_BALL] != EvParty.EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                    {
                        m_selected_magic_ball = EvMagicBallLotery.SECOND_MAGIC_BALL;
                        if (Evolution.SoundManager != null)
                            Evolution.SoundManager.Play2DCue("magicBallSelect");
                        return true;
                    }

                }
                else if (m_selected_magic_ball == EvMagicBallLotery.FIRST_MAGIC_BALL)
                {
                    if (m_magic_ball[EvMagicBallLotery.SECOND_MAGIC_BALL] != EvParty.EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                    {
                        m_selected_magic_ball = EvMagicBallLotery.SECOND_MAGIC_BALL;
                        if (Evolution.SoundManager != null)
                            Evolution.SoundManager.Play2DCue("magicBallSelect");
                        return true;
                    }
                    else
                    {
                        m_selected_magic_ball = EvMagicBallLotery.MAGIC_BALL_NB_ELT;
                        if (Evolution.SoundManager != null)
                            Evolution.SoundManager.Play2DCue("magicBallCancel");
                        return false;
                    }
                }
                else
                {
                    m_selected_magic_ball = EvMagicBallLotery.MAGIC_BALL_NB_ELT;
                    if (Evolution.SoundManager != null)
                        Evolution.SoundManager.Play2DCue("magicBallCancel");
                    return false;
                }
                // Reached only from no selection when both slots are empty: nothing changes and no
                // cue plays.
                return false;
            }


            /// <summary>
            /// Sum of RemainingBalls over all players; 0 for an empty team.
            /// </summary>
            public int GetRemainingBallsCount()
            {
                int count = 0;
                foreach (EvPlayer player in m_players_array)
                    count += player.RemainingBalls;
                return count;
            }

            /// <summary>
            /// Requires every player to have all its balls, whereas HasGotBall needs just one
            /// player with any ball.
            /// </summary>
            public bool HasAllBalls()
            {
                foreach (EvPlayer player in m_players_array)
                    if (!player.HaveAllBalls)
                        return false;
                return true;
            }

            public bool HasGotBall()
            {
                foreach (EvPlayer player in m_players_array)
                    if (player.HaveBalls)
                        return true;
                return false;
            }

            /// <summary>
            /// True when either slot is filled, whether or not a slot is selected.
            /// </summary>
            public bool HasGotMagicBall()
            {
                return m_magic_ball[EvMagicBallLotery.FIRST_MAGIC_BALL] != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT ||
                    m_magic_ball[EvMagicBallLotery.SECOND_MAGIC_BALL] != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            }

            internal bool HasGotHumanPlayer()
            {
                for (int i = 0; i < m_players_array.Length; ++i)
                    if (m_players_array[i].HumanPlayer) return true;
                return false;
            }

            /// <summary>
            /// Hands the same lights, particle systems, party, team number and content manager to
            /// every player in array order. Nothing is stored on the team itself.
            /// </summary>
            public void Initialize(Vector3 a_fill_light_color,
                                    Vector3 a_back_light_color,
            EvParticlesSystem a_ground_contact_system, EvParticlesSystem a_wood_contact_system, EvParticlesSystem a_trail_system, EvParticlesSystem a_jack_arrow, EvParticlesSystem a_team_ball,
                            EvParticlesSystem a_collision_ball_system, EvParticlesSystem a_ball_point_system, EvParticlesSystem an_invisible_contact_system,
                            EvParticlesSystem a_magic_attract_pig_emitter, EvParticlesSystem a_magic_magnetic_emitter, EvParticlesSystem a_magic_explosive_emitter, EvParticlesSystem a_magic_repulsive_emitter, EvParticlesSystem a_magic_heavy_emitter,
                            EvParticlesSystem a_big_ball_point_system, EvParticlesSystem a_team_big_ball_system, EvParticlesSystem a_big_ball_hand_system,
                            EvParticlesSystem a_magic_attract_pig_hand_system, EvParticlesSystem a_magic_explosive_hand_system, EvParticlesSystem a_magic_magnetic_hand_system, EvParticlesSystem a_magic_repulsive_hand_system, EvParticlesSystem a_magic_heavy_hand_system,
                EvParty.EvParty a_party, int a_team_number, ContentManager a_content_manager)
            {
                for(int i = 0; i < m_players_array.Length; ++i)
                    m_players_array[i].Initialize(a_fill_light_color, a_back_light_color, a_ground_contact_system, a_wood_contact_system, a_trail_system, a_jack_arrow, a_team_ball,
                                                    a_collision_ball_system, a_ball_point_system, an_invisible_contact_system, a_magic_attract_pig_emitter, a_magic_magnetic_emitter, a_magic_explosive_emitter,
                                        a_magic_repulsive_emitter, a_magic_heavy_emitter,a_big_ball_point_system,
                    a_team_big_ball_system, a_big_ball_hand_system, a_magic_attract_pig_hand_system, a_magic_explosive_hand_system, a_magic_magnetic_hand_system, a_magic_repulsive_hand_system, a_magic_heavy_hand_system,
                                    a_party, a_team_number, a_content_manager);
            }

            /// <summary>
            /// Updates every player without repositioning anyone, unlike Update.
            /// </summary>
            public void NewUpdate()
            {
                foreach (EvPlayer player in m_players_array)
                    player.Update();
            }

            /// <summary>
            /// True as soon as any player reports owning the ball; false for an empty team.
            /// </summary>
            public bool OwnThisBall(EvBall a_ball)
            {
                for (int i = 0; i < m_players_array.Length; ++i)
                    if (m_players_array[i].OwnThisBall(a_ball))
                        return true;
                return false;
            }

            /// <summary>
            /// Returns null instead of popping when the current player has no balls left.
            /// </summary>
            public EvBall PopCurrentBall()
            {
                if(m_players_array[m_current_player].RemainingBalls > 0)
                    return m_players_array[m_current_player].PopCurrentBall();
                return null;
            }

            public void Render()
            {
                foreach (EvPlayer player in m_players_array)
                    player.Render();
            }

            /// <summary>
            /// The current player is drawn only through RenderBalls, while every other player is
            /// fully rendered.
            /// </summary>
            internal void RenderExceptCurrent()
            {
                for(int i = 0; i < m_players_array.Length; ++i)
                    if (i != m_current_player)
                        m_players_array[i].Render();
                    else m_players_array[i].RenderBalls();
            }

            /// <summary>
            /// Moves every player back to the same start position.
            /// </summary>
            public void Reset(Vector3 a_start_position)
            {
                foreach (EvPlayer player in m_players_array)
                    player.Reset(a_start_position);
            }

            internal void ResetEmitters()
            {
                foreach (EvPlayer player in m_players_array)
                    player.ResetEmitters();
            }

            /// <summary>
            /// For the playing team, the current player takes InGamePlayerPosition0 and teammates
            /// fill positions 1 and 2. For the other team, players 0, 1 and 2 take positions 3, 4
            /// and 5. Three-player trace: current 0 puts player 1 at 1 and player 2 at 2. Current 1
            /// puts player 0 at 1 and player 2 at 2. Current 2 puts player 0 at 1 and player 1 at
            /// 2.
            /// </summary>
            public void SetPlayersPosition(bool a_current_team)
            {
                if (a_current_team)
                {
                    m_players_array[m_current_player].Position = EvParty.EvParty.Settings.InGamePlayerPosition0.Position;
                    m_players_array[m_current_player].RotationY = EvParty.EvParty.Settings.InGamePlayerPosition0.RotationY;
                    // Position 1 goes to player 1 when player 0 is current, and to player 0
                    // otherwise. In a three-player team with player 2 current, player 0 therefore
                    // takes position 1.
                    if (m_players_array.Length > 1) 
                    {
                        if (m_current_player == 0)
                        {
                            m_players_array[1].Position = EvParty.EvParty.Settings.InGamePlayerPosition1.Position;
                            m_players_array[1].RotationY = EvParty.EvParty.Settings.InGamePlayerPosition1.RotationY;
                        }
                        else
                        {
                            m_players_array[0].Position = EvParty.EvParty.Settings.InGamePlayerPosition1.Position;
                            m_players_array[0].RotationY = EvParty.EvParty.Settings.InGamePlayerPosition1.RotationY;
                        }
                    }
                    // Position 2 goes to player 1 only when player 2 is current. Otherwise player
                    // 2 takes it, including when player 1 is current.
                    if (m_players_array.Length > 2)
                    {
                        if (m_current_player == 2)
                        {
                            m_players_array[1].Position = EvParty.EvParty.Settings.InGamePlayerPosition2.Position;
                            m_players_array[1].RotationY = EvParty.EvParty.Settings.InGamePlayerPosition2.RotationY;
                        }
                        else
                        {
                            m_players_array[2].Position = EvParty.EvParty.Settings.InGamePlayerPosition2.Position;
                            m_players_array[2].RotationY = EvParty.EvParty.Settings.InGamePlayerPosition2.RotationY;
                        }
                    }
                }
                else
                {
                    m_players_array[0].Position = EvParty.EvParty.Settings.InGamePlayerPosition3.Position;
                    m_players_array[0].RotationY = EvParty.EvParty.Settings.InGamePlayerPosition3.RotationY;
                    if (m_players_array.Length > 1)
                    { 
                        m_players_array[1].Position = EvParty.EvParty.Settings.InGamePlayerPosition4.Position;
                        m_players_array[1].RotationY = EvParty.EvParty.Settings.InGamePlayerPosition4.RotationY;
                    }
                    if (m_players_array.Length > 2)
                    {
                        m_players_array[2].Position = EvParty.EvParty.Settings.InGamePlayerPosition5.Position;
                        m_players_array[2].RotationY = EvParty.EvParty.Settings.InGamePlayerPosition5.RotationY;
                    }
                }
            }


            /// <summary>
            /// Acts only if the current player has no balls. It then searches forward from the
            /// current index and wraps from 0, stopping at the first player who has balls. If
            /// nobody has balls, the index is left unchanged.
            /// </summary>
            internal void SetAPlayerWithRemainingBalls()
            {
                if (!m_players_array[m_current_player].HaveBalls)
                {
                    for (int i = m_current_player; i < m_players_array.Length; ++i)
                        if (m_players_array[i].HaveBalls)
                        {
                            m_current_player = i;
                            return;
                        }
                    for (int i = 0; i < m_current_player; ++i)
                        if (m_players_array[i].HaveBalls)
                        {
                            m_current_player = i;
                            return;
                        }
                }
            }

            /// <summary>
            /// Same forward-then-wrap search as SetAPlayerWithRemainingBalls, but on a
            /// caller-supplied index. m_current_player is left untouched, so CanChangeCurrentPlayer
            /// can preview a change.
            /// </summary>
            internal void GetAPlayerWithRemainingBalls(ref int a_current_player)
            {
                if (!m_players_array[a_current_player].HaveBalls)
                {
                    for (int i = a_current_player; i < m_players_array.Length; ++i)
                        if (m_players_array[i].HaveBalls)
                        {
                            a_current_player = i;
                            return;
                        }
                    for (int i = 0; i < a_current_player; ++i)
                        if (m_players_array[i].HaveBalls)
                        {
                            a_current_player = i;
                            return;
                        }
                }
            }



            /// <summary>
            /// Same forward-then-wrap search, looking for a human player instead. With no human
            /// player, the current index stays.
            /// </summary>
            internal void SetHumanPlayerAsCurrent()
            {
                if (!m_players_array[m_current_player].HumanPlayer)
                {
                    for (int i = m_current_player; i < m_players_array.Length; ++i)
                        if (m_players_array[i].HumanPlayer)
                        {
                            m_current_player = i;
                            return;
                        }
                    for (int i = 0; i < m_current_player; ++i)
                        if (m_players_array[i].HumanPlayer)
                        {
                            m_current_player = i;
                            return;
                        }
                }
            }

            internal void SetPlayersStandState()
            {
                foreach (EvPlayer player in m_players_array)
                    player.SetStandState();
            }

            /// <summary>
            /// Uses the same layout as the constructor, team_number times team size plus i, so each
            /// player gets the clothes from the settings entry it was built from.
            /// </summary>
            public void SetPlayersClothes(int team_number, EvGameSettings a_game_settings, ContentManager a_content_manager)
            {
                for (int i = 0; i < m_players_array.Length; ++i)
                    m_players_array[i].SetClothesArray(a_game_settings.PlayerSettingsArray[team_number*m_players_array.Length + i].ClothesArray, a_content_manager);
            }

            internal void SetPlayersLooseState()
            {
                foreach (EvPlayer player in m_players_array)
                    player.SetLooseState();
            }

            internal void SetPlayersWinState()
            {
                foreach (EvPlayer player in m_players_array)
                    player.SetWinState();
            }

            internal void StopBallPointParticles(bool a_continue_display)
            {
                foreach (EvPlayer player in m_players_array)
                    player.StopBallPointParticles(a_continue_display);
            }

            /// <summary>
            /// Returns to the no-selection value; the slots keep their balls.
            /// </summary>
            internal void UnselectMagicBall()
            {
                m_selected_magic_ball = EvMagicBallLotery.MAGIC_BALL_NB_ELT;
            }

            /// <summary>
            /// Places players from the game settings' position entries and updates each one. On the
            /// playing team, the current player takes entry 0 and the others take 1 and 2 in array
            /// order. For three players with player 1 current, player 0 gets entry 1, player 1 gets
            /// entry 0 and player 2 gets entry 2. On the other team, player i takes entry 3 plus i.
            /// </summary>
            public void Update(bool a_current_team, EvGameSettings a_game_settings)
            {
                if (a_current_team)
                {
                    
                    // Next teammate entry. It is incremented only for non-current players, so
                    // teammates take consecutive entries from 1.
                    int index = 1; 
                    for (int i = 0; i < m_players_array.Length; ++i)
                    {
                        if (m_current_player != i)
                        {
                            m_players_array[i].Position = a_game_settings.PlayerPositionsArray[index].PlayerPos;
                            m_players_array[i].RotationY = a_game_settings.PlayerPositionsArray[index].YRotation;
                            ++index;
                        }
                        else
                        {
                            m_players_array[m_current_player].Position = a_game_settings.PlayerPositionsArray[0].PlayerPos;
                            m_players_array[m_current_player].RotationY = a_game_settings.PlayerPositionsArray[0].YRotation;
                        }
                        m_players_array[i].Update();
                    }
                }
                else 
                {
                    for (int i = 0; i < m_players_array.Length; ++i)
                    {
                        m_players_array[i].Position = a_game_settings.PlayerPositionsArray[3 + i].PlayerPos;
                        m_players_array[i].RotationY = a_game_settings.PlayerPositionsArray[3 + i].YRotation;
                        m_players_array[i].Update();

                    }
                }
            }

            /// <summary>
            /// Advances to the next index with wrap-around, then moves to a player with balls if
            /// that one has none. Returns true when the index changed, and puts the previous player
            /// in stand state. Three-player trace: with player 2 current, player 0 without balls
            /// and player 1 with balls, the index goes to 0 and then 1, so the result is true. With
            /// a single player the index stays 0 and the result is false. If no player has balls,
            /// the advanced index is kept.
            /// </summary>
            internal bool ChangeCurrentPlayer()
            {
                int previous_player = m_current_player;
                if (m_current_player < m_players_array.Length - 1)
                    ++m_current_player;
                else m_current_player = 0;
                SetAPlayerWithRemainingBalls();
                if (previous_player != m_current_player)
                {
                    if (Evolution.SoundManager != null)
                        Evolution.SoundManager.Play2DCue("changePlayer");
                    m_players_array[previous_player].SetStandState();
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Runs the same steps as ChangeCurrentPlayer on a local copy, with no sound, state
            /// change or assignment, so callers can ask before switching.
            /// </summary>
            internal bool CanChangeCurrentPlayer()
            {
                int previous_player = m_current_player;
                int current_player = m_current_player;
                if (current_player < m_players_array.Length - 1)
                    ++current_player;
                else current_player = 0;
                GetAPlayerWithRemainingBalls(ref current_player);
                if (previous_player != current_player)
                    return true;
                return false;
            }

            #endregion
        }
    }
}
