/*
 * Leaf AI node: Update always returns SHOOT_MEGA_BIG, ending the walk.
 */
namespace Evolution.EvAI
{
    class EvShootMegaBigNode : EvAINode
    {
        public override EvNodeResult Update()
        {
            return EvNodeResult.SHOOT_MEGA_BIG;
        }
    }
}
