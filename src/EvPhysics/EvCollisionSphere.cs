/*
 * Defines box and sphere collision shapes. Each creates its own rigid body and fills it through
 * SetState with position, orientation, velocity, mass, an inertia tensor for the shape, damping
 * and surface values. Both finish by deriving the body's data and then calling CalculateInternals,
 * in that order, so the cached collision transform matches the new state.
 */
namespace Evolution.EvPhysics
{
    using System;


    public class EvCollisionBox : EvCollisionPrimitive
    {
        public EvPhysicVector3 halfSize;

        public EvCollisionBox()
        {
            m_body = new EvRigidBody();
        }

        public void SetState(EvPhysicVector3 position, EvPhysicQuaternion orientation,
            EvPhysicVector3 extents, EvPhysicVector3 velocity, double mass)
        {
            m_body.Position = position;
            m_body.Orientation = orientation;
            m_body.Velocity = velocity;

            halfSize = extents;

            m_body.Mass = mass;
            EvPhysicMatrix3 tensor = new EvPhysicMatrix3();
            // Box inertia comes from the half-extents and the mass; the box starts awake with
            // friction 1 and restitution -1, both fixed here rather than passed in.
            tensor.SetBlockInertiaTensor(halfSize, mass);
            m_body.InertiaTensor = tensor;

            m_body.LinearDamping = 1;
            m_body.AngularDamping = 0.8f;
            m_body.ClearAccumulators();
            m_body.Awake = true;

            m_friction = 1.0f;
            m_restitution = -1.0f;

            m_body.CalculateDerivedData();
            CalculateInternals();
        }
    }

    public class EvCollisionSphere : EvCollisionPrimitive
    {
        public double m_radius;

        public EvCollisionSphere()
        {
            m_body = new EvRigidBody();
        }

        public void SetState(double mass, double radius,
            EvPhysicVector3 position, EvPhysicQuaternion orientation,
            EvPhysicVector3 velocity,
            double a_linear_damping,
            double a_friction, double a_restitution)
        {
            m_body.Position = position;
            m_body.Orientation = orientation;
            m_body.Velocity = velocity;

            m_radius = radius;

            m_body.Mass = mass;
            EvPhysicMatrix3 tensor = new EvPhysicMatrix3();
            // Solid-sphere inertia of 2/5 m r² on each axis; mass 2 and radius 0.5 give 0.2.
            double val = 0.4f * mass * radius * radius;
            tensor.SetInertiaTensorCoeffs(val, val, val);
            m_body.InertiaTensor = tensor;

            m_body.LinearDamping = a_linear_damping;
            m_body.AngularDamping = 0.8f;
            m_body.ClearAccumulators();
            // Unlike the box, a sphere starts asleep.
            m_body.Awake = false;
            m_body.CalculateDerivedData();

            m_friction = a_friction;
            m_restitution = a_restitution;

            CalculateInternals();
        }

        public void SetRandom(double mass, double radius, int coeff)
        {
            // Seeding with coeff makes the same coeff always produce the same sphere; the position
            // components fall in [0,15r), [0,10r) and [0,25r), and the velocity components in
            // [0,25).
            Random rnd = new Random(coeff);
            SetState(mass, radius, new EvPhysicVector3(
                rnd.NextDouble() * radius * 15,
                rnd.NextDouble() * radius * 10,
                rnd.NextDouble() * radius * 25),
                EvPhysicQuaternion.IDENTITY,
                new EvPhysicVector3(rnd.NextDouble() * 25, rnd.NextDouble() * 25, rnd.NextDouble() * 25),
                0.95f, 0.7f, 0.5f);
        }
    }
}
