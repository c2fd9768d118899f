using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Evolution.EvCameras ;

namespace Evolution.EvCameras
{
    class EvCameraManager
    {
        /// <summary>
        /// Liste des cameras possibles en jeu
        /// </summary>
        public enum CameraType
        {
            FREE_CAMERA = 0,
            LOCK_CAMERA,
            CAMERA_MODE_CHASE,
            CAMERA_ORTHO
        }

        /// <summary>
        /// The list is indexed by CameraType values, so cameras must be added in enum order;
        /// Initialize adds them in that order.
        /// </summary>
        private static List<EvBaseCamera> m_camera_list = 
                        new List<EvBaseCamera>() ;
        /// <summary>
        /// The debug camera is kept outside the list, so switching to it never changes
        /// m_current_camera_index.
        /// </summary>
        private static EvFreeCamera m_camera_debug = null ;
        private static bool m_using_camera_debug = false ;
        private static int m_current_camera_index = (int)CameraType.FREE_CAMERA ;
        private static PlayerIndex m_current_player_index = PlayerIndex.One ;

        /// <summary>
        /// AddCamera : Permet d'ajouter une camera
        /// </summary>
        /// <param name="a_camera"> le type de camera</param>
        public static void AddCamera(EvBaseCamera a_camera)
        {
            // The position in the list becomes the camera's index for GetCamera and
            // SetNextCameraState; adding out of order breaks the CameraType mapping.
            m_camera_list.Add(a_camera) ;
        }

        /// <summary>
        /// Dispose : Efface la liste de camera
        /// </summary>
        public static void Dispose()
        {
            // Only empties the list; the debug camera is left as it is and any later access to the
            // current camera throws until Initialize runs again.
            if (m_camera_list != null)
            {
                m_camera_list.Clear() ;
            }
        }

        /// <summary>
        /// Permet d'obtenir la camera correspondant à l'index index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static EvBaseCamera GetCamera(int index)
        {
            return m_camera_list[index] ;
        }

        /// <summary>
        /// Permet d'obtenir la camera de type index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static EvBaseCamera GetCamera(CameraType index)
        {
            return m_camera_list[(int)index] ;
        }

        /// <summary>
        /// Initialize : evite le Has A en les initialisants a la creation
        /// </summary>
        /// <param name="a_field_of_view"> FOV</param>
        /// <param name="an_aspect_ratio"> AspectRatio</param>
        /// <param name="a_near_clip_plane"> NearClipPlane</param>
        /// <param name="a_far_clip_plane"> FarClip plane</param>
        public static void Initialize(float a_field_of_view,
                                      float an_aspect_ratio,
                                      float a_near_clip_plane,
                                      float a_far_clip_plane)
        {
             // On cree la liste de cameras
            m_camera_list.Clear();

            // Initialisation de la camera free
            EvFreeCamera l_camera = new EvFreeCamera() ;
            l_camera.Initialize(a_field_of_view, an_aspect_ratio, a_near_clip_plane, a_far_clip_plane) ;
            AddCamera(l_camera) ;

            // Initialisation de la camera "aimante"
            EvLockCamera l_lock_camera = new EvLockCamera() ;
            l_lock_camera.Initialize(a_field_of_view, an_aspect_ratio, a_near_clip_plane, a_far_clip_plane) ;
            AddCamera(l_lock_camera) ;

            // Initialisation de la camera chase
            EvChaseCamera l_chase_camera = new EvChaseCamera() ;
            l_chase_camera.Initialize(a_field_of_view, an_aspect_ratio, a_near_clip_plane, a_far_clip_plane) ;
            AddCamera(l_chase_camera) ;

            // Initialisation de la camera orthographique
            EvOrthographicCamera l_ortho_camera = new EvOrthographicCamera() ;
            l_ortho_camera.Initialize(a_field_of_view, an_aspect_ratio, a_near_clip_plane, a_far_clip_plane) ;
            AddCamera(l_ortho_camera) ;
            
            // Initialisation de la camera de debug
            m_camera_debug = new EvFreeCamera() ;
            m_camera_debug.Initialize(a_field_of_view, an_aspect_ratio, a_near_clip_plane, a_far_clip_plane) ;
            // The debug camera always reads input, independent of the input flag of the game
            // cameras.
            m_camera_debug.UpdateInput = true ;
        }

        /// <summary>
        /// Permet d'obtenir l'Aspect Ratio de la camera courante
        /// </summary>
        public static float AspectRatio
        {
            get
            {
                return m_camera_list[m_current_camera_index].AspectRatio;
            }
        }
        
        /// <summary>
        /// Permet de savoir si la camera de debug est utilisée
        /// </summary>
        public static bool DebugMode
        {
            get
            {
                return m_using_camera_debug ;
            }
        }

        /// <summary>
        /// Permet d'obtenir le vecteur forward de la camera courante
        /// </summary>
        public static Vector3 Forward
        {
            get
            {
                return m_camera_list[m_current_camera_index].Forward;
            }
        }
        
        /// <summary>
        /// Permet d'obtenir le frustrum de la camera courante
        /// </summary>
        public static BoundingFrustum Frustrum
        {
            get
            {
                return m_camera_list[m_current_camera_index].Frustrum;
            }
        }
        
        /// <summary>
        /// Permet d'obtenir le Pitch de la camera courante
        /// </summary>
        public static float Pitch
        {
            get
            {
                return m_camera_list[m_current_camera_index].Pitch;
            }
        }

        /// <summary>
        /// Permet de gerer les controles joueurs
        /// </summary>
        public static PlayerIndex CurrentPlayerIndex
        {
            get { return m_current_player_index; }
            set { m_current_player_index = value; }
        }
        /// <summary>
        /// Permet d'obtenir ou de changer la position de la camera courante
        /// </summary>
        public static Vector3 Position
        {
            get
            {
                return m_camera_list[m_current_camera_index].Position;
            }
            
            set
            {
                // The camera is updated right after the move so its matrices match the new
                // position within the same frame.
                m_camera_list[m_current_camera_index].Position = value ;
                m_camera_list[m_current_camera_index].Update(Evolution.GameTimer, Evolution.m_default_player_index) ;
            }
        }
        
        /// <summary>
        /// Permet d'obtenir la projection matrice de la camera courante
        /// </summary>
        public static Matrix Projection
        {
            get
            {
                return m_camera_list[m_current_camera_index].ProjectionMatrix;
            }
        }

        /// <summary>
        /// Mise à jour de la camera
        /// </summary>
        /// <param name="a_game_timer"> Obligatoire pour savoir si on regarde vraiment la camera</param>
        public static void Update(GameTime a_game_timer)
        {
            // In debug mode the current game camera is neither updated nor shaken; it resumes
            // where it stopped when debug mode ends.
            if(!m_using_camera_debug)
            {
                m_camera_list[m_current_camera_index].Update(a_game_timer, m_current_player_index) ;
                // Shake is applied after the regular update so it offsets the freshly computed
                // view; the vibrations flag is passed on every frame.
                m_camera_list[m_current_camera_index].UpdateCameraShake(a_game_timer, m_vibrations_on) ;
            }else
            {
                m_camera_debug.Update(a_game_timer, Evolution.m_default_player_index) ;
            }
        }

        /// <summary>
        /// Permet de mettre à jour la camera en fonction d'une nouvelle résolution
        /// </summary>
        /// <param name="a_field_of_view"></param>
        /// <param name="an_aspect_ratio"></param>
        /// <param name="a_near_clip_plane"></param>
        /// <param name="a_far_clip_plane"></param>
        public static void UpdateResolution(float a_field_of_view,
                              float an_aspect_ratio,
                              float a_near_clip_plane,
                              float a_far_clip_plane)
        {
            // Mise à jour de la camera free
            EvBaseCamera camera = m_camera_list[0] ;
            // Index 0 is the free camera; every camera is reinitialised with the new aspect ratio
            // so none keeps a stretched projection.
            camera.Initialize(a_field_of_view, an_aspect_ratio, a_near_clip_plane, a_far_clip_plane) ;

            // Mise à jour de la camera "aimante"
            camera = m_camera_list[(int)CameraType.LOCK_CAMERA];
            camera.Initialize(a_field_of_view, an_aspect_ratio, a_near_clip_plane, a_far_clip_plane) ;

            // Mise à jour de la camera chase
            camera = m_camera_list[(int)CameraType.CAMERA_MODE_CHASE];
            camera.Initialize(a_field_of_view, an_aspect_ratio, a_near_clip_plane, a_far_clip_plane) ;

            // Mise à jour de la camera orthographique
            camera = m_camera_list[(int)CameraType.CAMERA_ORTHO];
            camera.Initialize(a_field_of_view, an_aspect_ratio, a_near_clip_plane, a_far_clip_plane) ;

            // Mise à jour de la camera de debug
            m_camera_debug.Initialize(a_field_of_view,
                                      an_aspect_ratio,
                                      a_near_clip_plane,
                                      a_far_clip_plane) ;
        }

        /// <summary>
        /// SetNextCameraState : permet de changer de camera
        /// </summary>
        /// <param name="a_camera_type"></param>
        public static void SetNextCameraState(CameraType a_camera_type)
        {
            // No range check: a value outside CameraType or a list not yet initialised throws
            // here.
            m_current_camera_index = (int) a_camera_type ;
            // BeginState runs before the update, so the first frame of the new camera is computed
            // from its freshly set state.
            m_camera_list[m_current_camera_index].BeginState();
            m_camera_list[m_current_camera_index].Update(Evolution.GameTimer, m_current_player_index) ;
        }
        /// <summary>
        /// SetNextCameraState : Permet de changer de camera avec un nouvel état des inputs souris
        /// </summary>
        /// <param name="a_camera_type"></param>
        public static void SetNextCameraState(CameraType a_camera_type, bool an_input_state)
        {
            SetNextCameraState(a_camera_type) ;
            // Set after the switch because SetNextCameraState uses the index of the camera just
            // selected.
            m_camera_list[m_current_camera_index].UpdateInput = an_input_state ;
        }

        /// <summary>
        /// SetNextCameraState : changer de camera avec de nouvelles données
        /// </summary>
        /// <param name="a_camera_type"></param>
        /// <param name="a_camera_data"></param>
        public static void SetNextCameraState(CameraType a_camera_type, EvCameraData a_camera_data)
        {
            // The data is written to the target camera before it becomes current, so the switch
            // below starts it with these values.
            EvBaseCamera camera = GetCamera((int)a_camera_type) ;

            // On change les attributs communs à toutes les camera
            camera.Position = a_camera_data.Position ;
            camera.TargetPosition = a_camera_data.TargetPosition ;
            camera.Pitch = a_camera_data.Pitch ;
            camera.Yaw = a_camera_data.Yaw ;
            camera.DistanceToTarget = a_camera_data.DistanceToTarget ;
            camera.UpdateInput = a_camera_data.InputUpdate ;

            // On change les attributs spécifiques aux camera
            switch(a_camera_type)
            {
                // The explicit cast throws if the list entry is not a lock camera, while the as
                // cast below yields null and fails on the next line instead.
                case CameraType.LOCK_CAMERA :
                    EvLockCamera lock_camera = (EvLockCamera) camera ;
                    lock_camera.Target = a_camera_data.Model ;
                    break;

                case CameraType.CAMERA_MODE_CHASE :
                    EvChaseCamera chase_camera = camera as EvChaseCamera ;
                    chase_camera.Target = a_camera_data.Model ;
                    break ;
            }

            // On place la camera en state 'active'
            SetNextCameraState(a_camera_type) ;
        }

        /// <summary>
        /// StartCameraShake : permet de commencer un tremblement de camera
        /// Permet de configurer le tremblement 
        /// </summary>
        /// <param name="a_total_duration"></param>
        /// <param name="an_amplitude"></param>
        /// <param name="a_pulsation"></param>
        /// <param name="a_deadening"></param>
        /// <param name="a_shake_axis_combination"></param>
        public static void StartCameraShake(float a_total_duration, float an_amplitude, float a_pulsation, float a_deadening, byte a_shake_axis_combination)
        {
            m_camera_list[m_current_camera_index].StartCameraShake(a_total_duration, an_amplitude, a_pulsation, a_deadening, a_shake_axis_combination) ;
        }

        /// <summary>
        /// Permet d'obtenir ou de changer la position cible de la camera courante
        /// </summary>
        public static Vector3 TargetPosition
        {
            get
            {
                return m_camera_list[m_current_camera_index].TargetPosition;
            }
            
            set
            {
                m_camera_list[m_current_camera_index].TargetPosition = value;
            }
        }
        
        /// <summary>
        /// Permet d'obtenir le vecteur up de la camera courante
        /// </summary>
        public static Vector3 Up
        {
            get
            {
                return m_camera_list[m_current_camera_index].Up;
            }
        }
        
        /// <summary>
        /// Permet de (des)activer les événements sur la camera courante
        /// </summary>
        public static bool UpdateInput
        {
            set
            {
                m_camera_list[m_current_camera_index].UpdateInput = value;
            }
        }
        
        /// <summary>
        /// Permet d'obtenir la matrice view de la camera courante
        /// </summary>
        public static Matrix View
        {
            get
            {
                return m_camera_list[m_current_camera_index].ViewMatrix;
            }
        }

        /// <summary>
        /// Permet d'obtenir la matrice view en mode debug
        /// </summary>
        public static Matrix DebugView
        {
            get
            {
                return m_camera_debug.ViewMatrix ;
            }
        }
        
        /// <summary>
        /// Permet d'obtenir le Yaw de la camera courante
        /// </summary>
        public static float Yaw
        {
            get
            {
                return m_camera_list[m_current_camera_index].Yaw;
            }
        }
        public static bool m_vibrations_on = false ;
        public static bool m_axis_inverted = false ;
    }
}
