/*
 * Leaf AI node: Update always returns POINTE_ATTRACT_PIG, ending the walk.
 */
namespace Evolution.EvAI
{
    class EvPointeAttractPigNode : EvAINode
    {
        #region Methodes

        public override EvNodeResult Update()
        {
            return EvNodeResult.POINTE_ATTRACT_PIG;
        }

        #endregion
    }
}
