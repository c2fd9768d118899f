/*
 * Simulates one ball on the field as a physics sphere tied to a rendered model, a set of optional
 * particle emitters and 3D sound cues. The jack is also an instance of this class, as Reset's mass
 * check shows. Init builds the collision sphere and emitters, Reset returns the ball to a start
 * position and hooks the floor, wall and ball collision handlers, and AddSpeed launches it. Each
 * Update copies the body transform into the model, drives the emitters and advances a per-ball
 * magic state machine that starts and stops the attract, magnet, repulse, explosive, heavy and big
 * effects. Those effects act through force objects held by Evolution.PhysicWorld, and CompareTo
 * ranks balls by gap to a static jack position shared by all balls.
 */
namespace Evolution.EvGame
{
    using global::Evolution.EvCameras;
    using global::Evolution.EvGraphics;
    using global::Evolution.EvGraphics.EvParticles;
    using global::Evolution.EvGame.EvParty;
    using EvolvA;
    using global::Evolution.EvPhysics;
    using global::Evolution.EvSound;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// IComparable lets an array of balls be sorted nearest-to-jack first, and EvIAudioEmitter lets
    /// Play3DCue place sounds at the ball through the explicit members near the end of the class.
    /// </summary>
    internal class EvBall : IComparable, EvIAudioEmitter
    {
        /// <summary>
        /// Compared against linear speed plus angular speed together, not each one alone, so a ball
        /// that slides without spinning can still count as moving.
        /// </summary>
        private const float VELOCITY_THRESHOLD = 0.1f;
        public const float BIG_BALL_MASS_FACTOR = 2f;
        /// <summary>
        /// Mass Reset gives every ball but the jack, which gets 0.0025. The super-heavy state mass
        /// of 0.0315 is 4.5 times this value and the mega-big mass of 0.014 is twice it, matching
        /// the two mass factor constants above.
        /// </summary>
        public const float MASS = 0.007f;
        public const float MAGIC_HEAVY_MASS_FACTOR = 4.5f;
        public const float DEFAULT_SCALE = 2f;
        public const float REAL_SIZE_SCALE = 1f;
        /// <summary>
        /// Multiplies the current scale factor rather than replacing it, so a mega-big ball is 7.6
        /// times model size in the default mode (2 × 3.8) and 3.8 times in real-size mode.
        /// </summary>
        public const float MAGIC_BIG_SCALE = 3.8f;
        /// <summary>
        /// Durations here are seconds that UpdateMagicBallProperties counts down from the game
        /// timer's elapsed time.
        /// </summary>
        private const float MAGIC_ATTRACT_JACK_DURATION = 4f;
        private const float MAGIC_ATTRACT_JACK_POWER = 280f;
        private const float MAGIC_MAGNET_DURATION = 3f;
        private const float MAGIC_MAGNET_DISTANCE_LIMIT = 350f;
        private const float MAGIC_MAGNET_POWER = 130f;
        private const float MAGIC_EXPLOSIVE_FORCE = 500f;
        private const float MAGIC_REPULSOR_DISTANCE_LIMIT = 175f;
        private const float MAGIC_REPULSOR_POWER = 75f;
        private const float MAGIC_REPULSOR_DURATION = 3f;
        /// <summary>
        /// The explosive push on each ball is divided by its distance times this coefficient, so
        /// farther balls get a weaker push.
        /// </summary>
        private const float MAGIC_FORCE_DISTANCE_COEFFICIENT = 3.8f;
        /// <summary>
        /// These four heavy values and the four explosive values below go straight to
        /// EvCameraManager.StartCameraShake, the heavy set on a super-heavy ball's first floor
        /// contact and the explosive set on each detonation.
        /// </summary>
        private const float SHAKE_HEAVY_DURATION = 1f;
        private const float SHAKE_HEAVY_AMPLITUDE = 10f;
        private const float SHAKE_HEAVY_PULSATION = 30f;
        private const float SHAKE_HEAVY_DEADENING = 3f;
        private const float SHAKE_EXPLOSIVE_DURATION = 2.5f;
        private const float SHAKE_EXPLOSIVE_AMPLITUDE = 25f;
        private const float SHAKE_EXPLOSIVE_PULSATION = 50f;
        private const float SHAKE_EXPLOSIVE_DEADENING = 3.5f;
        /// <summary>
        /// Set only by Init; almost every member reads the body or radius through it, so Init must
        /// run before any other call except the constructor.
        /// </summary>
        private EvCollisionSphere m_collision_sphere;
        private EvParticlesEmitter m_jack_arrow;
        private EvParticlesEmitter m_ground_contact_emitter;
        private EvParticlesEmitter m_wood_contact_emitter;
        private EvParticlesEmitter m_invisible_contact_emitter;
        /// <summary>
        /// Where the ball vanished, stored both by an invisible-wall contact and by
        /// RemoveFromField.
        /// </summary>
        private Vector3 m_invisible_contact_position;
        private EvParticlesEmitter m_trail_emitter;
        private EvParticlesEmitter m_team_ball_emitter;
        private EvParticlesEmitter m_team_big_ball_emitter;
        private EvParticlesEmitter m_ball_collision_emitter;
        private EvParticlesEmitter m_ball_point_emitter;
        private EvParticlesEmitter m_big_ball_point_emitter;
        private EvParticlesEmitter m_big_ball_hand_emitter;
        /// <summary>
        /// Static, so one value is shared by all balls; CompareTo reads it, so the JackPosition
        /// setter must be called before sorting.
        /// </summary>
        private static Vector3 m_jack_position;
        private Cue m_magic_ball_sound_cue;
        /// <summary>
        /// Seconds left for the running magic effect. UpdateMagicBallProperties lowers it every
        /// frame even with no magic active, so it may go far below zero; the Stop methods set it to
        /// -1.
        /// </summary>
        private float m_magic_ball_duration;
        /// <summary>
        /// True between the start and the stop of a timed magic effect. Together with the duration,
        /// it keeps each effect from starting twice or stopping before it has begun.
        /// </summary>
        private bool m_magic_ball_effect_started;
        private EvParticlesEmitter m_magic_attract_pig_emitter;
        /// <summary>
        /// Bodies this ball has already touched, so each pair plays its collision sound and
        /// particles once until ResetContactsList clears the list.
        /// </summary>
        private List<EvRigidBody> m_last_contacts_list = new List<EvRigidBody>();
        private EvParticlesEmitter m_magic_attract_pig_hand_emitter;
        private EvParticlesEmitter m_magic_explosive_emitter;
        private EvParticlesEmitter m_magic_explosive_emitter_hand;
        private EvParticlesEmitter m_magic_magnetic_emitter;
        private EvParticlesEmitter m_magic_magnetic_emitter_hand;
        private EvParticlesEmitter m_magic_repulsive_emitter;
        private EvParticlesEmitter m_magic_repulsive_emitter_hand;
        private EvParticlesEmitter m_magic_heavy_emitter;
        private EvParticlesEmitter m_magic_heavy_emitter_hand;
        private EvModel m_model;
        /// <summary>
        /// Multiplies the model radius for both rendering and the collision radius; Reset sets it
        /// from the game mode and the mega-big effect enlarges it.
        /// </summary>
        private float m_scale_factor = DEFAULT_SCALE;
        private float m_friction = 0.005f;
        private bool m_out_of_bounds;
        private bool m_invisible_collision;
        private EvParty.EvParty m_party;
        /// <summary>
        /// int.MaxValue until Init assigns a team; the magnet and repulsor compare team numbers to
        /// choose which balls they affect.
        /// </summary>
        private int m_team_number = 0x7fffffff;
        /// <summary>
        /// MAGIC_BALL_LAST_ELT is the value Init, Reset and every Stop method store when no magic
        /// applies, so the switch statements that test the type do nothing for it.
        /// </summary>
        private EvMagicBallLotery.EvMagicBallType m_magic_ball_type = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
        private float m_restitution = 0.99f;
        private float m_linear_damping = 0.99f;

        /// <summary>
        /// Only loads the model; the ball has no physics body until Init is called.
        /// </summary>
        public EvBall(string a_model_name, ContentManager a_content_manager)
        {
            this.m_model = new EvModel(a_model_name, false, a_content_manager);
        }

        /// <summary>
        /// Wakes the body before adding velocity so the physics step moves it, and marks the sphere
        /// Activated, which Update needs before it drives the trail, arrow, team and point
        /// emitters. The trail starts at the body's physics position, because the model position
        /// only catches up on the next Update.
        /// </summary>
        public void AddSpeed(Vector3 speed, Vector3 an_angular_speed)
        {
            this.m_collision_sphere.m_body.Awake = true;
            this.m_collision_sphere.m_body.AddVelocity(new EvPhysicVector3(speed.X, speed.Y, speed.Z));
            this.m_collision_sphere.m_body.AddAngularVelocity(new EvPhysicVector3(an_angular_speed.X, an_angular_speed.Y, an_angular_speed.Z));
            this.m_collision_sphere.Activated = true;
            if (this.m_trail_emitter != null)
            {
                this.m_trail_emitter.Start(new Vector3((float) this.m_collision_sphere.m_body.Position.X, (float) this.m_collision_sphere.m_body.Position.Y, (float) this.m_collision_sphere.m_body.Position.Z));
            }
        }

        /// <summary>
        /// Adds gravity and floor drag each time it is called. The Stop methods call
        /// RemoveAllForces first and then this method to return the affected balls to normal
        /// motion. A super-heavy ball gets the extra heavy-ball drag again here, so it keeps that
        /// drag after such a reset.
        /// </summary>
        public void AddRegularForces()
        {
            Evolution.PhysicWorld.AddForceOnBody(this.m_collision_sphere.m_body, Evolution.PhysicWorld.Gravity);
            Evolution.PhysicWorld.AddForceOnBody(this.m_collision_sphere.m_body, Evolution.PhysicWorld.DragOnFloor);
            if (this.m_magic_ball_type == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_SUPER_HEAVY)
            {
                Evolution.PhysicWorld.AddForceOnBody(this.m_collision_sphere.m_body, Evolution.PhysicWorld.DragOnFloorHeavyBall);
            }
        }

        /// <summary>
        /// Ranks by the gap between surfaces, centre distance to the jack minus the jack's radius
        /// plus the ball's radius. Example: a ball of radius 2 at distance 10 from a jack of radius
        /// 1 has gap 7 and sorts before a ball of radius 1 at distance 9, which has gap 7.5. Equal
        /// gaps return 1, never 0, and the argument is cast to EvBall without a type check.
        /// </summary>
        public int CompareTo(object obj)
        {
            EvBall ball = (EvBall) obj;
            if ((Vector3.Distance(m_jack_position, this.Position) - (this.m_party.Jack.Radius + this.Radius)) < (Vector3.Distance(m_jack_position, ball.Position) - (this.m_party.Jack.Radius + ball.Radius)))
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Linear search over the party's field array, skipping empty slots. It returns null when
        /// the body is a wall, the floor or any body not listed there.
        /// </summary>
        private EvBall FindBallOnFieldWithThisBody(EvRigidBody a_body)
        {
            EvBall[] ballsOnField = this.m_party.GetBallsOnField();
            foreach (EvBall ball in ballsOnField)
            {
                if ((ball != null) && (ball.Body == a_body))
                {
                    return ball;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps friction and restitution for later SetState calls, then asks
        /// Evolution.AddPhysicObject for a sphere whose radius is model radius times the current
        /// scale factor. Each particle system argument may be null; an emitter is built only for
        /// those given, which is why every later use checks for null. Party, team and flags are
        /// reset, and the magic type returns to the no-magic value.
        /// </summary>
        public void Init(double a_mass, Vector3 a_position, Quaternion an_orientation, EvParticlesSystem a_ground_contact_system, EvParticlesSystem a_wood_contact_system, EvParticlesSystem a_trail_contact, EvParticlesSystem a_jack_arrow, EvParticlesSystem a_team_system, EvParticlesSystem a_collision_system, EvParticlesSystem a_point_system, EvParticlesSystem an_invisible_contact_system, EvParticlesSystem a_magic_attract_pig_emitter, EvParticlesSystem a_magic_magnetic_emitter, EvParticlesSystem a_magic_explosive_emitter, EvParticlesSystem a_magic_repulsive_emitter, EvParticlesSystem a_magic_heavy_emitter, EvParticlesSystem a_big_ball_point_system, EvParticlesSystem a_team_big_ball_system, EvParticlesSystem a_big_ball_hand_system, EvParticlesSystem a_magic_attract_pig_hand_system, EvParticlesSystem a_magic_explosive_hand_system, EvParticlesSystem a_magic_magnetic_hand_system, EvParticlesSystem a_magic_repulsive_hand_system, EvParticlesSystem a_magic_heavy_hand_system, EvParty.EvParty a_party, int a_team_number, float a_friction, float a_restitution)
        {
            this.m_friction = a_friction;
            this.m_restitution = a_restitution;
            EvPhysicVector3 ang_velocity = new EvPhysicVector3();
            // The same zero vector is passed for both vector arguments of AddPhysicObject.
            this.m_collision_sphere = Evolution.AddPhysicObject(a_mass, ((double) this.m_model.Radius) * this.m_scale_factor, new EvPhysicVector3(a_position.X, a_position.Y, a_position.Z), new EvPhysicQuaternion(an_orientation.W, an_orientation.X, an_orientation.Y, an_orientation.Z), ang_velocity, false, ang_velocity, m_linear_damping, m_friction, m_restitution);
            this.m_party = a_party;
            this.m_out_of_bounds = false;
            this.m_invisible_collision = false;
            this.m_team_number = a_team_number;
            this.m_magic_ball_type = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            if (a_jack_arrow != null)
            {
                this.m_jack_arrow = new EvParticlesEmitter(a_jack_arrow);
            }
            if (a_ground_contact_system != null)
            {
                this.m_ground_contact_emitter = new EvParticlesEmitter(a_ground_contact_system);
            }
            if (a_wood_contact_system != null)
            {
                this.m_wood_contact_emitter = new EvParticlesEmitter(a_wood_contact_system);
            }
            if (an_invisible_contact_system != null)
            {
                this.m_invisible_contact_emitter = new EvParticlesEmitter(an_invisible_contact_system);
            }
            if (a_trail_contact != null)
            {
                this.m_trail_emitter = new EvParticlesEmitter(a_trail_contact);
            }
            if (a_team_system != null)
            {
                this.m_team_ball_emitter = new EvParticlesEmitter(a_team_system);
            }
            if (a_team_big_ball_system != null)
            {
                this.m_team_big_ball_emitter = new EvParticlesEmitter(a_team_big_ball_system);
            }
            if (a_collision_system != null)
            {
                this.m_ball_collision_emitter = new EvParticlesEmitter(a_collision_system);
            }
            if (a_point_system != null)
            {
                this.m_ball_point_emitter = new EvParticlesEmitter(a_point_system);
            }
            if (a_big_ball_point_system != null)
            {
                this.m_big_ball_point_emitter = new EvParticlesEmitter(a_big_ball_point_system);
            }
            if (a_big_ball_hand_system != null)
            {
                this.m_big_ball_hand_emitter = new EvParticlesEmitter(a_big_ball_hand_system);
            }
            if (a_magic_attract_pig_emitter != null)
            {
                this.m_magic_attract_pig_emitter = new EvParticlesEmitter(a_magic_attract_pig_emitter);
            }
            if (a_magic_attract_pig_hand_system != null)
            {
                this.m_magic_attract_pig_hand_emitter = new EvParticlesEmitter(a_magic_attract_pig_hand_system);
            }
            if (a_magic_magnetic_emitter != null)
            {
                this.m_magic_magnetic_emitter = new EvParticlesEmitter(a_magic_magnetic_emitter);
            }
            if (a_magic_magnetic_hand_system != null)
            {
                this.m_magic_magnetic_emitter_hand = new EvParticlesEmitter(a_magic_magnetic_hand_system);
            }
            if (a_magic_explosive_emitter != null)
            {
                this.m_magic_explosive_emitter = new EvParticlesEmitter(a_magic_explosive_emitter);
            }
            if (a_magic_explosive_hand_system != null)
            {
                this.m_magic_explosive_emitter_hand = new EvParticlesEmitter(a_magic_explosive_hand_system);
            }
            if (a_magic_repulsive_emitter != null)
            {
                this.m_magic_repulsive_emitter = new EvParticlesEmitter(a_magic_repulsive_emitter);
            }
            if (a_magic_repulsive_hand_system != null)
            {
                this.m_magic_repulsive_emitter_hand = new EvParticlesEmitter(a_magic_repulsive_hand_system);
            }
            if (a_magic_heavy_emitter != null)
            {
                this.m_magic_heavy_emitter = new EvParticlesEmitter(a_magic_heavy_emitter);
            }
            if (a_magic_heavy_hand_system != null)
            {
                this.m_magic_heavy_emitter_hand = new EvParticlesEmitter(a_magic_heavy_hand_system);
            }
        }

        /// <summary>
        /// Example: 0.06 linear plus 0.03 angular gives 0.09, below the 0.1 threshold, so the ball
        /// counts as stopped. The magic state machine uses this to start the attract and magnet
        /// effects and to end the repulsor.
        /// </summary>
        public bool IsStopped()
        {
            EvPhysicVector3 velocity = this.m_collision_sphere.m_body.Velocity;
            if ((velocity.Magnitude() + this.m_collision_sphere.m_body.AngularVelocity.Magnitude()) < VELOCITY_THRESHOLD)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares references only; called from OnCollideBall to skip partners already handled.
        /// </summary>
        private bool IsBodyInList(EvRigidBody a_body)
        {
            foreach (EvRigidBody body in this.m_last_contacts_list)
            {
                if (body == a_body)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears every force on this body, gravity and drag included, so callers re-add
        /// AddRegularForces when the ball should keep moving normally.
        /// </summary>
        private void RemoveAllForces()
        {
            Evolution.PhysicWorld.RemoveAllForcesOnBody(this.m_collision_sphere.m_body);
        }

        /// <summary>
        /// Marks the ball out of bounds and deactivates its sphere, which together hide it in
        /// Render and pause the Activated-gated emitters in Update. When an invisible-wall contact
        /// already happened, that handler has already played the burst and sound and stopped the
        /// emitters, so this method skips them to avoid playing them twice.
        /// </summary>
        public void RemoveFromField()
        {
            this.m_out_of_bounds = true;
            this.m_collision_sphere.Activated = false;
            if (!this.m_invisible_collision)
            {
                if (this.m_invisible_contact_emitter != null)
                {
                    this.m_invisible_contact_emitter.Start(this.Position);
                }
                this.m_invisible_contact_position = this.Position;
                this.PlayOutSound();
                if (this.m_team_ball_emitter != null)
                {
                    this.m_team_ball_emitter.Stop(true);
                }
                if (this.m_team_big_ball_emitter != null)
                {
                    this.m_team_big_ball_emitter.Stop();
                }
                if (this.m_trail_emitter != null)
                {
                    this.m_trail_emitter.Stop(true);
                }
                if (this.m_magic_heavy_emitter != null)
                {
                    this.m_magic_heavy_emitter.Stop();
                }
            }
        }

        /// <summary>
        /// Either flag hides the ball, so an out-of-bounds or invisibly blocked ball stays in the
        /// physics world but is not drawn.
        /// </summary>
        public void Render()
        {
            if ((!this.m_out_of_bounds) && (!this.m_invisible_collision))
            {
                this.m_model.Render(this.m_scale_factor);
            }
        }

        /// <summary>
        /// Removes the ball handler before adding it again so only one subscription exists, then
        /// clears the list so later contacts play their sounds again.
        /// </summary>
        public void ResetContactsList()
        {
            this.m_last_contacts_list.Clear();
            this.m_collision_sphere.m_body.RemoveBallEvent();
            this.m_collision_sphere.m_body.OnBodyCollideBall += new EvRigidBody.PhysicEventHandler(this.OnCollideBall);
        }

        /// <summary>
        /// Clears all state from the previous throw: flags, magic type, contact list and forces. It
        /// picks the scale for the game mode and gives the jack 0.0025 mass instead of MASS, then
        /// rebuilds the sphere at the start position with identity orientation. The sphere is left
        /// inactive until AddSpeed launches it.
        /// </summary>
        public void Reset(Vector3 a_start_position)
        {
            this.m_out_of_bounds = false;
            this.m_invisible_collision = false;
            this.m_magic_ball_type = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            this.m_last_contacts_list.Clear();
            this.RemoveAllForces();
            if (Evolution.ScreenManager.PartyGlobal.m_game_mode == EvPartyGlobal.EvPartyGameMode.RealSize)
            {
                this.m_scale_factor = REAL_SIZE_SCALE;
            }
            else
            {
                this.m_scale_factor = DEFAULT_SCALE;
            }
            double a_mass = MASS;
            if (this.Body == this.m_party.Jack.Body)
            {
                a_mass = 0.0025f;
            }
            this.m_collision_sphere.SetState(a_mass, ((double) this.m_model.Radius) * this.m_scale_factor, new EvPhysicVector3(a_start_position.X, a_start_position.Y, a_start_position.Z), EvPhysicQuaternion.IDENTITY, EvPhysicVector3.ZERO, m_linear_damping, m_friction, m_restitution);
            this.m_collision_sphere.Activated = false;
            // All event handlers are removed first so the three subscriptions below are not
            // doubled. The floor and wall handlers unsubscribe themselves on their first hit, so
            // this method is what re-arms them for the next throw.
            this.m_collision_sphere.m_body.RemoveAllPhysicEvent();
            this.m_collision_sphere.m_body.OnBodyCollideFloor += new EvRigidBody.PhysicEventHandler(this.OnCollideFloor);
            this.m_collision_sphere.m_body.OnBodyCollideWood += new EvRigidBody.PhysicEventHandler(this.OnCollideWalls);
            this.m_collision_sphere.m_body.OnBodyCollideBall += new EvRigidBody.PhysicEventHandler(this.OnCollideBall);
            // Copies the new body transform into the model at once, so Position and rendering show
            // the start position before the first physics step.
            this.Update();
        }

        /// <summary>
        /// Stops every emitter with false, unlike several calls elsewhere that pass true or no
        /// argument.
        /// </summary>
        public void ResetEmitters()
        {
            if (this.m_ground_contact_emitter != null)
            {
                this.m_ground_contact_emitter.Stop(false);
            }
            if (this.m_trail_emitter != null)
            {
                this.m_trail_emitter.Stop(false);
            }
            if (this.m_wood_contact_emitter != null)
            {
                this.m_wood_contact_emitter.Stop(false);
            }
            if (this.m_invisible_contact_emitter != null)
            {
                this.m_invisible_contact_emitter.Stop(false);
            }
            if (this.m_jack_arrow != null)
            {
                this.m_jack_arrow.Stop(false);
            }
            if (this.m_team_ball_emitter != null)
            {
                this.m_team_ball_emitter.Stop(false);
            }
            if (this.m_team_big_ball_emitter != null)
            {
                this.m_team_big_ball_emitter.Stop(false);
            }
            if (this.m_ball_collision_emitter != null)
            {
                this.m_ball_collision_emitter.Stop(false);
            }
            if (this.m_ball_point_emitter != null)
            {
                this.m_ball_point_emitter.Stop(false);
            }
            if (this.m_big_ball_point_emitter != null)
            {
                this.m_big_ball_point_emitter.Stop(false);
            }
            if (this.m_big_ball_hand_emitter != null)
            {
                this.m_big_ball_hand_emitter.Stop(false);
            }
            if (this.m_magic_attract_pig_emitter != null)
            {
                this.m_magic_attract_pig_emitter.Stop(false);
            }
            if (this.m_magic_attract_pig_hand_emitter != null)
            {
                this.m_magic_attract_pig_hand_emitter.Stop(false);
            }
            if (this.m_magic_magnetic_emitter != null)
            {
                this.m_magic_magnetic_emitter.Stop(false);
            }
            if (this.m_magic_magnetic_emitter_hand != null)
            {
                this.m_magic_magnetic_emitter_hand.Stop(false);
            }
            if (this.m_magic_repulsive_emitter != null)
            {
                this.m_magic_repulsive_emitter.Stop(false);
            }
            if (this.m_magic_repulsive_emitter_hand != null)
            {
                this.m_magic_repulsive_emitter_hand.Stop(false);
            }
            if (this.m_magic_heavy_emitter != null)
            {
                this.m_magic_heavy_emitter.Stop(false);
            }
            if (this.m_magic_heavy_emitter_hand != null)
            {
                this.m_magic_heavy_emitter_hand.Stop(false);
            }
            if (this.m_magic_explosive_emitter != null)
            {
                this.m_magic_explosive_emitter.Stop(false);
            }
            if (this.m_magic_explosive_emitter_hand != null)
            {
                this.m_magic_explosive_emitter_hand.Stop(false);
            }
        }

        /// <summary>
        /// Stops any hand effect and records the type. Only super-heavy and mega-big change the
        /// ball at once. Repulse returns and waits for the first floor contact in OnCollideFloor,
        /// explosive waits for a floor or ball contact, and attract and magnet are started by
        /// UpdateMagicBallProperties once the ball stops.
        /// </summary>
        public void SetAsMagicBall(EvMagicBallLotery.EvMagicBallType a_type)
        {
            this.StopMagicHandEmitters();
            this.m_magic_ball_type = a_type;
            switch (a_type)
            {
                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_SUPER_HEAVY:
                    this.StartMagicBallSuperHeavy();
                    return;

                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MEGA_BIG:
                    this.StartMagicBallMegaBig();
                    return;

                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_REPULSE:
                    return;
            }
        }

        /// <summary>
        /// A mega-big ball uses the big team emitter at Position; any other ball uses the normal
        /// one at the model's world translation.
        /// </summary>
        public void StartTeamParticles()
        {
            if (this.m_magic_ball_type != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MEGA_BIG)
            {
                if (this.m_team_ball_emitter != null)
                {
                    this.m_team_ball_emitter.Start(this.m_model.World.Translation);
                }
            }
            else if (this.m_team_big_ball_emitter != null)
            {
                this.m_team_big_ball_emitter.Start(this.Position);
            }
        }

        /// <summary>
        /// Picks the big or normal point emitter by the same mega-big test as StartTeamParticles.
        /// </summary>
        public void StartBallPointParticles()
        {
            if (this.m_magic_ball_type != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MEGA_BIG)
            {
                if (this.m_ball_point_emitter != null)
                {
                    this.m_ball_point_emitter.Start(this.m_model.World.Translation);
                }
            }
            else if (this.m_big_ball_point_emitter != null)
            {
                this.m_big_ball_point_emitter.Start(this.Position);
            }
        }

        /// <summary>
        /// Writes the body mass directly without rebuilding the sphere, so the radius and other
        /// SetState values stay unchanged.
        /// </summary>
        public void SetMass(float a_mass)
        {
            this.m_collision_sphere.m_body.Mass = a_mass;
        }

        public void StartJackArrow()
        {
            if (this.m_jack_arrow != null)
            {
                this.m_jack_arrow.Start(this.m_model.World.Translation);
            }
        }

        /// <summary>
        /// Wakes the jack and aims the physics world's AttractorForce at this ball's current
        /// position. The minimum distance is set to the two radii summed, so the pull applies while
        /// the surfaces are apart. The duration is set to 4 seconds and the effect is marked
        /// started, and the looping cue is kept so StopMagicBallAttractPig can stop it.
        /// </summary>
        private void StartMagicBallAttractPig()
        {
            this.m_party.Jack.Body.Awake = true;
            Evolution.PhysicWorld.AttractorForce.AttractorPos = this.Body.Position;
            Evolution.PhysicWorld.AttractorForce.MinDistanceToAttract = (float)(m_collision_sphere.m_radius + m_party.Jack.Radius);
            // The force is attached to the jack before its distance limit and power are written
            // below; the settings are written on the same AttractorForce member that was just
            // attached.
            Evolution.PhysicWorld.AddForceOnBody(this.m_party.Jack.Body, Evolution.PhysicWorld.AttractorForce);
            Evolution.PhysicWorld.AttractorForce.AttractorDistanceLimit = float.MaxValue;
            Evolution.PhysicWorld.AttractorForce.AttractorPower = MAGIC_ATTRACT_JACK_POWER;
            this.m_magic_ball_duration = MAGIC_ATTRACT_JACK_DURATION;
            this.m_magic_ball_effect_started = true;
            if (Evolution.SoundManager != null)
            {
                this.m_magic_ball_sound_cue = Evolution.SoundManager.Play2DCue("jackToBall");
            }
            if (this.m_magic_attract_pig_emitter != null)
            {
                this.m_magic_attract_pig_emitter.Start(this.Position);
            }
        }

        /// <summary>
        /// Pushes every other ball on the field away from this one. The size is 500 divided by
        /// (distance × 3.8), then multiplied by 500. Example: a ball 50 units away gets 500 / 190 ×
        /// 500 ≈ 1316 along the line between the centres. Resetting the type afterwards stops the
        /// later floor and ball contacts, which test for the explosive type, from detonating again.
        /// </summary>
        private void StartMagicBallExplosive()
        {
            EvBall[] ballsOnField = this.m_party.GetBallsOnField();
            foreach (EvBall ball in ballsOnField)
            {
                if ((ball != null) && (ball.Body != this.Body))
                {
                    ball.Body.Awake = true;
                    EvPhysicVector3 force = ball.Body.Position - this.Body.Position;
                    double magnitude = force.Magnitude() * MAGIC_FORCE_DISTANCE_COEFFICIENT;
                    force.Normalise();
                    force *= MAGIC_EXPLOSIVE_FORCE;
                    force *= 1.0 / magnitude;
                    double scale = 500.0;
                    ball.Body.AddForce(force * scale);
                }
            }
            this.m_magic_ball_type = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            if (Evolution.SoundManager != null)
            {
                Evolution.SoundManager.Play2DCue("explosiveBall");
            }
            EvCameraManager.StartCameraShake(SHAKE_EXPLOSIVE_DURATION, SHAKE_EXPLOSIVE_AMPLITUDE, SHAKE_EXPLOSIVE_PULSATION, SHAKE_EXPLOSIVE_DEADENING, 7);
            if (this.m_magic_explosive_emitter != null)
            {
                this.m_magic_explosive_emitter.Start(this.Position);
            }
        }

        /// <summary>
        /// Pulls this ball's teammates toward it through the shared AttractorForce, aimed at this
        /// ball's position. The force acts within 350 units and while centres are more than two of
        /// this ball's radii apart. Balls of other teams and the jack, whose team number is not
        /// shown here, are pulled only if their number matches.
        /// </summary>
        private void StartMagicBallMagnet()
        {
            EvBall[] ballsOnField = this.m_party.GetBallsOnField();
            Evolution.PhysicWorld.AttractorForce.AttractorPos = this.Body.Position;
            // Uses this ball's radius twice, so a teammate of a different size may stop at a
            // different gap.
            Evolution.PhysicWorld.AttractorForce.MinDistanceToAttract = (float)(this.Radius + this.Radius);
            Evolution.PhysicWorld.AttractorForce.AttractorDistanceLimit = MAGIC_MAGNET_DISTANCE_LIMIT;
            Evolution.PhysicWorld.AttractorForce.AttractorPower = MAGIC_MAGNET_POWER;
            foreach (EvBall ball in ballsOnField)
            {
                if (((ball != null) && (ball != this)) && (ball.m_team_number == this.m_team_number))
                {
                    Evolution.PhysicWorld.AddForceOnBody(ball.Body, Evolution.PhysicWorld.AttractorForce);
                }
            }
            this.m_magic_ball_duration = MAGIC_MAGNET_DURATION;
            this.m_magic_ball_effect_started = true;
            if (Evolution.SoundManager != null)
            {
                Evolution.SoundManager.Play2DCue("magneticBall");
            }
            if (this.m_magic_magnetic_emitter != null)
            {
                this.m_magic_magnetic_emitter.Start(this.Position);
            }
        }

        /// <summary>
        /// Grows the scale by 3.8 and rebuilds the sphere at the model's last position with mass
        /// 0.014 and identity orientation. It swaps the normal team emitter for the big one so the
        /// team marker matches the new size.
        /// </summary>
        private void StartMagicBallMegaBig()
        {
            this.m_scale_factor *= MAGIC_BIG_SCALE;
            this.m_collision_sphere.SetState(0.014f, ((double) this.m_model.Radius) * this.m_scale_factor, new EvPhysicVector3(m_model.Position.X, m_model.Position.Y, m_model.Position.Z), EvPhysicQuaternion.IDENTITY, EvPhysicVector3.ZERO, m_linear_damping, m_friction, m_restitution);
            if (Evolution.SoundManager != null)
            {
                Evolution.SoundManager.Play2DCue("megaBigBall");
            }
            if (this.m_team_ball_emitter != null)
            {
                this.m_team_ball_emitter.Stop();
            }
            if (this.m_team_big_ball_emitter != null)
            {
                this.m_team_big_ball_emitter.Start(this.Position);
            }
        }

        /// <summary>
        /// Aims the physics world's RepulseBodyForce at this ball and attaches it to every ball of
        /// another team within 175 units. No duration is set; StopMagicBallRepulsor ends the effect
        /// once this ball stops, and UpdateMagicBallRepulsor keeps the repulsor position on the
        /// moving ball until then.
        /// </summary>
        private void StartMagicBallRepulsor()
        {
            EvBall[] ballsOnField = this.m_party.GetBallsOnField();
            Evolution.PhysicWorld.RepulseBodyForce.RepulsorPosition = this.Body.Position;
            Evolution.PhysicWorld.RepulseBodyForce.RepulsorDistanceLimit = MAGIC_REPULSOR_DISTANCE_LIMIT;
            Evolution.PhysicWorld.RepulseBodyForce.RepulsorPower = MAGIC_REPULSOR_POWER;
            foreach (EvBall ball in ballsOnField)
            {
                if (((ball != null) && (ball != this)) && (ball.m_team_number != this.m_team_number))
                {
                    Evolution.PhysicWorld.AddForceOnBody(ball.Body, Evolution.PhysicWorld.RepulseBodyForce);
                }
            }
            this.m_magic_ball_effect_started = true;
            if (Evolution.SoundManager != null)
            {
                this.m_magic_ball_sound_cue = Evolution.SoundManager.Play2DCue("repulsiveBall");
            }
            if (this.m_magic_repulsive_emitter != null)
            {
                this.m_magic_repulsive_emitter.Start(this.Position);
            }
        }

        /// <summary>
        /// Rebuilds the sphere at the model's last position with mass 0.0315, keeping the current
        /// radius, and adds the heavy-ball floor drag. AddRegularForces adds that drag again
        /// whenever the forces are rebuilt while the type is still super-heavy.
        /// </summary>
        private void StartMagicBallSuperHeavy()
        {
            this.m_collision_sphere.SetState(0.0315f, ((double) this.m_model.Radius) * this.m_scale_factor, new EvPhysicVector3(m_model.Position.X, m_model.Position.Y, m_model.Position.Z), EvPhysicQuaternion.IDENTITY, EvPhysicVector3.ZERO, m_linear_damping, m_friction, m_restitution);
            Evolution.PhysicWorld.AddForceOnBody(this.m_collision_sphere.m_body, Evolution.PhysicWorld.DragOnFloorHeavyBall);
            if (this.m_magic_heavy_emitter != null)
            {
                this.m_magic_heavy_emitter.Start(this.Position);
            }
        }

        /// <summary>
        /// Chooses the hand emitter from the party's current team magic ball, not from this ball's
        /// own type, which SetAsMagicBall only sets after the throw. Other values, including the
        /// no-magic value, leave every hand emitter stopped.
        /// </summary>
        internal void StartMagicBallEffectInHand()
        {
            this.StopMagicHandEmitters();
            EvMagicBallLotery.EvMagicBallType currentTeamMagicBall = this.m_party.CurrentTeamMagicBall;
            switch (currentTeamMagicBall)
            {
                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_ATTRACT_PIG:
                    if (this.m_magic_attract_pig_hand_emitter != null)
                    {
                        this.m_magic_attract_pig_hand_emitter.Start(this.Position);
                    }
                    return;

                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_EXPLOSIV:
                    if (this.m_magic_explosive_emitter_hand != null)
                    {
                        this.m_magic_explosive_emitter_hand.Start(this.Position);
                    }
                    return;

                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MAGNET:
                    if (this.m_magic_magnetic_emitter_hand != null)
                    {
                        this.m_magic_magnetic_emitter_hand.Start(this.Position);
                    }
                    return;

                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MEGA_BIG:
                    if (this.m_big_ball_hand_emitter != null)
                    {
                        this.m_big_ball_hand_emitter.Start(this.Position);
                    }
                    return;

                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_REPULSE:
                    if (this.m_magic_repulsive_emitter_hand != null)
                    {
                        this.m_magic_repulsive_emitter_hand.Start(this.Position);
                    }
                    return;

                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_SUPER_HEAVY:
                    if (this.m_magic_heavy_emitter_hand != null)
                    {
                        this.m_magic_heavy_emitter_hand.Start(this.Position);
                    }
                    return;
            }
        }

        /// <summary>
        /// Stops both the normal and the big point emitters, whichever was started.
        /// </summary>
        public void StopBallPointParticles(bool a_continue_display)
        {
            if (this.m_ball_point_emitter != null)
            {
                this.m_ball_point_emitter.Stop(a_continue_display);
            }
            if (this.m_big_ball_point_emitter != null)
            {
                this.m_big_ball_point_emitter.Stop(a_continue_display);
            }
        }

        /// <summary>
        /// Clears the flag, type and duration first, so neither the state machine nor OnCollideBall
        /// can stop the effect twice. It then strips the attractor from the jack by removing all
        /// its forces and re-adding its regular ones. The cue is stopped only if it is still alive
        /// and playing.
        /// </summary>
        private void StopMagicBallAttractPig()
        {
            this.m_magic_ball_effect_started = false;
            this.m_magic_ball_type = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            this.m_magic_ball_duration = -1f;
            this.m_party.Jack.RemoveAllForces();
            this.m_party.Jack.AddRegularForces();
            if ((this.m_magic_ball_sound_cue != null) && (!this.m_magic_ball_sound_cue.IsDisposed && this.m_magic_ball_sound_cue.IsPlaying))
            {
                this.m_magic_ball_sound_cue.Stop(AudioStopOptions.AsAuthored);
                this.m_magic_ball_sound_cue = null;
            }
            if (this.m_magic_attract_pig_emitter != null)
            {
                this.m_magic_attract_pig_emitter.Stop();
            }
        }

        /// <summary>
        /// Rebuilds forces on every ball on the field, not only the teammates that were pulled, so
        /// any other added force on those balls is also cleared. Regular forces, plus heavy drag
        /// for a super-heavy ball, come back through AddRegularForces.
        /// </summary>
        private void StopMagicBallMagnet()
        {
            this.m_magic_ball_effect_started = false;
            this.m_magic_ball_duration = -1f;
            this.m_magic_ball_type = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            EvBall[] ballsOnField = this.m_party.GetBallsOnField();
            foreach (EvBall ball in ballsOnField)
            {
                if (ball != null)
                {
                    ball.RemoveAllForces();
                    ball.AddRegularForces();
                }
            }
            if (this.m_magic_magnetic_emitter != null)
            {
                this.m_magic_magnetic_emitter.Stop();
            }
        }

        /// <summary>
        /// Like StopMagicBallMagnet, clears the state and rebuilds forces on every ball on the
        /// field, which detaches the repulsor, then stops the cue kept by StartMagicBallRepulsor.
        /// </summary>
        private void StopMagicBallRepulsor()
        {
            this.m_magic_ball_effect_started = false;
            this.m_magic_ball_duration = -1f;
            this.m_magic_ball_type = EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT;
            EvBall[] ballsOnField = this.m_party.GetBallsOnField();
            foreach (EvBall ball in ballsOnField)
            {
                if (ball != null)
                {
                    ball.RemoveAllForces();
                    ball.AddRegularForces();
                }
            }
            if ((this.m_magic_ball_sound_cue != null) && (!this.m_magic_ball_sound_cue.IsDisposed && this.m_magic_ball_sound_cue.IsPlaying))
            {
                this.m_magic_ball_sound_cue.Stop(AudioStopOptions.AsAuthored);
                this.m_magic_ball_sound_cue = null;
            }
            if ((this.m_magic_ball_sound_cue != null) && (!this.m_magic_ball_sound_cue.IsDisposed && this.m_magic_ball_sound_cue.IsPlaying))
            {
                this.m_magic_ball_sound_cue.Stop(AudioStopOptions.AsAuthored);
                this.m_magic_ball_sound_cue = null;
            }
            if (this.m_magic_repulsive_emitter != null)
            {
                this.m_magic_repulsive_emitter.Stop();
            }
        }

        /// <summary>
        /// Called before a new hand effect starts and by SetAsMagicBall, so at most one hand
        /// emitter runs at a time.
        /// </summary>
        internal void StopMagicHandEmitters()
        {
            if (this.m_magic_attract_pig_hand_emitter != null)
            {
                this.m_magic_attract_pig_hand_emitter.Stop(false);
            }
            if (this.m_magic_explosive_emitter_hand != null)
            {
                this.m_magic_explosive_emitter_hand.Stop(false);
            }
            if (this.m_magic_magnetic_emitter_hand != null)
            {
                this.m_magic_magnetic_emitter_hand.Stop(false);
            }
            if (this.m_magic_repulsive_emitter_hand != null)
            {
                this.m_magic_repulsive_emitter_hand.Stop(false);
            }
            if (this.m_magic_heavy_emitter_hand != null)
            {
                this.m_magic_heavy_emitter_hand.Stop(false);
            }
            if (this.m_big_ball_hand_emitter != null)
            {
                this.m_big_ball_hand_emitter.Stop(false);
            }
        }

        public void StopArrow(bool a_continue_display)
        {
            if (this.m_jack_arrow != null)
            {
                this.m_jack_arrow.Stop(a_continue_display);
            }
        }

        /// <summary>
        /// Acts only for this ball's own body and unsubscribes at once, so only the first floor
        /// contact after Reset triggers dust, sound and magic. At that contact a super-heavy ball
        /// plays its sound and shakes the camera on Y, an explosive ball detonates, and any other
        /// ball plays the ordinary ground cue. A repulse ball starts its repulsor here in addition
        /// to the ground cue.
        /// </summary>
        private void OnCollideFloor(object sender, EvPhysicEventArgs an_arg)
        {
            EvRigidBody body = sender as EvRigidBody;
            if ((body != null) && (body == this.m_collision_sphere.m_body))
            {
                body.OnBodyCollideFloor -= new EvRigidBody.PhysicEventHandler(this.OnCollideFloor);
                if (this.m_ground_contact_emitter != null)
                {
                    this.m_ground_contact_emitter.Start(new Vector3((float) body.Position.X, (float) body.Position.Y, (float) body.Position.Z));
                }
                if (this.m_magic_ball_type == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_SUPER_HEAVY)
                {
                    if (Evolution.SoundManager != null)
                    {
                        Evolution.SoundManager.Play3DCue("superHeavyBall", this);
                    }
                    EvCameraManager.StartCameraShake(SHAKE_HEAVY_DURATION, SHAKE_HEAVY_AMPLITUDE, SHAKE_HEAVY_PULSATION, SHAKE_HEAVY_DEADENING, EvBaseCamera.SHAKE_ON_Y);
                }
                else if (this.m_magic_ball_type == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_EXPLOSIV)
                {
                    this.StartMagicBallExplosive();
                }
                else if (Evolution.SoundManager != null)
                {
                    Evolution.SoundManager.Play3DCue("ballground", this);
                }
                if (this.m_magic_ball_type == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_REPULSE)
                {
                    this.StartMagicBallRepulsor();
                }
            }
        }

        /// <summary>
        /// Walls numbered 0, 2, 4 or 6 play the wood sound and particles and end the trail. Any
        /// other wall, when an invisible-contact emitter exists, freezes the ball by putting its
        /// body to sleep and deactivating the sphere, then marks it as invisibly blocked so Render
        /// hides it. The handler unsubscribes after the first wall hit of each throw.
        /// </summary>
        private void OnCollideWalls(object sender, EvPhysicEventArgs an_arg)
        {
            EvRigidBody body = sender as EvRigidBody;
            if ((body != null) && (body == this.m_collision_sphere.m_body))
            {
                if (((an_arg.Body.Number == 0) || (an_arg.Body.Number == 2)) || ((an_arg.Body.Number == 4) || (an_arg.Body.Number == 6)))
                {
                    if (Evolution.SoundManager != null)
                    {
                        Evolution.SoundManager.Play3DCue("ballwood", this);
                    }
                    if (this.m_wood_contact_emitter != null)
                    {
                        this.m_wood_contact_emitter.Start(new Vector3((float) body.Position.X, (float) body.Position.Y, (float) body.Position.Z));
                    }
                    if (this.m_trail_emitter != null)
                    {
                        this.m_trail_emitter.Stop();
                    }
                }
                else
                {
                    if (this.m_invisible_contact_emitter != null)
                    {
                        this.m_invisible_contact_position = new Vector3((float) body.Position.X, (float) body.Position.Y, (float) body.Position.Z);
                        this.m_invisible_contact_emitter.Start(this.m_invisible_contact_position);
                        this.PlayOutSound();
                        body.Awake = false;
                        this.m_collision_sphere.Activated = false;
                        this.m_invisible_collision = true;
                    }
                    else if (Evolution.SoundManager != null)
                    {
                        Evolution.SoundManager.Play3DCue("ballwood", this);
                    }
                    if (this.m_magic_heavy_emitter != null)
                    {
                        this.m_magic_heavy_emitter.Stop();
                    }
                    if (this.m_team_ball_emitter != null)
                    {
                        this.m_team_ball_emitter.Stop();
                    }
                    if (this.m_team_big_ball_emitter != null)
                    {
                        this.m_team_big_ball_emitter.Stop();
                    }
                    if (this.m_trail_emitter != null)
                    {
                        this.m_trail_emitter.Stop(false);
                    }
                }
                body.OnBodyCollideWood -= new EvRigidBody.PhysicEventHandler(this.OnCollideWalls);
            }
        }

        /// <summary>
        /// The sound and particles run once per partner body, gated by the contact list. If either
        /// mass is at or below 0.0025, the jack's mass from Reset, the jack cue plays instead of
        /// the ball-ball cue and particles. The magic checks that follow run on every call, for
        /// either ball in the pair.
        /// </summary>
        private void OnCollideBall(object sender, EvPhysicEventArgs an_arg)
        {
            EvRigidBody a = sender as EvRigidBody;
            if (a != null)
            {
                if (((a == this.m_collision_sphere.m_body) && (an_arg.Body != null)) && !this.IsBodyInList(an_arg.Body))
                {
                    if ((an_arg.Body.Mass > 0.0025f) && (a.Mass > 0.0025f))
                    {
                        if (Evolution.SoundManager != null)
                        {
                            Evolution.SoundManager.Play2DCue("ballball");
                        }
                        if (this.m_ball_collision_emitter != null)
                        {
                            this.m_ball_collision_emitter.Start(new Vector3((float) a.Position.X, (float) a.Position.Y, (float) a.Position.Z));
                        }
                    }
                    else if (Evolution.SoundManager != null)
                    {
                        Evolution.SoundManager.Play2DCue("ballJack");
                    }
                    this.m_last_contacts_list.Add(an_arg.Body);
                }
                // Null when the partner is not a field ball, which leaves only this ball's own
                // magic able to react.
                EvBall ball = this.FindBallOnFieldWithThisBody(an_arg.Body);
                // An attract ball stops pulling the jack when it is hit. This is checked for this
                // ball first and then for the ball it touched, so the effect ends whichever of the
                // two bodies raised the event.
                if (this.m_magic_ball_type == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_ATTRACT_PIG)
                {
                    if (this.m_magic_ball_effect_started && (a == this.Body))
                    {
                        this.StopMagicBallAttractPig();
                    }
                }
                else if (((ball != null) && (ball.m_magic_ball_type == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_ATTRACT_PIG)) && ball.m_magic_ball_effect_started)
                {
                    ball.StopMagicBallAttractPig();
                }
                // Detonates whichever of the two balls is explosive. StartMagicBallExplosive
                // clears that ball's type, so a later contact does not detonate it again.
                if (this.m_magic_ball_type == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_EXPLOSIV)
                {
                    this.StartMagicBallExplosive();
                }
                else if ((ball != null) && (ball.m_magic_ball_type == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_EXPLOSIV))
                {
                    ball.StartMagicBallExplosive();
                }
            }
        }

        /// <summary>
        /// The order matters: the model takes the body transform first, so every emitter below
        /// follows this frame's position, and the magic state machine runs last with the stopped
        /// test on current velocities.
        /// </summary>
        public void Update()
        {
            this.m_model.World = this.m_collision_sphere.m_body.Transform.GetXnaMatrix();
            this.m_model.Update();
            Vector3 translation = this.m_model.World.Translation;
            GameTime time = Evolution.GameTimer;
            if (this.m_ground_contact_emitter != null)
            {
                this.m_ground_contact_emitter.Update(time, translation);
            }
            if (this.m_wood_contact_emitter != null)
            {
                this.m_wood_contact_emitter.Update(time, translation);
            }
            if (this.m_invisible_contact_emitter != null)
            {
                this.m_invisible_contact_emitter.Update(time, translation);
            }
            if (this.m_collision_sphere.Activated && (this.m_jack_arrow != null))
            {
                this.m_jack_arrow.Update(time, translation);
            }
            // The trail runs only while the ball is active and awake. It restarts on the next
            // frame it moves after being stopped, and it ends once the body sleeps or is
            // deactivated.
            if (this.m_collision_sphere.Activated && this.m_collision_sphere.m_body.Awake)
            {
                if (this.m_trail_emitter != null)
                {
                    if (!this.m_trail_emitter.IsPlaying)
                    {
                        this.m_trail_emitter.Start(translation);
                    }
                    else
                    {
                        this.m_trail_emitter.Update(time, translation);
                    }
                }
                if (this.m_ball_collision_emitter != null)
                {
                    this.m_ball_collision_emitter.Update(time, translation);
                }
            }
            else if (this.m_trail_emitter != null)
            {
                this.m_trail_emitter.Stop();
            }
            // Team and point markers freeze in place when the sphere is inactive, as before launch
            // or after leaving the field, until UpdateTeamEmitter or a restart moves them.
            if (this.m_collision_sphere.Activated)
            {
                if (this.m_team_ball_emitter != null)
                {
                    this.m_team_ball_emitter.Update(time, translation);
                }
                if (this.m_team_big_ball_emitter != null)
                {
                    this.m_team_big_ball_emitter.Update(time, translation);
                }
                if (this.m_ball_point_emitter != null)
                {
                    this.m_ball_point_emitter.Update(time, translation);
                }
                if (this.m_big_ball_point_emitter != null)
                {
                    this.m_big_ball_point_emitter.Update(time, translation);
                }
            }
            if (this.m_magic_attract_pig_emitter != null)
            {
                this.m_magic_attract_pig_emitter.Update(time, translation);
            }
            if (this.m_magic_magnetic_emitter != null)
            {
                this.m_magic_magnetic_emitter.Update(time, translation);
            }
            if (this.m_magic_magnetic_emitter_hand != null)
            {
                this.m_magic_magnetic_emitter_hand.Update(time, translation);
            }
            if (this.m_magic_explosive_emitter != null)
            {
                this.m_magic_explosive_emitter.Update(time, translation);
            }
            if (this.m_magic_explosive_emitter_hand != null)
            {
                this.m_magic_explosive_emitter_hand.Update(time, translation);
            }
            if (this.m_magic_repulsive_emitter != null)
            {
                this.m_magic_repulsive_emitter.Update(time, translation);
            }
            if (this.m_magic_repulsive_emitter_hand != null)
            {
                this.m_magic_repulsive_emitter_hand.Update(time, translation);
            }
            if (this.m_magic_heavy_emitter != null)
            {
                this.m_magic_heavy_emitter.Update(time, translation);
            }
            if (this.m_magic_heavy_emitter_hand != null)
            {
                this.m_magic_heavy_emitter_hand.Update(time, translation);
            }
            if (this.m_big_ball_hand_emitter != null)
            {
                this.m_big_ball_hand_emitter.Update(time, translation);
            }
            if (this.m_magic_attract_pig_hand_emitter != null)
            {
                this.m_magic_attract_pig_hand_emitter.Update(time, translation);
            }
            this.UpdateMagicBallProperties();
        }

        /// <summary>
        /// Advances the magic countdown one frame, then drives the state machine. Attract and
        /// magnet start once the ball stops and end when the duration reaches zero. Example: after
        /// a 4-second attract at 60 updates per second, about 240 calls bring the duration to zero
        /// or below and the jack is released. Explosive and mega-big need no per-frame work here.
        /// </summary>
        private void UpdateMagicBallProperties()
        {
            this.m_magic_ball_duration -= (float) Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
            switch (this.m_magic_ball_type)
            {
                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_ATTRACT_PIG:
                    if (this.IsStopped() && !this.m_magic_ball_effect_started)
                    {
                        this.StartMagicBallAttractPig();
                        break;
                    }
                    if (this.MagicBallStopped && this.m_magic_ball_effect_started)
                    {
                        this.StopMagicBallAttractPig();
                    }
                    break;

                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_EXPLOSIV:
                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MEGA_BIG:
                    break;

                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_MAGNET:
                    if (this.IsStopped() && !this.m_magic_ball_effect_started)
                    {
                        this.StartMagicBallMagnet();
                        break;
                    }
                    if (this.MagicBallStopped && this.m_magic_ball_effect_started)
                    {
                        this.StopMagicBallMagnet();
                    }
                    break;

                // Ends the repulsor as soon as the ball stops after it has started. Until then,
                // including before the first floor contact, the repulsor position is moved to this
                // ball every frame.
                case EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_REPULSE:
                    if (this.IsStopped() && this.m_magic_ball_effect_started)
                    {
                        this.StopMagicBallRepulsor();
                    }
                    else
                    {
                        this.UpdateMagicBallRepulsor();
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes this ball's position into the physics world's single RepulseBodyForce, so the
        /// push follows the ball while it keeps rolling.
        /// </summary>
        private void UpdateMagicBallRepulsor()
        {
            Evolution.PhysicWorld.RepulseBodyForce.RepulsorPosition = this.Body.Position;
        }

        /// <summary>
        /// Moves the team markers to a position the caller gives, for use when the ball is not
        /// being updated from physics.
        /// </summary>
        public void UpdateTeamEmitter(Vector3 a_position)
        {
            if (this.m_team_ball_emitter != null)
            {
                this.m_team_ball_emitter.Update(Evolution.GameTimer, a_position);
            }
            if (this.m_team_big_ball_emitter != null)
            {
                this.m_team_big_ball_emitter.Update(Evolution.GameTimer, a_position);
            }
        }

        public EvRigidBody Body
        {
            get
            {
                return this.m_collision_sphere.m_body;
            }
        }

        public float Radius
        {
            get
            {
                return (float)this.m_collision_sphere.m_radius;
            }
        }

        /// <summary>
        /// Write-only; whichever code sets it must do so before sorting with CompareTo, because all
        /// balls read the same stored value.
        /// </summary>
        public static Vector3 JackPosition
        {
            set
            {
                m_jack_position = value;
            }
        }

        /// <summary>
        /// Also true before any timed effect starts, since the countdown starts at zero and only
        /// goes down; callers pair it with m_magic_ball_effect_started.
        /// </summary>
        public bool MagicBallStopped
        {
            get
            {
                return (this.m_magic_ball_duration <= 0f);
            }
        }

        public EvMagicBallLotery.EvMagicBallType MagicBallType
        {
            get
            {
                return this.m_magic_ball_type;
            }
        }

        public EvModel Model
        {
            get
            {
                return this.m_model;
            }
        }

        public bool OnFloor
        {
            get
            {
                return this.m_collision_sphere.m_body.OnFloor;
            }
        }

        public bool OutOfBounds
        {
            get
            {
                return this.m_out_of_bounds;
            }
        }

        /// <summary>
        /// Reads the model position, which Update refreshes from the body, so after physics moves
        /// the ball it lags until the next Update.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                return this.m_model.Position;
            }
            set
            {
                this.m_model.Position = value;
            }
        }

        public Matrix World
        {
            get
            {
                return this.m_model.World;
            }
            set
            {
                this.m_model.World = value;
            }
        }

        /// <summary>
        /// Sound cues take position and orientation from the model's world matrix and report zero
        /// velocity.
        /// </summary>
        Vector3 EvIAudioEmitter.Position
        {
            get
            {
                return this.World.Translation;
            }
        }

        Vector3 EvIAudioEmitter.Forward
        {
            get
            {
                return this.World.Forward;
            }
        }

        Vector3 EvIAudioEmitter.Up
        {
            get
            {
                return this.World.Up;
            }
        }

        Vector3 EvIAudioEmitter.Velocity
        {
            get
            {
                return Vector3.Zero;
            }
        }

        internal void PlayOutSound()
        {
            if (Evolution.SoundManager != null)
            {
                Evolution.SoundManager.Play3DCue("ballOutField", this);
            }
        }

        /// <summary>
        /// Takes the position and magic type from the network. CalculateDerivedData rebuilds the
        /// body transform from the new position before it is copied into the model, so the model
        /// matches the new position at once. Velocity, orientation and the emitters are not changed
        /// here.
        /// </summary>
        internal void SynchNetworkProperties(Vector3 pos, EvMagicBallLotery.EvMagicBallType magic_ball_type)
        {
            this.m_magic_ball_type = magic_ball_type;
            this.m_collision_sphere.m_body.Position = new EvPhysicVector3(pos.X, pos.Y, pos.Z);
            this.m_collision_sphere.m_body.CalculateDerivedData();
            this.m_model.World = this.m_collision_sphere.m_body.Transform.GetXnaMatrix();
            this.m_model.Update();
        }
    }
}
