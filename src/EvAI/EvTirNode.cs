/*
 * Leaf AI node whose Update always returns TIR, ending the decision walk.
 */
using Microsoft.Xna.Framework;

namespace Evolution.EvAI
{
    class EvTirNode : EvAINode
    {
        #region Methodes
        public override EvAINode.EvNodeResult Update()
        {
            return EvAINode.EvNodeResult.TIR;
        }
        #endregion

    }
}
