/*
 * Leaf AI node: Update always returns SHOOT_HEAVY_WITH_EXPLOSIVE, ending the walk.
 */
namespace Evolution.EvAI
{
    class EvShootHeavyWithExplosiveNode : EvAINode
    {
        public override EvNodeResult Update()
        {
            return EvNodeResult.SHOOT_HEAVY_WITH_EXPLOSIVE;
        }
    }
}
