/*
 * Leaf AI node whose Update always returns POINTE_HEAVY_BALL, ending the decision walk.
 */
using Microsoft.Xna.Framework;

namespace Evolution.EvAI
{
    class EvPointeHeavyNode : EvAINode
    {
        #region Methodes

        public override EvAINode.EvNodeResult Update()
        {
            return EvAINode.EvNodeResult.POINTE_HEAVY_BALL;
        }
        #endregion
    }
}
