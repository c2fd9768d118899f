/*
 * Declares the abstract AI tree node and the result values nodes return. Leaf subclasses return
 * one fixed value from Update, and EvDecisionNode forwards Update to a child.
 */
using Microsoft.Xna.Framework.Content;

namespace Evolution.EvAI
{
    internal abstract class EvAINode
    {
       #region Enums

        public enum EvNodeResult
        {
            YES = 0,
            NO,
            THROW_OUT,
            TIR,
            POINTE,
            TIR_HEAVY_BALL,
            POINTE_HEAVY_BALL,
            POINTE_REPULSIVE_BALL,
            POINTE_MAGNET_BALL,
            POINTE_ATTRACT_PIG,
            SHOOT_HEAVY_WITH_EXPLOSIVE,
            SHOOT_EXPLOSIVE_IN_HOLE,
            SHOOT_MEGA_BIG
        }

        #endregion

        #region Methodes

        public abstract EvNodeResult Update();

        #endregion
    }
}
