namespace EvolvA
{
    /// <summary>
    /// Physics constants of a level, read from XML (level&lt;N&gt;Physics). The defaults are the
    /// values the game uses before the settings are loaded.
    /// </summary>
    public class EvPhysicsSettings
    {
        public float m_plane_friction = 0.4f;
        public float m_plane_restitution = -0.5f;
        /// <summary>
        /// Gravity is (0, -m_y_gravity_magnitude, 0).
        /// </summary>
        public float m_y_gravity_magnitude = 1000f;
        /// <summary>
        /// Floor drag; the super-heavy ball gets ten times this.
        /// </summary>
        public float m_friction_on_floor = 0.01f;
        public float m_jack_friction = 0.005f;
        public float m_jack_restitution = 0.99f;
    }
}
