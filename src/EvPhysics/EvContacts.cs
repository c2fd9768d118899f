/*
 * Holds one contact between a rigid body and either a second body or the world, and corrects it.
 * CalculateInternals runs first: it moves the present body into slot 0, builds a contact basis
 * whose X axis is the normal, and stores the contact-space closing velocity and the wanted change
 * in normal velocity. ApplyPositionChange then separates the bodies by the penetration, and
 * ApplyVelocityChange applies one impulse. Both write the per-body changes into caller arrays so
 * the resolver can update other contacts that share those bodies.
 */
using System;

namespace Evolution.EvPhysics
{
	public class EvContacts
	{
		public EvContacts()
		{

		}

		/// <summary>
		/// Each body's inverse mass is its linear inertia and the term computed below is its
		/// angular inertia. Each part takes its fraction of their sum of the penetration.
		/// </summary>
		public void ApplyPositionChange(EvPhysicVector3[] a_linear_change, EvPhysicVector3[] an_angular_change, double a_penetration)
		{
			double[] linear_inertia = new double[2];
			double[] angular_inertia = new double[2];
			double total_inertia = 0;
			double[] linear_move = new double[2];
			double[] angular_move = new double[2];
			for (int i = 0; i < 2; ++i)
			{
				if (m_bodies[i] != null)
				{
					EvPhysicMatrix3 inverse_inertia_tensor = m_bodies[i].InverseInertiaTensorWorld;

					// Angular inertia along the normal is how far the contact point moves along
					// the normal per unit push through rotation alone, found from the lever arm
					// and the world inverse inertia tensor.
					EvPhysicVector3 angular_inertia_world = m_relative_contact_position[i] % m_contact_normal;
					angular_inertia_world = inverse_inertia_tensor.Transform(angular_inertia_world);
					angular_inertia_world %= m_relative_contact_position[i];
					angular_inertia[i] = angular_inertia_world * m_contact_normal;

					linear_inertia[i] = m_bodies[i].InverseMass;

					total_inertia += linear_inertia[i] + angular_inertia[i];
				}
			}

			for (int i = 0; i < 2; ++i)
			{
				if (m_bodies[i] != null)
				{
					// Body 0 moves along the normal and body 1 against it. Example: inverse mass
					// 1, angular inertia 0.5 and penetration 0.3 give a total of 1.5, so the
					// linear move is 0.2 and the angular move 0.1.
					double sign = (i == 0) ? 1 : -1;
					angular_move[i] = sign * a_penetration * (angular_inertia[i] / total_inertia);
					linear_move[i] = sign * a_penetration * (linear_inertia[i] / total_inertia);

					EvPhysicVector3 projection = new EvPhysicVector3(m_relative_contact_position[i].X, m_relative_contact_position[i].Y, m_relative_contact_position[i].Z);
					projection.AddScaledVector(ref m_contact_normal, -m_relative_contact_position[i].ScalarProduct(ref m_contact_normal));

					// The cap is ANGULAR_LIMIT times the lever arm with its normal part removed.
					// Example: a length of 0.25 gives 0.05, so an angular move of 0.1 becomes 0.05
					// and the linear move grows to 0.25, keeping the total at 0.3.
					double max_magnitude = ANGULAR_LIMIT * projection.Magnitude();

					if (angular_move[i] < -max_magnitude)
					{
						double total_move = angular_move[i] + linear_move[i];
						angular_move[i] = -max_magnitude;
						linear_move[i] = total_move - angular_move[i];
					}
					else if (angular_move[i] > max_magnitude)
					{
						double total_move = angular_move[i] + linear_move[i];
						angular_move[i] = max_magnitude;
						linear_move[i] = total_move - angular_move[i];
					}

					// Zero angular inertia always gives a zero move, so this branch also keeps the
					// division below from dividing by zero.
					if (angular_move[i] == 0)
					{
						an_angular_change[i].Clear();
					}
					else
					{
						EvPhysicVector3 target_angular_direction = m_relative_contact_position[i].VectorProduct(ref m_contact_normal);
						EvPhysicMatrix3 inverse_inertia_tensor = m_bodies[i].InverseInertiaTensorWorld;
						an_angular_change[i] = inverse_inertia_tensor.Transform(target_angular_direction) * (double)(angular_move[i] / angular_inertia[i]);
					}

					a_linear_change[i] = m_contact_normal * linear_move[i];

					m_bodies[i].Position += m_contact_normal * linear_move[i];
					m_bodies[i].Orientation.AddScaledVector(ref an_angular_change[i], 1f);
				}

				// Sleeping bodies get their derived data recomputed at once from the new position
				// and orientation.
				if (m_bodies[i] != null && !m_bodies[i].Awake)
				{
					m_bodies[i].CalculateDerivedData();
				}
			}
		}

		/// <summary>
		/// Needs body 0 non-null, which CalculateInternals ensures. The impulse is found in contact
		/// coordinates and turned into world coordinates. Body 1 receives it reversed: the operands
		/// of the angular term are swapped and the inverse mass is negated.
		/// </summary>
		public void ApplyVelocityChange(EvPhysicVector3[] a_velocity_change, EvPhysicVector3[] a_rotation_change)
		{
			EvPhysicMatrix3[] inverse_inertia_tensor = new EvPhysicMatrix3[2];

			inverse_inertia_tensor[0] = m_bodies[0].InverseInertiaTensorWorld;

			if (m_bodies[1] != null)
			{
				inverse_inertia_tensor[1] = m_bodies[1].InverseInertiaTensorWorld;
			}

			EvPhysicVector3 impulse;
			if (m_friction == 0)
			{
				impulse = CalculateFrictionlessImpulse(inverse_inertia_tensor);
			}
			else
			{
				impulse = CalculateFrictionImpulse(inverse_inertia_tensor);
			}

			EvPhysicVector3 impulse_contact = m_contact_to_world.Transform(impulse);

			EvPhysicVector3 angular_velocity_change = m_relative_contact_position[0] % impulse_contact;
			a_rotation_change[0] = inverse_inertia_tensor[0].Transform(angular_velocity_change);
			a_velocity_change[0].Clear();
			a_velocity_change[0].AddScaledVector(ref impulse_contact, m_bodies[0].InverseMass);
			m_bodies[0].AddVelocity(a_velocity_change[0]);
			m_bodies[0].AddAngularVelocity(a_rotation_change[0]);
			if (m_bodies[1] != null)
			{
				angular_velocity_change = impulse_contact % m_relative_contact_position[1];
				a_rotation_change[1] = inverse_inertia_tensor[1].Transform(angular_velocity_change);
				a_velocity_change[1].Clear();
				a_velocity_change[1].AddScaledVector(ref impulse_contact, -m_bodies[1].InverseMass);
				m_bodies[1].AddVelocity(a_velocity_change[1]);
				m_bodies[1].AddAngularVelocity(a_rotation_change[1]);
			}
		}

		/// <summary>
		/// Builds the matrix that maps a contact-space impulse to the velocity change it causes at
		/// the point, inverts it, and solves for the impulse that gives the wanted normal change
		/// and stops tangential sliding.
		/// </summary>
		private EvPhysicVector3 CalculateFrictionImpulse(EvPhysicMatrix3[] an_inverse_inertia_tensor)
		{
			double inverse_mass = m_bodies[0].InverseMass;

			EvPhysicMatrix3 skew_symmetrix = new EvPhysicMatrix3();
			skew_symmetrix.SetSkewSymmetric(m_relative_contact_position[0]);

			EvPhysicMatrix3 impulse_to_torque = skew_symmetrix;
			impulse_to_torque *= an_inverse_inertia_tensor[0];
			impulse_to_torque *= skew_symmetrix;
			impulse_to_torque *= -1;

			if (m_bodies[1] != null)
			{
				an_inverse_inertia_tensor[1] = m_bodies[1].InverseInertiaTensorWorld;
				skew_symmetrix.SetSkewSymmetric(m_relative_contact_position[1]);

				EvPhysicMatrix3 delta_velocity_world = skew_symmetrix;
				delta_velocity_world *= an_inverse_inertia_tensor[1];
				delta_velocity_world *= skew_symmetrix;
				delta_velocity_world *= -1;

				impulse_to_torque += delta_velocity_world;
				inverse_mass += m_bodies[1].InverseMass;
			}

			// The sum is re-expressed in contact coordinates. Entries m0, m4 and m8 form its
			// diagonal, which takes the combined inverse mass.
			EvPhysicMatrix3 delta_velocity = m_contact_to_world.Transpose();
			delta_velocity *= impulse_to_torque;
			delta_velocity *= m_contact_to_world;

			delta_velocity.m0 += inverse_mass;
			delta_velocity.m4 += inverse_mass;
			delta_velocity.m8 += inverse_mass;

			EvPhysicMatrix3 impulse_matrix = delta_velocity.Inverse();

			EvPhysicVector3 velocity = new EvPhysicVector3(m_desired_delta_velocity, -m_contact_velocity.Y, -m_contact_velocity.Z);

			EvPhysicVector3 impulse_contact = impulse_matrix.Transform(velocity);

			double planner_impulse = (double)Math.Sqrt(impulse_contact.Y * impulse_contact.Y + impulse_contact.Z * impulse_contact.Z);
			// When the tangential impulse exceeds friction times the normal impulse, the tangent
			// direction is kept and the normal impulse is recomputed from the first row. Example:
			// an impulse of (2, 3, 4) with friction 0.5 has a planar size of 5, which is above 1.
			// The direction becomes (0.6, 0.8), X becomes desired / (m0 + 0.3 m1 + 0.4 m2), and Y
			// and Z become 0.3 X and 0.4 X.
			if (planner_impulse > impulse_contact.X * m_friction)
			{
				impulse_contact.Y /= planner_impulse;
				impulse_contact.Z /= planner_impulse;

				impulse_contact.X = delta_velocity.m0 + delta_velocity.m1 * m_friction * impulse_contact.Y + delta_velocity.m2 * m_friction * impulse_contact.Z;
				impulse_contact.X = m_desired_delta_velocity / impulse_contact.X;
				impulse_contact.Y *= m_friction * impulse_contact.X;
				impulse_contact.Z *= m_friction * impulse_contact.X;
			}

			return impulse_contact;
		}

		/// <summary>
		/// Acts along the normal only. The velocity change per unit impulse is each body's inverse
		/// mass plus its angular term, summed, and the impulse is the wanted change divided by that
		/// sum. Example: 1 + 0.5 = 1.5, so a wanted change of 3 needs an impulse of 2.
		/// </summary>
		private EvPhysicVector3 CalculateFrictionlessImpulse(EvPhysicMatrix3[] an_inverse_inertia_tensor)
		{

			EvPhysicVector3 impulse_contact;
			EvPhysicVector3 delta_velocity_world = m_relative_contact_position[0] % m_contact_normal;
			delta_velocity_world = an_inverse_inertia_tensor[0].Transform(delta_velocity_world);

			delta_velocity_world %= m_relative_contact_position[0];

			double delta_velocity = delta_velocity_world * m_contact_normal;

			delta_velocity += m_bodies[0].InverseMass;

			if (m_bodies[1] != null)
			{
				an_inverse_inertia_tensor[1] = m_bodies[1].InverseInertiaTensorWorld;

				delta_velocity_world = m_relative_contact_position[1] % m_contact_normal;
				delta_velocity_world = an_inverse_inertia_tensor[1].Transform(delta_velocity_world);

				delta_velocity_world %= m_relative_contact_position[1];

				delta_velocity += delta_velocity_world * m_contact_normal;
				delta_velocity += m_bodies[1].InverseMass;
			}

			impulse_contact.X = m_desired_delta_velocity / delta_velocity;
			impulse_contact.Y = 0;
			impulse_contact.Z = 0;

			return impulse_contact;
		}

		public EvRigidBody GetRigidBody(int index)
		{
			return m_bodies[index];
		}

		public double Penetration
		{
			get
			{
				return m_penetration;
			}
			set
			{
				m_penetration = value;
			}
		}

		/// <summary>
		/// Body 0 must be non-null because the collision event is raised on it. The contact type
		/// only selects which event is sent; other types send none.
		/// </summary>
		public void SetBodyData(ref EvRigidBody one, ref EvRigidBody two,
					double a_friction, double a_restitution, EContactType a_contact_type)
		{
			m_bodies[0] = one;
			m_bodies[1] = two;

			m_friction = a_friction;
			m_restitution = a_restitution;

			if (a_contact_type == EContactType.SPHERE_BOX_CONTACT)
			{
				m_bodies[0].SendOnCollideWoodEvent(m_bodies[1]);
			}
			else if (a_contact_type == EContactType.SPHERE_CONTACT)
			{
				m_bodies[0].SendOnCollideBallEvent(m_bodies[1]);
			}
		}

		/// <summary>
		/// A world contact leaves slot 1 null, which every method treats as an immovable side, and
		/// body 0 is flagged as on the floor.
		/// </summary>
		public void SetBodyData(ref EvRigidBody one, double a_friction, double a_restitution)
		{
			m_bodies[0] = one;
			m_bodies[1] = null;

			m_friction = a_friction;
			m_restitution = a_restitution;

			m_bodies[0].OnFloor = true;
			m_bodies[0].SendOnCollideFloorEvent();
		}

		/// <summary>
		/// Flipping the normal keeps it pointing the same way relative to whichever body now sits
		/// in slot 0.
		/// </summary>
		private void SwapBodies()
		{
			m_contact_normal *= -1;

			EvRigidBody temp = m_bodies[0];
			m_bodies[0] = m_bodies[1];
			m_bodies[1] = temp;
		}

		/// <summary>
		/// Must run after the point, normal and bodies are set and before any position or velocity
		/// step. An empty slot 0 is swapped first, since later steps read body 0 without a null
		/// check.
		/// </summary>
		public void CalculateInternals(double a_dtime)
		{
			if (m_bodies[0] == null)
			{
				SwapBodies();
			}

			CalculateContactBasis();

			m_relative_contact_position[0] = m_contact_point - m_bodies[0].Position;
			if (m_bodies[1] != null)
			{
				m_relative_contact_position[1] = m_contact_point - m_bodies[1].Position;
			}

			m_contact_velocity = CalculateLocalVelocity(0, a_dtime);
			if (m_bodies[1] != null)
			{
				m_contact_velocity -= CalculateLocalVelocity(1, a_dtime);
			}

			CalculateDesiredDeltaVelocity(a_dtime);
		}

		/// <summary>
		/// The point velocity is angular velocity combined with the lever arm, plus linear
		/// velocity, moved into contact coordinates. Last frame's acceleration over a_dtime is
		/// added only along the tangents, because its normal part X is zeroed.
		/// </summary>
		private EvPhysicVector3 CalculateLocalVelocity(int a_body_index, double a_dtime)
		{
			EvRigidBody rigid_body = m_bodies[a_body_index];
			EvPhysicVector3 velocity = rigid_body.AngularVelocity % m_relative_contact_position[a_body_index];
			velocity += rigid_body.Velocity;

			EvPhysicVector3 contact_velocity = m_contact_to_world.TransformTranspose(velocity);
			EvPhysicVector3 acc_velocity = rigid_body.LastFrameAcceleration * a_dtime;

			acc_velocity = m_contact_to_world.TransformTranspose(acc_velocity);
			acc_velocity.X = 0;

			contact_velocity += acc_velocity;
			return contact_velocity;
		}

		private void CalculateContactBasis()
		{
			EvPhysicVector3[] contact_tangent = new EvPhysicVector3[2];
			// Branching on the larger of X and Y keeps the sum under the square root at one half
			// or more for a unit normal. Example: a normal of (0, 1, 0) takes the second branch
			// with s = 1, giving tangents (0, 0, 1) and (1, 0, 0).
			if (Math.Abs(m_contact_normal.X) > Math.Abs(m_contact_normal.Y))
			{
				double s = 1 / (double)Math.Sqrt(m_contact_normal.Z * m_contact_normal.Z + m_contact_normal.X * m_contact_normal.X);

				contact_tangent[0].X = m_contact_normal.Z * s;
				contact_tangent[0].Y = 0;
				contact_tangent[0].Z = -m_contact_normal.X * s;

				contact_tangent[1].X = m_contact_normal.Y * contact_tangent[0].Z;
				contact_tangent[1].Y = m_contact_normal.Z * contact_tangent[0].X - m_contact_normal.X * contact_tangent[0].Z;
				contact_tangent[1].Z = -m_contact_normal.Y * contact_tangent[0].X;
			}
			else
			{
				double s = 1 / (double)Math.Sqrt(m_contact_normal.Z * m_contact_normal.Z + m_contact_normal.Y * m_contact_normal.Y);

				contact_tangent[0].X = 0;
				contact_tangent[0].Y = -m_contact_normal.Z * s;
				contact_tangent[0].Z = m_contact_normal.Y * s;

				contact_tangent[1].X = m_contact_normal.Y * contact_tangent[0].Z - m_contact_normal.Z * contact_tangent[0].Y;
				contact_tangent[1].Y = -m_contact_normal.X * contact_tangent[0].Z;
				contact_tangent[1].Z = m_contact_normal.X * contact_tangent[0].Y;
			}

			m_contact_to_world.SetComponents(m_contact_normal, contact_tangent[0], contact_tangent[1]);
		}

		/// <summary>
		/// The wanted change cancels the closing speed and adds a bounce of restitution times that
		/// speed. The speed gained from last frame's acceleration along the normal is left out of
		/// the bounce, and sleeping bodies add no such term.
		/// </summary>
		public void CalculateDesiredDeltaVelocity(double a_dtime)
		{
			double acc = 0;
			if (m_bodies[0].Awake)
			{
				acc = m_bodies[0].LastFrameAcceleration * a_dtime * m_contact_normal;
			}

			if (m_bodies[1] != null && m_bodies[1].Awake)
			{
				acc -= m_bodies[1].LastFrameAcceleration * a_dtime * m_contact_normal;
			}

			double restitution = m_restitution;
			// Example: a closing X of -2, restitution 0.5 and acc of -0.1 give 2 - 0.5 * (-1.9) =
			// 2.95. A closing X of -0.005 is under EPSILON, so the result is just 0.005.
			if (Math.Abs(m_contact_velocity.X) < EPSILON)
			{
				restitution = 0;
			}

			m_desired_delta_velocity = -m_contact_velocity.X - restitution * (m_contact_velocity.X - acc);
		}

		public void MatchAvakeState()
		{
			if (m_bodies[1] == null)
			{
				return;
			}

			bool body_zero_awake = m_bodies[0].Awake;
			bool body_one_awake = m_bodies[1].Awake;

			if (body_zero_awake ^ body_one_awake)
			{
				if (body_zero_awake)
				{
					m_bodies[1].Awake = true;
				}
				else
				{
					m_bodies[0].Awake = true;
				}
			}
		}

		public EvPhysicMatrix3 m_contact_to_world = new EvPhysicMatrix3();

		public EvPhysicVector3[] m_relative_contact_position = new EvPhysicVector3[2];

		public EvPhysicVector3 m_contact_point, m_contact_normal;

		public double m_penetration;

		/// <summary>
		/// Velocity of body 0 relative to body 1, in contact coordinates. The resolver updates this
		/// field and m_desired_delta_velocity directly.
		/// </summary>
		public EvPhysicVector3 m_contact_velocity;
		public double m_desired_delta_velocity;

		private const double EPSILON = 1e-2f;
		private const double ANGULAR_LIMIT = 0.2f;

		private EvRigidBody[] m_bodies = new EvRigidBody[2];

		private double m_friction, m_restitution;
	}
}
