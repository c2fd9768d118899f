/*
 * Leaf AI node whose Update always returns TIR_HEAVY_BALL, ending the decision walk.
 */
using Microsoft.Xna.Framework;

namespace Evolution.EvAI
{
    class EvShootHeavyNode : EvAINode
    {
        #region Methodes

        public override EvAINode.EvNodeResult Update()
        {
            return EvAINode.EvNodeResult.TIR_HEAVY_BALL;
        }
        #endregion
    }
}
