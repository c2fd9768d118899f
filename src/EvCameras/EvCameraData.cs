/*
 * Holds one camera setup: position, target position, yaw, pitch, distance to target and an input
 * flag, all fixed by the constructor and read-only afterwards, plus a target model that callers
 * may set later. The party states in this program build one and pass it to
 * EvCameraManager.SetNextCameraState to choose the next camera.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Evolution.EvGraphics;

namespace Evolution.EvCameras
{
    /*
    Handles the storage of camera attributes
    */
    class EvCameraData
    {
        #region Attributes
        private Vector3 m_position;
        private Vector3 m_target_position;
        private float m_camera_yaw;
        private float m_camera_pitch;
        /// <summary>
        /// Exposed as InputUpdate; both callers in this program pass false.
        /// </summary>
        private bool m_update_input;
        private float m_distance_to_target;
        /// <summary>
        /// The constructor never sets this, so it stays null until the Model setter is used.
        /// </summary>
        private EvModel m_target_model;
        #endregion

        #region Properties
        public Vector3 Position
        {
            get { return m_position; }
        }

        public Vector3 TargetPosition
        {
            get { return m_target_position; }
        }

        public float Yaw
        {
            get { return m_camera_yaw; }
        }

        public float Pitch
        {
            get { return m_camera_pitch; }
        }

        public float DistanceToTarget
        {
            get { return m_distance_to_target; }
        }

        public bool InputUpdate
        {
            get { return m_update_input; }
        }

        public EvModel Model
        {
            get { return m_target_model; }
            set { m_target_model = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The distance comes before the flag in the parameters, so a call such as (pos, target,
        /// yaw, pitch, 10.0f, false) gives a distance of 10 and an input flag of false.
        /// </summary>
        public EvCameraData(Vector3 a_position, Vector3 a_target_position, float a_camera_yaw, float a_camera_pitch, float a_distance_to_target, bool an_update_input_flag)
        {
            m_position = a_position;
            m_target_position = a_target_position;
            m_camera_yaw = a_camera_yaw;
            m_camera_pitch = a_camera_pitch;
            m_update_input = an_update_input_flag;

            m_distance_to_target = a_distance_to_target;
        }
        #endregion
    }
}
