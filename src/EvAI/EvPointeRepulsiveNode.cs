/*
 * Leaf AI node: Update always returns POINTE_REPULSIVE_BALL, ending the walk.
 */
namespace Evolution.EvAI
{
    class EvPointeRepulsiveNode : EvAINode
    {
        #region Methodes

        public override EvNodeResult Update()
        {
            return EvNodeResult.POINTE_REPULSIVE_BALL;
        }
        #endregion
    }
}
