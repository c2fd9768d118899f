using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvInput;
using Evolution.EvGraphics;

namespace Evolution.EvCameras
{
    /// <summary>
    /// A camera held on a damped spring. Its rest point is a fixed offset from the target, 100 up
    /// and 300 behind along Z, with no rotation applied.
    /// </summary>
    class EvChaseCamera : EvBaseCamera
    {   
        float m_damping = 600f;
        Vector3 m_camera_offset = new Vector3(0f, 100f, -300f);
        Vector3 m_desired_position;
        Vector3 m_velocity;                
        float mass = 50.0f;
        float m_stiffness = 1800f;

        EvModel m_target;
        bool m_interpolate_target = false;
        Vector3 m_target_starting_position;
        float m_interpolation_duration;
        float m_elapsed_time;

        public EvModel Target { set { m_target = value; } }

        /// <summary>
        /// Moves the tracked point smoothly from a_starting_position to the live target over
        /// a_duration seconds. A Target must already be set, since UpdateTargetPosition reads it.
        /// </summary>
        public void InterpolateFrom(Vector3 a_starting_position, float a_duration)
        {
            m_target_starting_position = a_starting_position;
            m_interpolation_duration = a_duration;
            m_interpolate_target = true;
            m_elapsed_time = 0f;
            // Starts the spring at rest at the current position, so it does not jerk on the first
            // frame.
            m_desired_position = m_position;
        }
               
        public override float Pitch
        {
            // override pitch pour le chase, la camera teste le cosinus de l angle du joueur par rapport a l axe Z devant
            get { return (float)Math.Acos(Vector3.Dot(m_view_matrix.Forward, Vector3.Forward)); }
            set { base.Pitch = value; }
        }

        public override float Yaw
        {
            // override yaw pour le chase, la camera teste le cosinus de l angle du joueur par rapport a l axe Z devant
            get { return (float)Math.Acos(Vector3.Dot(m_view_matrix.Forward, Vector3.Forward)); }
            set { base.Yaw = value; }
        }
       

        public override void UpdateInternals()
        {
            float elapsed_game_time_in_seconds = (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;

            if (m_target != null)
            {
                UpdateTargetPosition();
            }
          
            UpdatePositions();  
           
            // Calculate spring force
            Vector3 stretch = m_position - m_desired_position;

            // Apply acceleration
            Vector3 force = -m_stiffness * stretch - m_damping * m_velocity;
            Vector3 accel = force / mass;
            // The velocity is updated and then applied to the position.
            m_velocity += accel * elapsed_game_time_in_seconds;
            m_position += m_velocity * elapsed_game_time_in_seconds;

            base.UpdateInternals();
        }
        
        private void UpdatePositions()
        {
            Matrix translation_matrix;

            // target le joueur si le player est la cible sinon target sur le camera_target
            if (m_target != null){ translation_matrix = Matrix.CreateTranslation(m_target.Position); }
            else{ translation_matrix = Matrix.CreateTranslation(m_target_position); }

            m_desired_position = Vector3.Transform(m_camera_offset, translation_matrix);
        }
        
        public void UpdateTargetPosition()
        {            
            if (m_interpolate_target)
            {
                m_elapsed_time += (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
                if (m_elapsed_time >= m_interpolation_duration)
                {
                    m_interpolate_target = false;
                    m_target_position = m_target.Position;                   
                    return;
                }

                // SmoothStep eases in and out. For example, 0.5 s into a 2 s move gives t = 0.25.
                m_target_position = Vector3.SmoothStep(m_target_starting_position, m_target.Position, m_elapsed_time / m_interpolation_duration);                
            }
            else
            {
                m_target_position = m_target.Position;
                // Outside interpolation the height is pinned to 50, so the camera does not follow
                // the target's vertical movement.
                m_target_position.Y = 50f;
            }
        }
    }
}
