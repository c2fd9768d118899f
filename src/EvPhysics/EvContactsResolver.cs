/*
 * Resolves a batch of contacts in three passes: first each contact's internals are prepared, then
 * penetration is removed, then velocities are corrected. Both correcting passes repeatedly pick
 * the worst contact above an epsilon and fix it alone. They then update the stored penetration or
 * contact velocity of every contact sharing a moved body. A pass stops when nothing exceeds the
 * epsilon or the iteration budget is spent.
 */
namespace Evolution.EvPhysics
{
	public class EvContactsResolver
	{
		public EvContactsResolver(uint an_iterations_count, double a_velocity_epsilon, double a_position_epsilon)
		{
			VelocityIterations = an_iterations_count;
			PositionIterations = an_iterations_count;
			VelocityEpsilon = a_velocity_epsilon;
			PositionEpsilon = a_position_epsilon;
		}

		private void AdjustPositions(EvContacts[] a_contacts_array, uint a_contacts_count, double a_dtime)
		{
			EvPhysicVector3[] linear_change = new EvPhysicVector3[2];
			EvPhysicVector3[] angular_change = new EvPhysicVector3[2];

			m_position_iterations_used = 0;
			// Each loop resolves the deepest contact. An index equal to the count means none is
			// above the epsilon, which ends the pass early.
			while (m_position_iterations_used < m_position_iterations)
			{
				double max_penetration = m_position_epsilon;
				uint index = a_contacts_count;

				for (uint i = 0; i < a_contacts_count; ++i)
				{
					if (a_contacts_array[i].Penetration > max_penetration)
					{
						max_penetration = a_contacts_array[i].Penetration;
						index = i;
					}
				}

				if (index == a_contacts_count)
				{
					break;
				}

				a_contacts_array[index].MatchAvakeState();
				a_contacts_array[index].ApplyPositionChange(linear_change, angular_change, max_penetration);

				for (uint i = 0; i < a_contacts_count; ++i)
				{
					for (int j = 0; j < 2; ++j)
					{
						if (a_contacts_array[i].GetRigidBody(j) != null)
						{
							for (int k = 0; k < 2; ++k)
							{
								if (a_contacts_array[i].GetRigidBody(j) == a_contacts_array[index].GetRigidBody(k))
								{
									// This is the movement of that contact's point: the linear
									// change plus the angular change combined with its lever arm.
									// Its part along the normal lowers the penetration for the
									// contact's body 0 and raises it for body 1. Example: body 0
									// moved 0.1 along the normal cuts the penetration by 0.1.
									EvPhysicVector3 delta_position = linear_change[k] + angular_change[k].VectorProduct(ref a_contacts_array[i].m_relative_contact_position[j]);

									a_contacts_array[i].m_penetration += delta_position.ScalarProduct(ref a_contacts_array[i].m_contact_normal) * ((j == 0) ? -1 : 1);
								}
							}
						}
					}
				}

				++m_position_iterations_used;
			}
		}

		private void AdjustVelocities(EvContacts[] a_contacts_array, uint a_contacts_count, double a_dtime)
		{
			EvPhysicVector3[] velocity_change = new EvPhysicVector3[2];
			EvPhysicVector3[] rotation_change = new EvPhysicVector3[2];

			m_velocity_iterations_used = 0;
			while (m_velocity_iterations_used < m_velocity_iterations)
			{
				double max = m_velocity_epsilon;
				uint index = a_contacts_count;

				for (uint i = 0; i < a_contacts_count; ++i)
				{
					if (a_contacts_array[i].m_desired_delta_velocity > max)
					{
						max = a_contacts_array[i].m_desired_delta_velocity;
						index = i;
					}
				}

				if (index == a_contacts_count)
				{
					break;
				}

				a_contacts_array[index].MatchAvakeState();
				a_contacts_array[index].ApplyVelocityChange(velocity_change, rotation_change);

				for (uint i = 0; i < a_contacts_count; ++i)
				{
					for (int j = 0; j < 2; ++j)
					{
						if (a_contacts_array[i].GetRigidBody(j) != null)
						{
							for (int k = 0; k < 2; ++k)
							{
								if (a_contacts_array[i].GetRigidBody(j) == a_contacts_array[index].GetRigidBody(k))
								{
									EvPhysicVector3 delta_velocity = velocity_change[k] + rotation_change[k].VectorProduct(ref a_contacts_array[i].m_relative_contact_position[j]);

									// The change is moved into that contact's coordinates, added
									// for body 0 and subtracted for body 1, matching the body 0
									// minus body 1 convention. The contact's wanted change is then
									// recomputed.
									a_contacts_array[i].m_contact_velocity += a_contacts_array[i].m_contact_to_world.TransformTranspose(delta_velocity) * ((j == 0) ? 1.0 : -1);
									a_contacts_array[i].CalculateDesiredDeltaVelocity(a_dtime);
								}
							}
						}
					}
				}

				++m_velocity_iterations_used;
			}
		}

		private bool IsValid()
		{
			return m_velocity_iterations > 0 && m_position_iterations > 0 && m_position_epsilon >= 0.0f && m_velocity_epsilon >= 0.0f;
		}

		private double PositionEpsilon
		{
			set
			{
				m_position_epsilon = value;
			}
		}

		private uint PositionIterations
		{
			set
			{
				m_position_iterations = value;
			}
		}

		private void PrepareContacts(EvContacts[] a_contacts_array, uint a_contacts_count, double a_dtime)
		{
			for (int i = 0; i < a_contacts_count; ++i)
			{
				a_contacts_array[i].CalculateInternals(a_dtime);
			}
		}

		/// <summary>
		/// Does nothing on an empty batch, a zero iteration count or a negative epsilon. Only the
		/// first a_contacts_count entries are read.
		/// </summary>
		public void ResolveContacts(EvContacts[] a_contact_array, uint a_contacts_count, double a_dtime)
		{
			if (a_contacts_count == 0)
			{
				return;
			}
			if (!IsValid())
			{
				return;
			}

			PrepareContacts(a_contact_array, a_contacts_count, a_dtime);

			AdjustPositions(a_contact_array, a_contacts_count, a_dtime);

			AdjustVelocities(a_contact_array, a_contacts_count, a_dtime);
		}

		private double VelocityEpsilon
		{
			set
			{
				m_velocity_epsilon = value;
			}
		}

		private uint VelocityIterations
		{
			set
			{
				m_velocity_iterations = value;
			}
		}

		private uint m_velocity_iterations;
		private uint m_position_iterations;

		private double m_velocity_epsilon;
		private double m_position_epsilon;

		/// <summary>
		/// Iterations spent by the last pass, reset at the start of each pass.
		/// </summary>
		private uint m_velocity_iterations_used;
		private uint m_position_iterations_used;
	}
}
