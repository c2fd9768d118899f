/*
 * Leaf AI node: Update always returns SHOOT_EXPLOSIVE_IN_HOLE, ending the walk.
 */
namespace Evolution.EvAI
{
    class EvShootExplosiveNode : EvAINode
    {
        public override EvNodeResult Update()
        {
            return EvNodeResult.SHOOT_EXPLOSIVE_IN_HOLE;
        }
    }
}
