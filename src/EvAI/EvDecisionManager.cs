/*
 * Builds binary decision trees that pick the AI's next action from the state of a shared EvParty.
 * Inner nodes each wrap a parameterless yes/no test on that party, and leaves are action nodes
 * such as EvPointeNode, EvTirNode, EvThrowOutNode or the special-ball nodes. EvDecisionManager
 * wires a base tree in its constructor. EvDecisionTreeMagic runs that constructor first, then puts
 * a tree of special-ball checks in front of it and routes its unresolved branches back to the base
 * root. GetDecision starts from whichever root the constructors installed last, and every test
 * reads CurrentTeam at evaluation time to decide which side is which.
 */
using Microsoft.Xna.Framework;

using Evolution.EvGame.EvParty;

namespace Evolution.EvAI
{
    /// <summary>
    /// Cette classe permet de gérer les prises de décision d'une IA donnée
    /// </summary>
    class EvDecisionManager
    {
        #region Membres

        /// <summary>
        /// De quoi représenter l'arbre.
        /// Le premier noeud que l'on test est le noeud ROOT, il permet, d'apres le verdure OU faux de prendre une decision
        /// </summary>
        private EvDecisionNode m_root_node ;
        /// <summary>
        /// Shared by every test here and in the derived tree, which is why it is protected; tests
        /// read it when evaluated, not when the tree is built, so answers follow the party's state
        /// at decision time.
        /// </summary>
        protected EvParty m_party ;

        #endregion

        #region Constructeurs et Desctructeurs

        /// <summary>
        /// Le constructeur, initialisation de l'arbre avec la liste des noeuds
        /// </summary>
        public EvDecisionManager(EvParty a_party)
        {
            m_party = a_party ;
            #region Creation de la liste

            // Each action leaf is created once and hung under several branches, so different paths
            // can end at the same leaf object.
            EvPointeNode pointe_node = new EvPointeNode() ;
            EvTirNode tir_node = new EvTirNode() ;
            EvThrowOutNode throw_out_node = new EvThrowOutNode() ;

            // Each inner node wraps one test as a DecisionDelegate bound to this instance; its
            // YesBox and NoBox, set below, name what follows a true or false answer.
            EvDecisionNode is_there_ball_on_field = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereBallOnField)) ;
            EvDecisionNode is_there_cur_team_on_field = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereCurrentTeamBallOnField)) ;
            EvDecisionNode is_there_opposit_team_on_field = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereOpposingTeamBallOnField)) ;
            EvDecisionNode has_current_team_got_the_point = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(HasCurrentTeamGotThePoint)) ;
            EvDecisionNode is_there_a_2_points_shoot = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereA2PointShoot)) ;
            EvDecisionNode is_there_end_of_set = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsCurrentTeamEndOfSet)) ;
            // Two nodes share this test because each node carries its own YesBox/NoBox pair:
            // easy_shot_1 falls back to the opponent's remaining balls, easy_shot_2 to the
            // throw-out leaf.
            EvDecisionNode easy_shot_1 = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsItAnEasyShot)) ;
            EvDecisionNode easy_shot_2 = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsItAnEasyShot)) ;
            // Three room-to-point nodes exist for the same reason, each giving pointe_node on true
            // but a different follow-up on false.
            EvDecisionNode is_there_room_to_point = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereRoomToPoint)) ;
            EvDecisionNode is_there_room_to_point2 = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereRoomToPoint)) ;
            EvDecisionNode is_there_room_to_point3 = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereRoomToPoint)) ;
            EvDecisionNode is_there_more_then_one_ball_remaining = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereIsMoreThan1BallRemaining)) ;
            EvDecisionNode does_opposite_have_ball_remaining = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(HasOppositeTeamBallsRemaining)) ;
            EvDecisionNode is_end_of_set = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsEndOfSet)) ;
            EvDecisionNode is_there_safe_ball_if_shoot = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereSafeBallIfShoot)) ;

            #endregion

            #region Mise en Place de l'Arbre

            // Evaluation starts here; if there is no valid ball on the field, or none for the
            // current team or for the opposing team, the tree ends at pointe_node at once.
            m_root_node = is_there_ball_on_field ;

            is_there_ball_on_field.YesBox = is_there_cur_team_on_field ;
            is_there_ball_on_field.NoBox = pointe_node ;

            is_there_cur_team_on_field.YesBox = is_there_opposit_team_on_field ;
            is_there_cur_team_on_field.NoBox = pointe_node ;

            is_there_opposit_team_on_field.YesBox = has_current_team_got_the_point ;
            is_there_opposit_team_on_field.NoBox = pointe_node ;

            // Holding the point leads to the current team's end-of-set, two-point and easy-shot
            // checks; not holding it leads to the room, ball-count and safety checks.
            has_current_team_got_the_point.YesBox = is_there_end_of_set ;
            has_current_team_got_the_point.NoBox = is_there_room_to_point ;

            // Example: the current team holds the point and its projected total reaches
            // EndOfMeneScore, so the result is throw_out_node.
            is_there_end_of_set.YesBox = throw_out_node ;
            is_there_end_of_set.NoBox = is_there_a_2_points_shoot ;

            is_there_a_2_points_shoot.YesBox = easy_shot_1 ;
            is_there_a_2_points_shoot.NoBox = is_there_room_to_point3 ;

            easy_shot_1.YesBox = tir_node ;
            easy_shot_1.NoBox = does_opposite_have_ball_remaining ;

            // After a two-point shoot that is not easy, shoot when the opponent has no balls left;
            // otherwise point if there is room, else shoot.
            does_opposite_have_ball_remaining.YesBox = is_there_room_to_point2 ;
            does_opposite_have_ball_remaining.NoBox = tir_node ;

            is_there_room_to_point2.YesBox = pointe_node ;
            is_there_room_to_point2.NoBox = tir_node ;

            // Example: first opposing ball at distance 50, one ball left, no safe shot and the
            // opponent not at end of set gives pointe_node; any one of those checks passing gives
            // tir_node instead, and room to point gives pointe_node.
            is_there_room_to_point.YesBox = pointe_node ;
            is_there_room_to_point.NoBox = is_there_more_then_one_ball_remaining ;

            is_there_more_then_one_ball_remaining.YesBox = tir_node ;
            is_there_more_then_one_ball_remaining.NoBox = is_there_safe_ball_if_shoot ;

            is_there_safe_ball_if_shoot.YesBox = tir_node ;
            is_there_safe_ball_if_shoot.NoBox = is_end_of_set ;

            is_end_of_set.YesBox = tir_node ;
            is_end_of_set.NoBox = pointe_node ;

            // With no two-point shoot, point if there is room, else shoot if easy, else throw out.
            is_there_room_to_point3.YesBox = pointe_node ;
            is_there_room_to_point3.NoBox = easy_shot_2 ;

            easy_shot_2.YesBox = tir_node ;
            easy_shot_2.NoBox = throw_out_node ;
            #endregion
        }
        #endregion

        #region Accesseurs

        /// <summary>
        /// The derived tree reads the base root through this property before replacing it; the
        /// setter changes where GetDecision starts.
        /// </summary>
        protected EvDecisionNode RootNode
        {
            get
            {
                return m_root_node ;
            }
            set
            {
                m_root_node = value ;
            }
        }
        #endregion

        #region Tests
        /// <summary>
        /// Premier Noeud, y a t'il une boule sur le terrain
        /// </summary>
        /// <returns></returns>
        private bool IsThereBallOnField()
        {
            return m_party.IsThereAValidBallOnField() ;
        }

        /// <summary>
        /// y a t il une boule de l'equipe courante sur le terrain
        /// </summary>
        /// <returns></returns>
        protected bool IsThereCurrentTeamBallOnField()
        {
            return m_party.IsThereAValidBallOnField(m_party.CurrentTeam) ;
        }

        /// <summary>
        /// Y a t il une boule de l'equipe oppose sur le terrain
        /// </summary>
        /// <returns></returns>
        protected bool IsThereOpposingTeamBallOnField()
        {
            // Opposing team index: 0 becomes 1 and any other value becomes 0.
            if(m_party.IsThereAValidBallOnField(m_party.CurrentTeam == 0 ? 1 : 0))
            return true ;
            return false ;
        }

        /// <summary>
        /// Est ce que l'equipe courante a gagné le point
        /// </summary>
        /// <returns></returns>
        protected bool HasCurrentTeamGotThePoint()
        {
            int[] meneScore = m_party.GetMeneScore(false) ;
            // Ties go to team 1: with a mene score of {1,1} this is true only when CurrentTeam is
            // 1, while {2,1} is true only for team 0.
            if(meneScore[0] > meneScore[1])
            return m_party.CurrentTeam == 0 ;

            return m_party.CurrentTeam == 1 ;
        }

        /// <summary>
        /// Est ce que la boule de l'autre team peux être un shoot
        /// </summary>
        /// <returns></returns>
        protected bool IsThereA2PointShoot()
        {
            return m_party.IsThereA2PointShoot(m_party.CurrentTeam) ;
        }

        /// <summary>
        /// Est ce qu'il y a assez de place pour pointer
        /// </summary>
        /// <returns></returns>
        protected bool IsThereRoomToPoint()
        {
            // Passes the opposing team's index; the comparison is strict, so a distance of exactly
            // 64 gives false and 64.5 gives true.
            if(m_party.GetFirstOppositeTeamBallDistanceToJack(m_party.CurrentTeam == 0 ? 1 : 0) > 64f)
            return true ;

            return false ;
        }

        /// <summary>
        /// Est ce qu'il reste plus d'une boule à l'équipe courante
        /// </summary>
        /// <returns></returns>
        protected bool IsThereIsMoreThan1BallRemaining()
        {
            // Strictly more than one: with exactly one ball left the result is false.
            if(m_party.Teams[m_party.CurrentTeam].GetRemainingBallsCount() > 1)
            return true ;
            return false ;
        }

        #region Easy Shots
        /// <summary>
        /// Test si c'est un coup facile
        /// </summary>
        /// <returns></returns>
        protected bool IsItAnEasyShot()
        {
            return m_party.IsThereAnEasyShot(m_party.CurrentTeam) ;
        }
        #endregion

        /// <summary>
        /// Est ce qu'il reste des boules à l'adversaire ? 
        /// </summary>
        /// <returns></returns>
        protected bool HasOppositeTeamBallsRemaining()
        {
            // Uses OppositeTeam rather than the ternary; true as soon as at least one opposing
            // ball is left.
            return m_party.Teams[m_party.OppositeTeam].GetRemainingBallsCount() > 0 ;
        }
        /// <summary>
        /// True when the opposing team's projected total, its mene score plus its team score,
        /// reaches EndOfMeneScore, with equality counting. Example: CurrentTeam 0, Teams[1].Score
        /// 11, mene score 2 for team 1, EndOfMeneScore 13 gives 13 &gt;= 13, so true.
        /// </summary>
        protected bool IsEndOfSet()
        {
            // The party's own mene score array is returned, so it is copied before the team totals
            // turn mene points into projected totals, e.g. mene 2 plus total 11 gives 13.
            int[] team_score = (int[])m_party.GetMeneScore(false).Clone() ;
            team_score[0] += m_party.Teams[0].Score ;
            team_score[1] += m_party.Teams[1].Score ;
            //Si l'equipe adverse atteint le score de fin de mene
            if(m_party.CurrentTeam == 0)
            {
                if(team_score[1] >= m_party.EndOfMeneScore)
                {
                    return true ;
                }
            }
            else
            {
                // Any CurrentTeam other than 0 checks team 0's total.
                if(team_score[0] >= m_party.EndOfMeneScore)
                {
                    return true ;
                }
            }

            return false ;
        }

        /// <summary>
        /// L'équipe courante est elle à même de gagner
        /// </summary>
        /// <returns></returns>
        protected bool IsCurrentTeamEndOfSet()
        {
            // Same projection as IsEndOfSet but for the current team; Clone keeps the added totals
            // off the array GetMeneScore returned.
            int[] team_score = (int[])m_party.GetMeneScore(false).Clone() ;
            team_score[0] += m_party.Teams[0].Score ;
            team_score[1] += m_party.Teams[1].Score ;

            // CurrentTeam is used directly as the index, and only entries 0 and 1 received team
            // totals above.
            if(team_score[m_party.CurrentTeam] >= m_party.EndOfMeneScore)
            {
                return true ;
            }

            return false ;
        }

        /// <summary>
        /// Est ce qu'il y a un coup safe à jouer
        /// </summary>
        /// <returns></returns>
        protected bool IsThereSafeBallIfShoot()
        {
            return m_party.IsThereSafeBallIfShoot(m_party.CurrentTeam) ;
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Fonction renvoyant la decision que l'IA doit prendre
        /// </summary>
        /// <returns></returns>
        public EvAINode.EvNodeResult GetDecision()
        {
            // Returns what the root node's Update yields; in an EvDecisionTreeMagic this is the
            // special-ball root, since both classes share m_root_node through RootNode.
            return m_root_node.Update() ;
        }

        #endregion
    }

    /// <summary>
    /// Arbre de decision
    /// </summary>
    class EvDecisionTreeMagic : EvDecisionManager
    {
        #region Constructeurs et Desctructeurs

        /// <summary>
        /// Le constructeur, initialisation de l'arbre avec la liste des noeuds
        /// </summary>
        public EvDecisionTreeMagic(EvParty a_party) : base(a_party)
        {
            #region Creation de la liste
            // Must be read before RootNode is reassigned below: it holds the base tree built by
            // the base constructor and is the fallback for branches that end without a
            // special-ball action.
            EvDecisionNode decision = RootNode ;

            EvDecisionNode is_there_heavy_on_field = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(HasCurrentTeamHasGotHeavyBall)) ;
            EvDecisionNode is_oppo_heavy_on_field_and_leading = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereOppositeHeavyBallOnFieldLeading));
            EvShootHeavyNode shootHeavy = new EvShootHeavyNode() ;
            EvPointeHeavyNode pointeNode = new EvPointeHeavyNode() ;
            EvPointeRepulsiveNode pointeRepulsiveNode = new EvPointeRepulsiveNode() ;
            EvDecisionNode is_there_repulsive_on_field = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(HasCurrentTeamHasGotRepulsiveBall)) ;
            // Tests whether the opposing team has any ball left (count above zero), not the
            // current team's count.
            EvDecisionNode more_than_1 = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(HasOppositeTeamBallsRemaining));
            EvDecisionNode more_than_1_2 = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereIsMoreThan1BallRemaining)) ;
            EvPointeMagnetNode pointe_magnet = new EvPointeMagnetNode();
            EvDecisionNode is_there_magnet_on_field = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(HasCurrentTeamHasGotMagnetBall)) ;
            EvDecisionNode is_there_more_than_2 = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereIsMoreThan2BallRemaining)) ;
            EvDecisionNode is_there_room_to_point = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereRoomToPoint)) ;
            EvPointeAttractPigNode pointe_attract_pig = new EvPointeAttractPigNode() ;
            EvDecisionNode is_there_attract_pig_on_field = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(HasCurrentTeamHasGotAttractPigBall)) ;
            EvDecisionNode is_there_more_than_3 = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereIsMoreThan3BallRemaining)) ;
            // Tests the current team's ball on the field through IsThereCurrentTeamBallOnField, as
            // does is_opponent_ball_close below.
            EvDecisionNode is_opponent_ball_on_field = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereCurrentTeamBallOnField)) ;
            EvDecisionNode is_current_team_has_the_point = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(HasCurrentTeamGotThePoint)) ;
            EvShootHeavyWithExplosiveNode shootExplosiveWithHeavyNode = new EvShootHeavyWithExplosiveNode() ;
            // Holds an EvShootExplosiveNode; both leading-score checks reach this leaf.
            EvShootExplosiveNode shootHeavyNode = new EvShootExplosiveNode() ;
            EvDecisionNode explosive = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(HasCurrentTeamHasGotExplosiveBall));
            EvDecisionNode is_opponent_heavy_on_field = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereOppositeHeavyBallOnFieldLeading));
            EvDecisionNode is_opponent_ball_close = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereCurrentTeamBallOnField)) ;
            EvDecisionNode is_opponent_leading_by_2 = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsOppositeTeamLeadingByTwoPointOrMore)) ;
            EvDecisionNode is_opponent_leading_by_3 = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsOppositeTeamLeadingByThreePointOrMore)) ;
            EvShootMegaBigNode megaShootNode = new EvShootMegaBigNode() ;
            EvDecisionNode is_there_megaBig_on_field = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(HasCurrentTeamHasGotMegaBigBall)) ;
            EvDecisionNode is_there_more_than_1_2= new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereIsMoreThan1BallRemaining));
            EvDecisionNode is_there_2_close = new EvDecisionNode(new EvDecisionNode.DecisionDelegate(IsThereTwoOppositeTeamCloseLeadingBalls)) ;
            #endregion

            #region Mise en Place de l'Arbre
            // From here on, GetDecision starts at the heavy-ball check, and the base tree is
            // reached only through decision.
            RootNode = is_there_heavy_on_field ;

            // Heavy ball: shoot with it when an opposing heavy ball leads, else point with it;
            // this branch never reaches the fallback.
            is_there_heavy_on_field.YesBox = is_oppo_heavy_on_field_and_leading ;
            is_there_heavy_on_field.NoBox = is_there_repulsive_on_field ;

            is_oppo_heavy_on_field_and_leading.YesBox = shootHeavy ;
            is_oppo_heavy_on_field_and_leading.NoBox = pointeNode ;

            // The repulsive point is played when the opponent has no balls left or the current
            // team has at most one; otherwise the magnet check follows.
            is_there_repulsive_on_field.YesBox = more_than_1 ;
            is_there_repulsive_on_field.NoBox = is_there_magnet_on_field ;

            more_than_1.YesBox = more_than_1_2 ;
            more_than_1.NoBox = pointeRepulsiveNode ;

            more_than_1_2.YesBox = is_there_magnet_on_field ;
            more_than_1_2.NoBox = pointeRepulsiveNode ;

            // Magnet: with more than two balls left, skip to the attract-pig check; with at most
            // two, point with the magnet only if the first opposing ball is farther than 64.
            is_there_magnet_on_field.YesBox = is_there_more_than_2 ;
            is_there_magnet_on_field.NoBox = is_there_attract_pig_on_field ;

            is_there_more_than_2.YesBox = is_there_attract_pig_on_field ;
            is_there_more_than_2.NoBox = is_there_room_to_point ;

            is_there_room_to_point.YesBox = pointe_magnet ;
            is_there_room_to_point.NoBox = is_there_attract_pig_on_field ;

            // With at most three balls left and a current-team ball on the field that does not
            // hold the point, point with attract-pig; every other case moves on to explosive.
            is_there_attract_pig_on_field.YesBox = is_there_more_than_3 ;
            is_there_attract_pig_on_field.NoBox = explosive ;

            is_there_more_than_3.YesBox = explosive ;
            is_there_more_than_3.NoBox = is_opponent_ball_on_field ;

            is_opponent_ball_on_field.YesBox = is_current_team_has_the_point ;
            is_opponent_ball_on_field.NoBox = explosive ;

            is_current_team_has_the_point.YesBox = explosive ;
            is_current_team_has_the_point.NoBox = pointe_attract_pig ;

            // Explosive: shoot heavy-with-explosive when an opposing heavy ball leads; else shoot
            // explosive when the opposing mene score is at least 3 (current-team ball on field) or
            // at least 2 (none); otherwise go to the mega-big check.
            explosive.YesBox = is_opponent_heavy_on_field ;
            explosive.NoBox = is_there_megaBig_on_field ;

            is_opponent_heavy_on_field.YesBox = shootExplosiveWithHeavyNode ;
            is_opponent_heavy_on_field.NoBox = is_opponent_ball_close ;

            is_opponent_ball_close.YesBox = is_opponent_leading_by_3 ;
            is_opponent_ball_close.NoBox = is_opponent_leading_by_2 ;

            is_opponent_leading_by_3.YesBox = shootHeavyNode ;
            is_opponent_leading_by_3.NoBox = is_there_megaBig_on_field ;

            is_opponent_leading_by_2.YesBox = shootHeavyNode ;
            is_opponent_leading_by_2.NoBox = is_there_megaBig_on_field ;

            // The mega-big shot needs the ball, more than one ball left and two close leading
            // opposing balls; each failed check returns to the base tree's root.
            is_there_megaBig_on_field.YesBox = is_there_more_than_1_2 ;
            is_there_megaBig_on_field.NoBox = decision ;

            is_there_more_than_1_2.YesBox = is_there_2_close ;
            is_there_more_than_1_2.NoBox = decision ;

            is_there_2_close.YesBox = megaShootNode ;
            is_there_2_close.NoBox = decision ;
            #endregion
        }
        #endregion

        #region Methodes

        #region Heavy
        /// <summary>
        /// These wrappers forward to party queries of the same name so that each can be bound as a
        /// parameterless DecisionDelegate on this instance.
        /// </summary>
        private bool IsThereOppositeHeavyBallOnFieldLeading()
        {
            return m_party.IsThereOppositeHeavyBallOnFieldLeading() ;
        }

        private bool HasCurrentTeamHasGotHeavyBall()
        {
            return m_party.HasCurrentTeamHasGotHeavyBall();
        }
        #endregion

        #region Repulsive
        private bool HasCurrentTeamHasGotRepulsiveBall()
        {
            return m_party.HasCurrentTeamHasGotRepulsiveBall() ;
        }
        #endregion

        #region Magnet
        private bool HasCurrentTeamHasGotMagnetBall()
        {
            return m_party.HasCurrentTeamHasGotMagnetBall() ;
        }
        #endregion

        #region AttractPig
        private bool HasCurrentTeamHasGotAttractPigBall()
        {
            return m_party.HasCurrentTeamHasGotAttractPigBall() ;
        }
        #endregion

        #region Explosive
        private bool HasCurrentTeamHasGotExplosiveBall()
        {
            return m_party.HasCurrentTeamHasGotExplosiveBall() ;
        }
        #endregion

        #region MegaBig
        private bool HasCurrentTeamHasGotMegaBigBall()
        {
            return m_party.HasCurrentTeamHasGotMegaBigBall();
        }
        #endregion

        #region Remaining
        /// <summary>
        /// Strictly greater: exactly two balls left gives false, which sends the magnet branch to
        /// its room check.
        /// </summary>
        private bool IsThereIsMoreThan2BallRemaining()
        {
            if(m_party.Teams[m_party.CurrentTeam].GetRemainingBallsCount() > 2)
            return true ;
            return false ;
        }
        #endregion

        /// <summary>
        /// Exactly three balls left gives false, sending the attract-pig branch on to the field and
        /// point checks.
        /// </summary>
        private bool IsThereIsMoreThan3BallRemaining()
        {
            if(m_party.Teams[m_party.CurrentTeam].GetRemainingBallsCount() > 3)
            return true ;
            return false ;
        }

        #region Score
        private bool IsOppositeTeamLeadingByTwoPointOrMore()
        {
            int[] team_score = m_party.GetMeneScore(false) ;
            // Reads only the opposing team's entry of the mene score, e.g. {0,2} with OppositeTeam
            // 1 gives true whatever the current team's entry; no Clone is needed since nothing is
            // written.
            return team_score[m_party.OppositeTeam] >= 2 ;
        }
        #endregion

        #region OppositeTeam

        #region OppositeTeamLeading
        private bool IsOppositeTeamLeadingByThreePointOrMore()
        {
            int[] team_score = m_party.GetMeneScore(false) ;
            // Same reading with a threshold of 3: an opposing mene score of 2 gives false here but
            // true in the two-point test.
            return team_score[m_party.OppositeTeam] >= 3 ;
        }
        private bool IsThereTwoOppositeTeamCloseLeadingBalls()
        {
            return m_party.IsThereTwoOppositeTeamCloseLeadingBalls() ;
        }
        #endregion
        #endregion
        #endregion
    }
}
