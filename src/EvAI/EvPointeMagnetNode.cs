/*
 * Leaf AI node: Update always returns POINTE_MAGNET_BALL, ending the walk.
 */
namespace Evolution.EvAI
{
    class EvPointeMagnetNode : EvAINode
    {
        #region Methodes

        public override EvNodeResult Update()
        {
            return EvNodeResult.POINTE_MAGNET_BALL;
        }
        #endregion
    }
}
