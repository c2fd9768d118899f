/*
 * Leaf AI node whose Update always returns POINTE, ending the decision walk.
 */
using Microsoft.Xna.Framework;

namespace Evolution.EvAI
{
    class EvPointeNode : EvAINode
    {
        #region Methodes
        public override EvAINode.EvNodeResult Update()
        {
            return EvAINode.EvNodeResult.POINTE;
        }
        #endregion
    }
}
