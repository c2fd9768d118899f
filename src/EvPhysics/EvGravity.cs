/*
 * Adds gravity × mass to each body with finite mass; the gravity vector is copied from
 * EvPhysicVector3.Gravity at construction.
 */
namespace Evolution.EvPhysics
{
    public class EvGravity: IEvForce
    {
		public void UpdateForce(EvRigidBody a_body, double a_dtime)
		{
			if (a_body.HasFiniteMass())
			{
				a_body.AddForce(m_gravity * a_body.Mass);
			}
		}

        public EvPhysicVector3 Gravity
        {
            set { m_gravity = value; }
        }

		private EvPhysicVector3 m_gravity = EvPhysicVector3.Gravity;
    }
}
