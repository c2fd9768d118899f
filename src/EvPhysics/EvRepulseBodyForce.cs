/*
 * Force generator that pushes a body straight away from a fixed point with constant strength. It
 * acts only while the body is closer than the distance limit, and the default limit covers every
 * distance.
 */
namespace Evolution.EvPhysics
{
    /** @class EvRepulseBodyForce : IEvForce
    * @brief exert a repulse plan in all directions
    */
    public class EvRepulseBodyForce : IEvForce
    {
        private float            m_repulsor_power         = 100;
	    private float            m_repulsor_distance_limit = float.MaxValue;
        private EvPhysicVector3    m_repulsor_position;

        public float RepulsorDistanceLimit
        {
            set { m_repulsor_distance_limit = value; }
        }
        public EvPhysicVector3 RepulsorPosition
        {
            set { m_repulsor_position = value; }
        }
        public float RepulsorPower
        {
            set { m_repulsor_power = value; }
        }

        public void UpdateForce(EvRigidBody a_body, double a_dtime)
        {
            EvPhysicVector3 force = a_body.Position - m_repulsor_position;
	        float distance = (float)(force.Magnitude());

            if (distance < m_repulsor_distance_limit)
            {
                force.Normalise();
                // Example: a body at (3, 4, 0), a repulsor at the origin, power 100 and mass 2
                // give distance 5, direction (0.6, 0.8, 0) and an added force of (120, 160, 0).
                // Bodies with infinite mass receive nothing.
                force *= m_repulsor_power;
		        if (a_body.HasFiniteMass())
		        {
			        a_body.Awake = true;
			        a_body.AddForce(force * a_body.Mass);
		        }
            }
        }
    }
}
