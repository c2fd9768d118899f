using System;
using Evolution.EvInput;

using Microsoft.Xna.Framework;



namespace Evolution.EvCameras
{
    /// <summary>
    /// Classe de base pour le comportement d'une caméra.
    /// </summary>
    public class EvBaseCamera
    {
        #region Fields && Properties

        /// <summary>
        /// Bit flags; combine with OR, for example SHAKE_ON_X | SHAKE_ON_Z = 5 shakes on both axes.
        /// </summary>
        public const byte SHAKE_ON_X = 1;
        public const byte SHAKE_ON_Y = 2;
        public const byte SHAKE_ON_Z = 4;

        #region Static attribute.
        /// <summary>
        /// Static, so position, target and up are shared by every camera instance; switching
        /// cameras keeps the same viewpoint.
        /// </summary>
        protected static Vector3 m_position = new Vector3(0, 0, 15);
        protected static Vector3 m_target_position = Vector3.Zero;
        protected static Vector3 m_up_vector = Vector3.Up;
        #endregion

        /// <summary>
        /// Matrice de modélisation de la vue à travers le caméra.
        /// </summary>
        protected Matrix m_view_matrix;
        /// <summary>
        /// Inverse de la matrice de modélisation de la vue à travers le caméra.
        /// </summary>
        protected Matrix m_inv_view_matrix;
        /// <summary>
        /// Matrice de projection sur l'écan à travers le caméra.
        /// </summary>
        protected Matrix m_projection_matrix;

        /// <summary>
        /// Champ de vision de la caméra.
        /// </summary>
        private float m_field_of_view;
        /// <summary>
        /// Accesseur en lecture seule de l'attribut m_aspect_ratio.
        /// </summary>
        public float AspectRatio { get { return m_aspect_ratio; } }

        /// <summary>
        /// Le ratio de l'écran d'affichage.
        /// </summary>
        protected float m_aspect_ratio; // ecran 4/3 ou 16/9
        /// <summary>
        /// Ajustement du champ de vision de prendre en compte des éléments qui sont proche de la caméra.
        /// </summary>
        protected float m_near_clip_plane;
        /// <summary>
        /// Ajustement du champ de vision de prendre en compte des éléments qui sont loin de la caméra.
        /// </summary>
        protected float m_far_clip_plane;

        private bool m_update_input = true;
        /// <summary>
        /// Variable pour indiquer si on veut mettre a jour avec difference.
        /// </summary>
        public bool UpdateInput { set { m_update_input = value; } }

        /// <summary>
        /// Held just inside ±90 degrees so the look direction never lines up with the up vector,
        /// which would make CreateLookAt degenerate.
        /// </summary>
        private float m_min_pitch = -MathHelper.ToRadians(89); // -zero si recule , max en avant
        /// <summary>
        /// Initialisaiton de l'angle minimal du pitch de la caméra.
        /// </summary>
        public float MinPitch {  set { m_min_pitch = value; } }
        private float m_max_pitch =  MathHelper.ToRadians(89);
        /// <summary>
        /// Initialisation de l'angle maximal du pitch de la caméra.
        /// </summary>
        public float MaxPitch { set { m_max_pitch = value; } }
	
	    /// <summary>
        /// Distance entre le point cible et la position de la camera
        /// </summary>
        protected float m_distance_to_target = 10.0f;
        private bool m_shake_vibration_stopped = true;
        
        /// <summary>
        /// Accesseur de la distance entre la cible et la caméra.
        /// </summary>
        public float DistanceToTarget { get { return m_distance_to_target; } set { m_distance_to_target = value; } }
	    protected float m_min_distance = 1f;
        /// <summary>
        /// Setter of m_min_distance pour les sous class 
        /// </summary>
        public float MinDistance { set { m_min_distance = value; } }
	    protected float m_max_distance = 100000f;
        /// <summary>
        /// Setter of m_max_distance pour les sous class 
        /// </summary>
	    public float MaxDistance { set { m_max_distance = value; } }

	    /// <summary>
	    /// Retourne la position de la caméra
	    /// </summary>
        public Vector3 Position { get { return m_position; } set { m_position = value; } }

        public Vector3 Forward { get { return m_inv_view_matrix.Forward; } }
        public Vector3 Up { get { return m_inv_view_matrix.Up; } }
        public Matrix ViewMatrix { get { return m_view_matrix; } }
        public Matrix ProjectionMatrix { get { return m_projection_matrix; } }

        /// <summary>
	    /// Angles de la caméra.
	    /// </summary>
        protected float m_pitch; // X axis.
        protected float m_yaw; // Y axis
	    public virtual float Pitch { set { m_pitch = MathHelper.ToRadians(value); } get { return MathHelper.ToDegrees(m_pitch); } }
        public virtual float Yaw { set { m_yaw = MathHelper.ToRadians(value); } get { return MathHelper.ToDegrees(m_yaw); } }

        private BoundingFrustum m_frustrum;
        public BoundingFrustum Frustrum { get { return m_frustrum; } }

        /// <summary>
        /// Position de la cible de la caméra.
        /// </summary>
        public Vector3 TargetPosition { get { return m_target_position; } set { m_target_position = value; } }

        /// <summary>
        /// The elapsed time starts far past the 2-second duration, so no shake runs until
        /// StartCameraShake resets it to 0.
        /// </summary>
        private static float m_camera_shake_total_time_elapsed = 1000f;
        private static float m_camera_shake_duration = 2f;
        private static float m_camera_shake_pulse = 100f;
        private static float m_camera_shake_deadening = 0.01f;
        private static float m_camera_shake_amplitude = 1f;
        private static byte m_camera_shake_axis = 0;

        #endregion

        #region Methods

        /// <summary>
        /// Prépare les angles de la caméra avant de débuter les modifications
        /// </summary>
        public virtual void BeginState()
        {

        }

        /// <summary>
        /// permettre que rien soit negatif / zero ou plus que max
        /// </summary>
        public void ConstraintYawAndPitch()
        {
            // One wrap per call keeps yaw within 0..2π only if it changes by less than 2π between
            // calls.
            m_yaw = (m_yaw > MathHelper.TwoPi) ? m_yaw - MathHelper.TwoPi : m_yaw;
            m_yaw = (m_yaw < 0) ? m_yaw + MathHelper.TwoPi : m_yaw;

            if (m_pitch > m_max_pitch)
                m_pitch = m_max_pitch;
            else if (m_pitch < m_min_pitch)
                m_pitch = m_min_pitch;
        }

        /// <summary>
        /// Donner des valeurs aux attributes
        /// </summary>
        public virtual void Initialize(float a_field_of_view, float an_aspect_ratio, float a_near_clip_plane, float a_far_clip_plane)
        {
            m_field_of_view = a_field_of_view;
            m_aspect_ratio = an_aspect_ratio;
            m_near_clip_plane = a_near_clip_plane;
            m_far_clip_plane = a_far_clip_plane;

            m_view_matrix = Matrix.CreateLookAt(m_position, m_target_position, Vector3.Up);
            m_inv_view_matrix = Matrix.Invert(m_view_matrix);
            m_distance_to_target = Vector3.Distance(m_position, m_target_position);

            m_projection_matrix = Matrix.CreatePerspectiveFieldOfView(m_field_of_view, m_aspect_ratio, m_near_clip_plane, m_far_clip_plane);
        }

        /// <summary>
        /// The shake state is static, so one shake affects whichever camera is currently updated; a
        /// new call restarts any shake in progress.
        /// </summary>
        public void StartCameraShake(float a_total_duration, float an_amplitude, float a_pulsation, float a_deadening, byte a_shake_axis_combination)
        {
            m_camera_shake_duration = a_total_duration;
            m_camera_shake_total_time_elapsed = 0f;
            m_camera_shake_amplitude = an_amplitude;
            m_camera_shake_deadening = a_deadening;
            m_camera_shake_pulse = a_pulsation;
            m_camera_shake_axis = a_shake_axis_combination;
        }
        /// <summary>
        /// lier l'input controller a la camera
        /// </summary>
        public virtual void Update(GameTime a_game_timer, PlayerIndex a_player_index)
        {
            if (m_update_input && a_game_timer != null)
                UpdateCameraAccordingToInput(a_game_timer, a_player_index);

            // Angles are constrained before UpdateInternals so subclasses derive position and
            // target from valid yaw and pitch.
            ConstraintYawAndPitch();
            UpdateInternals();

            m_view_matrix = Matrix.CreateLookAt(m_position, m_target_position, Vector3.Up);

            m_inv_view_matrix = Matrix.Invert(m_view_matrix);
            // The frustum is built from Evolution's global view and projection, not from this
            // camera's matrices.
            m_frustrum = new BoundingFrustum(Evolution.ViewMatrix * Evolution.ProjectionMatrix);

        }

        /// <summary>
        /// Call after Update; it offsets the view matrix that Update just rebuilt, so the offset
        /// lasts one frame and does not build up.
        /// </summary>
        public void UpdateCameraShake(GameTime a_game_timer, bool a_vibrate_paddle)
        {
            if (m_camera_shake_total_time_elapsed < m_camera_shake_duration) // Si il y a un tremblment
            {
                // Damped oscillation: with pulse 100 and deadening 0.01 the frequency is
                // sqrt(10000 - 0.0001), about 100 rad/s; a deadening above the pulse gives NaN.
                float frequence = (float)Math.Sqrt(m_camera_shake_pulse * m_camera_shake_pulse - m_camera_shake_deadening * m_camera_shake_deadening);
                float attenuation =
                    (float)Math.Exp(-m_camera_shake_deadening * m_camera_shake_total_time_elapsed) *
                    (float)Math.Sin(frequence * m_camera_shake_total_time_elapsed);

                float camera_shake_offset = (float)attenuation * m_camera_shake_amplitude;

                if (a_vibrate_paddle)
                {
                    m_shake_vibration_stopped = false;
                    // Attenuation runs from -1 to 1, so the motor level is mapped into 0..1.
                    EvGamePadsManager.GetGamePad(EvCameras.EvCameraManager.CurrentPlayerIndex).SetVibration(attenuation / 2 + 0.5f, attenuation / 2 + 0.5f);
                }

                // M41..M43 hold the view translation, so the offset moves the camera without
                // changing its rotation.
                if ((m_camera_shake_axis & SHAKE_ON_X) == SHAKE_ON_X)
                    m_view_matrix.M41 += camera_shake_offset;

                if ((m_camera_shake_axis & SHAKE_ON_Y) == SHAKE_ON_Y)
                    m_view_matrix.M42 += camera_shake_offset;

                if ((m_camera_shake_axis & SHAKE_ON_Z) == SHAKE_ON_Z)
                    m_view_matrix.M43 += camera_shake_offset;

                m_inv_view_matrix = Matrix.Invert(m_view_matrix);
                m_frustrum = new BoundingFrustum(Evolution.ViewMatrix * Evolution.ProjectionMatrix);
            }
            else
            {
                // The vibration is stopped once, on the first frame after the shake ends, rather
                // than every frame.
                if (m_shake_vibration_stopped == false)
                {
                    EvGamePadsManager.GetGamePad(EvCameras.EvCameraManager.CurrentPlayerIndex).SetVibration(0, 0);
                    m_shake_vibration_stopped = true;
                }

                // Elapsed time is capped at 1000 so it stays bounded while idle and stays past any
                // shake shorter than that.
                if (m_camera_shake_total_time_elapsed > 1000f)
                    m_camera_shake_total_time_elapsed = 1000f;
            }

            m_camera_shake_total_time_elapsed += (float)a_game_timer.ElapsedGameTime.TotalSeconds;
        }

        /// <summary>
        /// Prend les valeurs des inputs du controller et lance la mise à jour des matrices de la caméra.
        /// </summary>
        protected virtual void UpdateCameraAccordingToInput(GameTime a_game_timer, PlayerIndex a_player_index)
        {

        }
        /// <summary>
        /// Mettre a jour les vues permet de mettre a jour 
        /// view matrix
        /// viewport
        /// </summary>
        public virtual void UpdateInternals()
        {
        }
        #endregion
    }

}
