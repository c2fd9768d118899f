using System;

namespace Evolution.EvPhysics
{
    /// <summary>
    /// Drag on the floor
    /// </summary>
    /// <remarks>
    /// Creation Date: 09/05/2009
    /// Last Update: 10/05/2009
    /// </remarks>
    public class EvFloorDrag : IEvForce
    {
        /// <summary>
        /// Default drag factor; the drag force is velocity times minus this value, so 0.01 removes
        /// one percent of the velocity as force per update.
        /// </summary>
        private double m_friction_coefficient = 0.01;

        public double FrictionCoefficient { get { return m_friction_coefficient; } set { m_friction_coefficient = value; } }

        /// <summary>
        /// update the total of force applied onto a body
        /// </summary>
        /// <remarks>
        /// Creation Date: 09/05/2009
        /// Last Update: 23/07/2009 
        /// </remarks>
        /// <param name="a_body">Body which will have its forces updated</param>
        /// <param name="a_dtime">Delta time in seconds</param>
        public void UpdateForce(EvRigidBody a_body, double a_dtime)
        {
            if (a_body.OnFloor)
            {
                a_body.AddForce(a_body.Velocity * -m_friction_coefficient);

                // Seeding from the X and Z position hashes makes the wobble repeatable: a ball at
                // the same spot always gets the same sideways push.
                int l_seed =
                    a_body.Position.X.GetHashCode() 
                    ^  
                    a_body.Position.Z.GetHashCode();
                Random l_random = new Random(l_seed);

                // NextDouble is in [0, 1), so the coefficient lies in [-0.005, 0.005); at a speed
                // of 2 the sideways force is at most 0.01.
                double l_random_coeff = (l_random.NextDouble() - 0.5) / 100;
                EvPhysicVector3 l_random_direction = new EvPhysicVector3(l_random_coeff, 0, 0);

                // The wobble acts on X only and grows with speed, so a ball at rest gets none.
                a_body.AddForce((l_random_direction) * a_body.Velocity.Magnitude());
            }
        }
    }
}
