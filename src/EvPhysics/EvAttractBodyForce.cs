/*
 * Pulls a rigid body toward a fixed point. On each update the direction to the attractor is
 * normalised, scaled by the power and by the body's mass, and added to the body, but only while
 * the distance lies strictly between the minimum and the limit. The settings are write-only
 * properties.
 */
using EvolvA;

namespace Evolution.EvPhysics
{
    public class EvAttractBodyForce : IEvForce
    {
        #region Constructor
        public EvAttractBodyForce()
        {
        }
        #endregion

        #region Infos

        #region AttractorPos
        private EvPhysicVector3 m_attractor_position;
        public EvPhysicVector3 AttractorPos { set { m_attractor_position = value; } }
        #endregion

        #region AttractorPower
        /// <summary>
        /// Defaults: power 100, no upper distance limit, and a minimum distance of 0.
        /// </summary>
        private float m_attractor_power = 100f;
        public float AttractorPower { set { m_attractor_power = value; } }
        #endregion

        #region AttractorDistanceLimit
        private float m_attractor_distance_limit = float.MaxValue;
        public float AttractorDistanceLimit { set { m_attractor_distance_limit = value; } }
        #endregion

        #region Attractor minimum distance
        private float m_min_distance_to_attract = 0f;
        public float MinDistanceToAttract { set { m_min_distance_to_attract = value; } }
        #endregion
        #endregion

        public void UpdateForce(EvRigidBody a_body, double a_dtime)
        {
            EvPhysicVector3 force = m_attractor_position - a_body.Position;

            float magnitude = (float)force.Magnitude();

            // The comparisons are strict: a body exactly at the attractor has magnitude 0 and
            // fails the first test, so a zero vector is never normalised.
            if ((magnitude > m_min_distance_to_attract)
                && (magnitude < m_attractor_distance_limit))
            {
                force.Normalise();
                force *= m_attractor_power;

                if (a_body.HasFiniteMass())
                {
                    a_body.Awake = true;
                    // Example: distance 5, power 100 and mass 2 give a force of 200 toward the
                    // attractor; bodies without finite mass are neither woken nor pushed.
                    a_body.AddForce(force * a_body.Mass);
                }
            }
        }
    }
}
