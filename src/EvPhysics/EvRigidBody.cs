/*
 * Holds the state of one simulated body: position, orientation, linear and angular velocity, mass
 * and inertia. Integrate advances that state using the forces and torques added since the last
 * ClearAccumulators call. It also refreshes the transform matrix and the world-space inverse
 * inertia tensor through CalculateDerivedData. It keeps a smoothed motion value and puts the body
 * to sleep when that value falls below EvPhysicWorld.SleepEpsilon; Integrate then skips the body
 * until Awake is set true again. Collision events are raised by callers through the Send methods,
 * and each body takes a sequential number from a shared static counter.
 */
namespace Evolution.EvPhysics
{
    using System;


    /// <summary>
    /// A rigid body is the basic simulation object in the physics core.
    /// </summary>
    public class EvRigidBody
    {
        public delegate void PhysicEventHandler(object a_sender, EvPhysicEventArgs an_argument);

        /// <summary>
        /// Floor events carry null in their argument, while wood and ball events carry the other
        /// body.
        /// </summary>
        public event PhysicEventHandler OnBodyCollideFloor;
        public event PhysicEventHandler OnBodyCollideWood;
        public event PhysicEventHandler OnBodyCollideBall;

        /// <Summary>
        /// The macro is used to define the biggest model a body can collide with.
        /// </Summary>
        private const double FLT_MAX = 3.4028234663852886e+38;

        #region Fields Declaration

        private double m_inverse_mass;
        /// <summary>
        /// Stored as the inverse of the body-space tensor, because the InertiaTensor setter inverts
        /// its input; CalculateDerivedData rotates it into the world-space copy below.
        /// </summary>
        private EvPhysicMatrix3 m_inverse_inertia_tensor_matrix = new EvPhysicMatrix3(); // Attention ! elle n'est pas en world

        /// <summary>
        /// Integrate raises these factors to the power of the step length, so the drag applied
        /// depends on elapsed time rather than on the number of steps.
        /// </summary>
        private double m_linear_damping;
        private double m_angular_damping;

        private EvPhysicVector3 m_position;

        private EvPhysicQuaternion m_orientation = EvPhysicQuaternion.IDENTITY;

        private EvPhysicVector3 m_velocity;
        private EvPhysicVector3 m_angular_velocity;

        private EvPhysicMatrix3 m_inverse_inertia_tensor_world = new EvPhysicMatrix3();

        private int m_body_number;
        /// <summary>
        /// Shared by all bodies: each constructor takes the current value as its number and then
        /// increments it, so numbers follow creation order from 0 or from the last ResetCounter.
        /// </summary>
        private static int m_body_count;

        /// <summary>
        /// Exponentially smoothed sum of the squared linear and angular speeds, compared against
        /// the sleep threshold in Integrate.
        /// </summary>
        private double m_motion;
        private bool m_can_sleep = true;
        private bool m_is_awake;

        private bool m_is_activated = true;

        private bool m_is_on_floor;

        /// <summary>
        /// Refreshed only by CalculateDerivedData, so it lags behind direct writes to Position or
        /// Orientation until that method runs.
        /// </summary>
        private EvPhysicMatrix4 m_transform_matrix;

        private EvPhysicVector3 m_forces;
        private EvPhysicVector3 m_torques;
        private EvPhysicVector3 m_acceleration;
        private EvPhysicVector3 m_last_frame_acceleration;

        #endregion

        /// <summary>
        /// Constructor, sets up constant values.
        /// </summary>
        public EvRigidBody()
        {
            m_body_number = m_body_count;
            ++m_body_count;
        }

        /// <summary>
        /// Constant acceleration that Integrate adds to the force-derived acceleration on every
        /// step; ClearAccumulators does not clear it.
        /// </summary>
        public EvPhysicVector3 Acceleration
        {
            set { m_acceleration = value; }
        }

        public bool Activated
        {
            get { return m_is_activated; }
            set { m_is_activated = value; }
        }

        public void AddAngularVelocity(EvPhysicVector3 an_angular_velocity)
        {
            m_angular_velocity += an_angular_velocity;
        }

        /// <summary>
        /// Forces sum until ClearAccumulators runs; Integrate turns the total into acceleration
        /// through the inverse mass.
        /// </summary>
        internal void AddForce(EvPhysicVector3 a_force)
        {
            m_forces += a_force;
        }

        public void AddVelocity(EvPhysicVector3 a_velocity)
        {
            m_velocity += a_velocity;
        }

        public double AngularDamping
        {
            set { m_angular_damping = value; }
        }

        public bool Awake
        {
            get { return m_is_awake; }
            // Waking sets the motion value to 1000 times EvPhysicWorld.m_sleep_epsilon, so the
            // next Integrate does not send the body straight back to sleep; that blend is then
            // capped at 10 times SleepEpsilon. Sleeping clears forces, torques and both
            // velocities. ClearAccumulators runs before m_is_awake changes, so sending an awake
            // body to sleep also clears its on-floor flag.
            set
            {
                if (value)
                {
                    m_motion = EvPhysicWorld.m_sleep_epsilon * 1000;
                }
                else
                {
                    ClearAccumulators();
                    m_angular_velocity.Clear();
                    m_velocity.Clear();
                }

                m_is_awake = value;
            }
        }

        public int Number
        {
            get { return m_body_number; }
        }

        /// <summary>
        /// Clears the accumulators; we need to perform this between
        /// physics update calls otherwise our forces and torques will just keep on
        /// increasing!
        /// </summary>
        public void ClearAccumulators()
        {
            m_forces.Clear();
            m_torques.Clear();

            // Let the falling balls fall...
            if (m_is_awake)
            {
                // A sleeping body keeps its on-floor flag, but an awake body's flag is reset here
                // and stays false until OnFloor is set again.
                m_is_on_floor = false;
            }
        }

        public void CalculateDerivedData()
        {
            // Calculate the transform matrix and world inertia tensor for later use
            m_orientation.Normalise();
            // The orientation is normalised just before this, so accumulated integration drift
            // does not scale or skew the transform built from it.
            EvPhysicMatrix4.CalculateTransformMatrix(ref m_transform_matrix, ref m_position, ref m_orientation);
            // The world inverse tensor depends on the new orientation, so it is rebuilt each time
            // the transform is.
            EvPhysicMatrix4.TransformInertiaTensor(ref m_inverse_inertia_tensor_world, ref m_orientation,
                ref m_inverse_inertia_tensor_matrix, ref m_transform_matrix);
        }

        /// <summary>
        /// Checks if the body's inverse mass is greater
        /// than or equal to zero.
        /// </summary>
        public bool HasFiniteMass()
        {
            return m_inverse_mass >= 0.0;
        }

        public EvPhysicMatrix3 InertiaTensor
        {
            // The world-space copy picks up the new tensor only at the next CalculateDerivedData.
            set { m_inverse_inertia_tensor_matrix.SetInverse(value); }
        }

        public EvPhysicMatrix3 InverseInertiaTensorWorld
        {
            get { return m_inverse_inertia_tensor_world; }
        }

        /// <summary>
        /// Integrates the rigid body forward in time by
        /// the given amount. This function uses a Newton-Euler
        /// integration method, which is a linear approximation
        /// to the correct integral. For this reason it may be
        /// inaccurate in some cases.
        /// </summary>
        public void Integrate(double a_dtime)
        {
            // Sleeping bodies do not move, and any forces added to them are ignored until they are
            // woken.
            if (!m_is_awake)
            {
                return;
            }

            // Starts from the constant acceleration and adds force times inverse mass; a zero
            // inverse mass leaves only the constant term.
            m_last_frame_acceleration = m_acceleration;
            m_last_frame_acceleration.AddScaledVector(ref m_forces, m_inverse_mass);

            // Torque becomes angular acceleration through the world-space inverse tensor, which
            // was computed at the end of the previous step.
            EvPhysicVector3 angularAcceleration = (m_inverse_inertia_tensor_world.Transform(m_torques));

            // Update acceleration
            m_velocity.AddScaledVector(ref m_last_frame_acceleration, a_dtime);

            // Update angular acceleration
            m_angular_velocity.AddScaledVector(ref angularAcceleration, a_dtime);

            // Impose drag.
            m_velocity *= System.Math.Pow(m_linear_damping, a_dtime);
            // Raising the damping to the power of the step makes the drag time-based: with damping
            // 0.5, two half-second steps scale speed by the same amount as one one-second step.
            m_angular_velocity *= System.Math.Pow(m_angular_damping, a_dtime);

            // Update position
            m_position.AddScaledVector(ref m_velocity, a_dtime);

            // Update orientation
            m_orientation.AddScaledVector(ref m_angular_velocity, a_dtime);

            // Calculate the m_transform_matrix for the body.
            CalculateDerivedData();

            // Update the kinetic energy store, and possibly put the body to
            // sleep.
            if (m_can_sleep)
            {
                // Squared speeds: a body moving at 0.1 along one axis and not spinning gives 0.01.
                double currentMotion = m_velocity.ScalarProduct(ref m_velocity) +
                    m_angular_velocity.ScalarProduct(ref m_angular_velocity);

                // bias is 0.5 to the power of the step, which gives the smoothed motion a
                // one-second half-life whatever the frame rate. At 60 steps per second, bias is
                // about 0.9885. A body that stops dead after being capped at 10 epsilon falls
                // below epsilon after log2(10) seconds, about 3.3 seconds.
                double bias = (double)(System.Math.Pow(0.5, a_dtime));
                m_motion = bias * m_motion + (1 - bias) * currentMotion;

                if (m_motion < EvPhysicWorld.SleepEpsilon)
                {
                    // Going through the Awake setter clears the velocities and accumulators, not
                    // just the flag.
                    Awake = false;
                }
                else if (m_motion > 10 * EvPhysicWorld.SleepEpsilon)
                {
                    // The cap limits how long a fast body must stay still before it can sleep to
                    // about 3.3 seconds, as traced above.
                    m_motion = 10 * EvPhysicWorld.SleepEpsilon;
                }
            }
        }

        /*******************************************************
         * EVENT                                               *
         *******************************************************/

        public void SendOnCollideFloorEvent()
        {
            EvPhysicEventArgs e = new EvPhysicEventArgs(null);

            if (OnBodyCollideFloor != null)
            {
                OnBodyCollideFloor(this, e);
            }
        }

        public void SendOnCollideBallEvent(EvRigidBody a_body)
        {
            EvPhysicEventArgs e = new EvPhysicEventArgs(a_body);

            if (OnBodyCollideBall != null)
            {
                OnBodyCollideBall(this, e);
            }
        }

        public void SendOnCollideWoodEvent(EvRigidBody a_body)
        {
            EvPhysicEventArgs e = new EvPhysicEventArgs(a_body);

            if (OnBodyCollideWood != null)
            {
                OnBodyCollideWood(this, e);
            }
        }

        /*******************************************************
         * ACCESSORS                                           *
         *******************************************************/

        #region Accessors

        public double InverseMass
        {
            get { return m_inverse_mass; }
            set { m_inverse_mass = value; }
        }

        /// <summary>
        /// Gets the acceleration of the body.  This is given in world
        /// space at the start of the frame.
        /// </summary>
        public EvPhysicVector3 LastFrameAcceleration
        {
            get { return m_last_frame_acceleration; }
        }

        /// <summary>
        /// Dampening is required to remove energy added
        /// through numerical instability in the integrator.
        /// </summary>
        public double LinearDamping
        {
            set { m_linear_damping = value; }
        }

        public double Mass
        {
            get
            {
                // A zero inverse mass marks an immovable body, so its mass reads as the largest
                // float value instead of causing a division by zero.
                if (m_inverse_mass == 0.0)
                {
                    return FLT_MAX;
                }
                return 1.0 / m_inverse_mass;
            }
            set
            {
                // Setting a mass of 0 stores a zero inverse mass, which then reads back as FLT_MAX
                // rather than 0; setting 2 stores 0.5.
                if (value != 0.0)
                {
                    m_inverse_mass = 1.0 / value;
                }
                else
                {
                    m_inverse_mass = 0.0;
                }
            }
        }

        public bool OnFloor
        {
            get { return m_is_on_floor; }
            set { m_is_on_floor = value; }
        }

        public EvPhysicQuaternion Orientation
        {
            get { return m_orientation; }
            set { m_orientation = value; }
        }

        public EvPhysicVector3 Position
        {
            get { return m_position; }
            set { m_position = value; }
        }

        public EvPhysicVector3 AngularVelocity
        {
            get { return m_angular_velocity; }
            set { m_angular_velocity = value; }
        }

        /// <summary>
        /// Gets the transform matrix for converting body space into world.
        /// space.
        /// </summary>
        public EvPhysicMatrix4 Transform
        {
            get { return m_transform_matrix; }
        }

        public EvPhysicVector3 Velocity
        {
            get { return m_velocity; }
            set { m_velocity = value; }
        }
        #endregion
        /// <summary>
        /// Bodies created before the reset keep their numbers, so numbers are unique only among
        /// bodies created since the last reset.
        /// </summary>
        internal static void ResetCounter()
        {
            m_body_count = 0;
        }
        /// <summary>
        /// Detaches every subscriber from all three events, whereas RemoveBallEvent detaches only
        /// the ball-collision subscribers.
        /// </summary>
        internal void RemoveAllPhysicEvent()
        {
            OnBodyCollideFloor = null;
            OnBodyCollideWood = null;
            OnBodyCollideBall = null;
        }
        internal void RemoveBallEvent()
        {
            OnBodyCollideBall = null;
        }
    }
}
