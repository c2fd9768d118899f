/*
 * Keeps a list of body–force pairs and applies each registered force to its body once per
 * UpdateForces call. All pairs for a body are removed through a List predicate that reads a shared
 * static field.
 */
using System.Collections.Generic;


namespace Evolution.EvPhysics
{
    class EvForceManager
    {
		private class EvManagedForce
		{
			public EvRigidBody m_rigid_body;
			public IEvForce m_force;

			public EvManagedForce(EvRigidBody a_body, IEvForce a_force)
			{
				m_rigid_body = a_body;
				m_force = a_force;
			}
		}

		private List<EvManagedForce> m_forces_list = new List<EvManagedForce>();
		private static EvRigidBody m_predicate_body = null;
		
		public void Add(EvRigidBody a_rigid_body, IEvForce a_force)
		{
			m_forces_list.Add(new EvManagedForce(a_rigid_body, a_force));
		}

		public void RemoveForcesOnBody(EvRigidBody a_body)
		{
			// The static predicate has no parameter for the body, so the body is passed through
			// m_predicate_body, which every manager shares and which is cleared afterwards.
			m_predicate_body = a_body;
			m_forces_list.RemoveAll(ForceOnBody);
			m_predicate_body = null;
		}

		public void UpdateForces(double an_elapsed_time)
		{
			// Runs in registration order, so a force registered twice is applied twice. Adding or
			// removing pairs from inside UpdateForce would change the list during enumeration and
			// throw.
			foreach (EvManagedForce force in m_forces_list)
			{
				force.m_force.UpdateForce(force.m_rigid_body, an_elapsed_time);
			}
		}

		static private bool ForceOnBody(EvManagedForce a_force)
		{
			if (a_force.m_rigid_body == m_predicate_body)
				return true;
			return false;
		}
    }
}
