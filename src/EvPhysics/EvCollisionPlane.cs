/*
 * A half-space: points whose dot product with m_normal is at most m_offset lie inside it.
 */
namespace Evolution.EvPhysics
{
    
    internal class EvCollisionPlane
    {
        public EvPhysicVector3 m_normal;
        public double m_offset;
    }
}
