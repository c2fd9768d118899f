using Evolution.EvGraphics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Evolution.EvSettings
{
    /// <summary>
    /// Classe squellette pour tous les paramètres de réglages d'Garverel
    /// </summary>
    public class EvEngineSettings : EvSettings
    {
        #region Fields && Properties

        // Field of View de la caméra
        public float FieldOfView = 40f;

        #region "Plans de clipage de l'Garverel's engine"
        // Plan de clipage proche (vision rapprochée).
        public float NearClipPlane = 20;
        // Plan de clipage éloigné (vision éloignée).
        public float FarClipPlane = 20000;
        #endregion

        #region Lumières de Garverel
        /// <summary>
        /// Points down and to the side; shaders normally need it normalised, and this value is not
        /// of unit length.
        /// </summary>
        public Vector3 LigthDirection = new Vector3(-0.8f, -1f, 0.25f);
        public Vector3 LightColorDiffuse = new Vector3(0.75f, 0.75f, 0.65f);
        #endregion

        #region Lumière hemisphérique de Garverel
        public Vector3 HemiDirection = new Vector3(0f, -1f, 0f);
        /// <summary>
        /// The hemisphere light blends between the sky colour and the ground colour along
        /// HemiDirection.
        /// </summary>
        public Vector4 SkyColor = new Vector4(0.75f, 0.70f, 0.60f, 1f);
        public Vector4 GroundColor = new Vector4(0.2f, 0.25f, 0.35f, 1f);
        #endregion

        #region Fonts
        public float FONT_0_SPACING, FONT_1_SPACING;
        #endregion

        #region Sound and Music
        /// <summary>
        /// Si true le jeu démarre sans aucune musique
        /// </summary>
        public bool NO_SOUND;
        #endregion


        #region Optimisations

        /// <summary>
        /// If true, particle effects are skipped.
        /// </summary>
        public bool NO_PARTICLES;

        /// <summary>
        /// Si true le jeu démarre sans bloom
        /// Ceci si la carte graphique ne supporte pas le bloom
        /// </summary>
        public bool NO_BLOOM;
        #endregion

        #endregion
    }
}
