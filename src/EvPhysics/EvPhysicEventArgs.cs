/*
 * Event data carrying one rigid body, set in the constructor and read back through Body.
 */
using System;

namespace Evolution.EvPhysics
{
    public class EvPhysicEventArgs : EventArgs
    {
        private EvRigidBody m_body;
        
        public EvPhysicEventArgs(EvRigidBody a_body)
        {
            m_body = a_body;
        }

        public EvRigidBody Body
        {
            get{ return m_body;}
        }
    }
}
