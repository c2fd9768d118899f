using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Evolution.EvInput;

namespace Evolution.EvPhysics
{
    /// <summary>
    /// Class to simulate the world of the Physic core
    /// </summary>
    public class EvPhysicWorld
    {
        #region Correction directives
        private EvContactsResolver m_resolver;
        /// <summary>
        /// Static, so every new world resizes the contact array that all worlds share.
        /// </summary>
        private static uint m_max_contacts;
        public static EvContacts[] m_contacts;
        /// <summary>
        /// Static and public, so a change here applies to every world.
        /// </summary>
        public static double m_sleep_epsilon = 30;
        #endregion

        #region Public directives
        // MIN value of velocity wanted to move a body in game.
        public const double VELOCITY_LIMIT = 0.01f;
        // Size of each block in the world, this value can be edit according to your needs.
        public const double BLOCKSIZE = 20f;
        #endregion
        
        private EvCollisionData m_collision_data = new EvCollisionData();


        public List<EvCollisionBox> m_boxes_list = new List<EvCollisionBox>();
        public List<EvCollisionSphere> m_balls_list = new List<EvCollisionSphere>();

        private EvGravity m_gravity = new EvGravity();
        private EvAttractBodyForce m_attractor_force = new EvAttractBodyForce();
        private EvFloorDrag m_drag_on_floor_force = new EvFloorDrag();
        private EvFloorDrag m_drag_on_floor_force_heavy_ball = new EvFloorDrag();
        private EvRepulseBodyForce m_repulse_body_force = new EvRepulseBodyForce();

        private bool m_game_paused = false;
        private bool m_auto_pause = false;

        private bool m_draw_primitives = false;
        private FillMode m_fill_mode = FillMode.Solid;

        /// <summary>
        /// Floor friction and restitution are copied into the collision data each step, so setting
        /// them takes effect on the next step.
        /// </summary>
        private double m_plane_friction = 0.4f;
        private double m_plane_restitution = -0.5f;

        private EvForceManager m_forces_manager = new EvForceManager();

        #region Constructor/destructor

        /// <summary>
        /// Constructor of the pseudo physic engine
        /// </summary>
        /// <param name="a_max_contacts_count">maximum of simulated contacs</param>
        public EvPhysicWorld(uint a_max_contacts_count)
        {
            m_max_contacts = a_max_contacts_count;
            // Fixed size; GenerateContacts stops adding contacts once this capacity is used up.
            m_contacts = new EvContacts[m_max_contacts];

            // The resolver gets eight times the contact capacity. With 100 contacts that is 800.
            m_resolver = new EvContactsResolver(m_max_contacts * 8, VELOCITY_LIMIT, VELOCITY_LIMIT);

            // The heavy-ball drag starts at ten times the normal drag coefficient read at
            // construction. Later changes to DragOnFloor do not carry over.
            m_drag_on_floor_force_heavy_ball.FrictionCoefficient = m_drag_on_floor_force.FrictionCoefficient * 10;
        }

        #endregion

        /// <summary>
        /// Config force on rigidbody mass
        /// </summary>
        /// <param name="a_body">rigidbody to affect</param>
        /// <param name="a_force">force to apply</param>
        public void AddForceOnBody(EvRigidBody a_body, IEvForce a_force)
        {
            m_forces_manager.Add(a_body, a_force);
        }

        /// <summary>
        /// Release memory for each body
        /// </summary>
        public void Dispose()
        {
            foreach (EvCollisionSphere sphere in m_balls_list)
            {
                sphere.Dispose();
            }
            foreach (EvCollisionBox box in m_boxes_list)
            {
                box.Dispose();
            }
        }

        /// <summary>
        /// Generate collision contact
        /// </summary>
        void GenerateContacts()
        {
            EvCollisionPlane floorCollisionPlane = new EvCollisionPlane();
            floorCollisionPlane.m_normal = EvPhysicVector3.UP;    // Y-axis 
            floorCollisionPlane.m_offset = 0; // On floor
            // Resetting with the capacity clears last step's contacts; the fixed friction,
            // restitution and tolerance then apply to every contact made this step.
            m_collision_data.Reset(m_max_contacts);
            m_collision_data.m_friction = m_plane_friction;
            m_collision_data.m_restitution = m_plane_restitution;
            m_collision_data.m_tolerance = 0.1f;

            for (int i = 0; i < m_balls_list.Count; ++i)
            {
                // Detection stops as soon as the contact buffer is full, so later balls and walls
                // get no contacts that step. Order in m_balls_list sets priority.
                if (!m_collision_data.HasMoreContacts())
                    return;

                if (m_balls_list[i].Activated)
                {
                    // Check ball collision with ground
                    EvCollisionDetector.SphereAndHalfSpace(m_balls_list[i], floorCollisionPlane, ref m_collision_data);

                    // Check ball collision with each other ball
                    for (int j = i + 1; j < m_balls_list.Count; j++)
                    {
                        if (!m_collision_data.HasMoreContacts())
                            return;

                        if (m_balls_list[j].Activated)
                        {
                            EvCollisionDetector.SphereAndSphere(m_balls_list[i], m_balls_list[j], ref m_collision_data);
                        }
                    }

                    // Check ball collision with each wall.
                    for (int j = 0; j < m_boxes_list.Count; ++j)
                    {
                        if (!m_collision_data.HasMoreContacts())
                            return;

                        if (m_boxes_list[j].Activated)
                        {
                            EvCollisionDetector.BoxAndSphere(m_balls_list[i], m_boxes_list[j], ref m_collision_data);
                        }
                    }
                }
            }
        }

        // Get max contact count
        public uint ContactCount
        {
            get { return m_collision_data.m_contacts_count; }
        }

        // Get Force
        public EvAttractBodyForce AttractorForce
        {
            get { return m_attractor_force; }
        }

        // Get Force
        public EvFloorDrag DragOnFloor
        {
            get { return m_drag_on_floor_force; }
        }

        // Get Force
        public EvFloorDrag DragOnFloorHeavyBall
        {
            get { return m_drag_on_floor_force_heavy_ball; }
        }

        // Get Gravity status
        public EvGravity Gravity
        {
            get { return m_gravity; }
        }

        // Get Force
        public EvRepulseBodyForce RepulseBodyForce
        {
            get { return m_repulse_body_force; }
        }

        /// <summary>
        /// Set the game on pause
        /// </summary>
        public bool Pause
        {
            set { m_game_paused = value; }
        }

        public double PlaneFriction
        {
            set { m_plane_friction = value; }
        }

        public double PlaneResitution
        {
            set { m_plane_restitution = value; }
        }


        /// <summary>
        /// Show the collision volume for debug purpose
        /// </summary>
        public void RenderDebug()
        {
        }

        /// <summary>
        /// Bodies are disposed before the lists are cleared, and the body counter is reset so
        /// numbering restarts for the next set.
        /// </summary>
        public void RemoveAllBodies()
        {
            foreach (EvCollisionSphere sphere in m_balls_list)
            {
                sphere.Dispose();
            }
            m_balls_list.Clear();
            foreach (EvCollisionBox box in m_boxes_list)
            {
                box.Dispose();
            }
            m_boxes_list.Clear();
            EvRigidBody.ResetCounter();
        }

        /// <summary>
        /// Remove all forces on rigidbody
        /// </summary>
        /// <param name="a_body">rigidbody where forces are applied</param>
        public void RemoveAllForcesOnBody(EvRigidBody a_body)
        {
            m_forces_manager.RemoveForcesOnBody(a_body);
        }

        /// <summary>
        /// Run the pseudo-physic simulation and check input event
        /// </summary>
        /// <param name="a_delta_time">The time passed since the last call</param>
        public void RunPhysic(double a_delta_time)
        {

            // Keyboard debug keys: P toggles pause, O runs a single step and pauses again, D
            // cycles solid, wireframe and off.
            if (EvKeyboard.IsJustPressed(Keys.P))
            {
                m_game_paused = !m_game_paused;
            }
            // IsPressed, not IsJustPressed, so holding O flips auto-pause every frame.
            if (EvKeyboard.IsPressed(Keys.O))
            {
                m_auto_pause = !m_auto_pause;
                m_game_paused = false;
            }
            if (EvKeyboard.IsJustPressed(Keys.D))
            {
                if (m_draw_primitives)
                {
                    if (m_fill_mode == FillMode.Solid)
                    {
                        m_fill_mode = FillMode.WireFrame;
                    }
                    else
                    {
                        m_draw_primitives = false;
                    }
                }
                else
                {
                    m_draw_primitives = true;
                    m_fill_mode = FillMode.Solid;
                }
            }

            // Runs whole 4 ms steps only. A leftover under 4 ms is dropped, not carried over: a 10
            // ms frame gives 2 steps and loses 2 ms.
            if (!m_game_paused)
            {
                // Always use fixed timer step, Use the delta time to compute the 
                while (a_delta_time >= 0.004)
                {
                    StepPhysics(0.004); //Physic FPS : about 250
                    a_delta_time -= 0.004;
                }
            }
            // Set after stepping, so auto-pause lets exactly one frame of simulation through.
            if (m_auto_pause)
            {
                m_game_paused = true;
                m_auto_pause = false;
            }
        }

        /// <summary>
        /// Run the pseudo-physic simulation
        /// </summary>
        /// <param name="a_dtime">The time passed since the last call</param>
        public void StepPhysics(double a_dtime)
        {
            // A zero or negative step does nothing.
            if (a_dtime <= 0.0f)
                return;

            // Cap the time to avoid any problems with very big steps, as force and torque accumulate
            // the integration is not very well.
            if (a_dtime > 0.05f)
                a_dtime = 0.05f;

            // Forces are added before integration; accumulators are cleared right after so forces
            // act for one step only.
            m_forces_manager.UpdateForces(a_dtime);

            foreach (EvCollisionBox box in m_boxes_list)
            {
                // Inactive bodies still clear accumulators and recompute internals, so they hold
                // no stale force when activated again.
                if (box.Activated)
                    box.m_body.Integrate(a_dtime);

                box.m_body.ClearAccumulators();

                box.CalculateInternals();
            }

            foreach (EvCollisionSphere ball in m_balls_list)
            {
                if (ball.Activated)
                    ball.m_body.Integrate(a_dtime);

                ball.m_body.ClearAccumulators();

                ball.CalculateInternals();
            }

            // Detect collision and add next into thecontacts data array.
            GenerateContacts();

            // Resolve Contact added by Generate Contacts methods.
            m_resolver.ResolveContacts(m_contacts,
                                     m_collision_data.m_contacts_count,
                                     a_dtime);
        }

        /// <summary>
        /// Get the seplee epsylon value
        /// </summary>
        public static double SleepEpsilon
        {
            get { return m_sleep_epsilon; }
        }
    }
}
