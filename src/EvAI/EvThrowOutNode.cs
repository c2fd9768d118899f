/*
 * Leaf AI node whose Update always returns THROW_OUT, ending the decision walk.
 */
using Microsoft.Xna.Framework;

namespace Evolution.EvAI
{
    class EvThrowOutNode : EvAINode
    {
        #region Methodes
        public override EvNodeResult Update()
        {
            return EvNodeResult.THROW_OUT;
        }
        #endregion
    }
}
