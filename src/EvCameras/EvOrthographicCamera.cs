/*
 * Builds a fixed orthographic camera. Only the clip plane arguments are used: the field of view
 * argument is ignored, and the aspect ratio comes from the global game value.
 */
using Microsoft.Xna.Framework;



namespace Evolution.EvCameras
{
    class EvOrthographicCamera : EvBaseCamera
    {
        public override void Initialize(float a_field_of_view, float an_aspect_ratio, float a_near_clip_plane, float a_far_clip_plane)
        {
            m_near_clip_plane = a_near_clip_plane;
            m_far_clip_plane = a_far_clip_plane;

            m_aspect_ratio = Evolution.AspectRatio;

            m_view_matrix = Matrix.CreateLookAt(new Vector3(0, 0, 100), Vector3.Zero, Vector3.Up);
            m_inv_view_matrix = Matrix.Invert(m_view_matrix);

            // The view box is GameWidth by GameHeight, centred on the axis looking at the origin.
            m_projection_matrix = Matrix.CreateOrthographic(Evolution.GameWidth, Evolution.GameHeight, m_near_clip_plane, m_far_clip_plane);
        }
    }
}
