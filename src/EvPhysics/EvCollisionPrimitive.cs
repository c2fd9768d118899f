/*
 * Ties a rigid body to a collision shape through an offset matrix: CalculateInternals multiplies
 * the body's transform by m_offset and caches the result, which Transform and GetAxisVector then
 * return. The cache goes stale whenever the body moves, so CalculateInternals must run again
 * before the shape is tested.
 */
namespace Evolution.EvPhysics
{
    using System;

    using Microsoft.Xna.Framework.Graphics;

    public class EvCollisionPrimitive : IDisposable
    {
        public EvRigidBody m_body;

        /// <summary>
        /// Identity by default, which makes the shape's transform equal to the body's.
        /// </summary>
        public EvPhysicMatrix4 m_offset = EvPhysicMatrix4.IDENTITY;
        protected EvPhysicMatrix4 m_transform;

        /// <summary>
        /// Not set in this class; the subclasses' SetState methods assign them.
        /// </summary>
        protected double m_friction;
        protected double m_restitution;

        public bool Activated
        {
            set
            {
                m_body.Activated = value;
            }
            get
            {
                return m_body.Activated;
            }
        }

        public double Friction
        {
            get
            {
                return m_friction;
            }
        }

        public double Restitution
        {
            get
            {
                return m_restitution;
            }
        }

        public void CalculateInternals()
        {
            m_transform = m_body.Transform * m_offset;
        }

        public void Dispose()
        {
        }

        public EvPhysicVector3 GetAxisVector(uint i)
        {
            return m_transform.GetAxisVector(i);
        }

        public EvPhysicMatrix4 Transform
        {
            get
            {
                return m_transform;
            }
        }

        public virtual void RenderDebug(FillMode a_fill_mode)
        {

        }
    }
}
