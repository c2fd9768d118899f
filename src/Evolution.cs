using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Evolution.EvCameras;
using Evolution.EvGameState;
using Evolution.EvGameState.EvGameScreens;
using Evolution.EvGameState.EvNetworkScreens;
using Evolution.EvHelpers;
using Evolution.EvGraphics.EvParticles;
using Evolution.EvGraphics.EvPostEffects;
using Evolution.EvGraphics;
using Evolution.EvInput;
using Evolution.EvNetwork;
using Evolution.EvPhysics;
using Evolution.EvSettings;
using Evolution.EvShaders;
using Evolution.EvSound;
using System.Collections.Generic;
using Evolution.EvResources;

using System.Reflection;

using Evolution.EvGame.EvParty;

namespace Evolution
{
    /// <summary>
    /// Classe principale du projet, définissant toutes les propriétés actuelles sur le jeu
    /// à tout moment (champ de vision, mode de projection, füt de réalisme, fréquence...)
    /// il instancie de plus l'ensemble des variables nécessaires au bon déroulement du jeu ainsi
    /// que les éléments nécessaires au niveau actuel du jeu (éléments physiques, graphiques, sons...)
    /// </summary>
    public class Evolution : Game
    {
        /// <summary>
        /// Number maximal of contact for a complete simulation
        /// </summary>
        public const uint MAX_CONTACTS_COUNT = 256;

		/// <summary>
		/// Name of the setting file
		/// </summary>
        public const string SETTINGS_FILENAME = "Evolv.xml";

        /// <summary>
        /// Version of the loaded engine
        /// </summary>
		public static readonly string ASSEMBLY_VERSION = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

        private static Color m_ambient_light_color = Color.DarkGreen;
        private bool m_background_has_been_cleared;
        private static float m_clip_plane_near_dist = 10f;
        private static float m_clip_plane_far_dist = 10000f;
        private static Microsoft.Xna.Framework.Content.ContentManager m_content_manager = null;
        private static float m_FOV = MathHelper.ToRadians(45f);
        private static GameTime m_game_time;
        private static List<EvGraphics.IEvGraphicContent> m_graphic_content_manager = new List<EvGraphics.IEvGraphicContent>();
        private static GraphicsDevice m_graphic_device = null;
        private static GraphicsDeviceManager m_graphic_manager = null;
        private static Matrix m_inverse_view_matrix;
        private static EvPhysics.EvPhysicWorld m_physic_world;
        private static GlowEffectComponent m_glow_post_effect = null;
        private static Matrix m_projection_matrix;
        private bool m_no_sound;
        private static bool m_no_particles = false;
        private bool m_no_bloom;
        private static EvSettings.EvEngineSettings m_settings = null;
        private static EvSoundManager3D m_sound_manager = null;
        private static EvGameState.EvScreenManager m_screen_manager = null;
        private static Matrix m_view_matrix;
        private static Color m_directional_color = Color.WhiteSmoke;
        private static Vector3 m_directional_light_direction = (Vector3.Down + Vector3.Forward) / 2f;
        private static Vector3 m_hemi_direction = Vector3.Down;
        private static Vector4 m_sky_color = Color.Blue.ToVector4();
        private static EvGraphics.EvSpriteManager m_sprite_manager = null;
        private static EvGraphics.EvFont m_font_manager = null;
        private static Vector4 m_ground_color = Color.Brown.ToVector4();
        private static Matrix m_world_matrix;

        /// <summary>
        /// Magnitude of the gravity
        /// </summary>
        public static float m_gravity_magnitude = 1000f;

        private static EvBaseNetworkSession m_windows_net_session = null;
        private static StorageDevice m_storage_device = null;
        private static object m_state_ob_storage = null;

        /// <summary>
        /// Index of the default player pad
        /// </summary>
        public static PlayerIndex m_default_player_index = PlayerIndex.One;

        /// <summary>
        /// The game has been launched from an accepted invitation
        /// </summary>
        public static bool m_invited_session = false;

        private static EvGlobalResourcesManager m_global_resources_manager = null;

        private Color m_background_color = Color.Black;

        /// <summary>
        /// Delegate
        /// </summary>
        public delegate void EvDelegate();

        /// <summary>
        /// Active the Additive Alpha (fast) in the game
        /// </summary>
        public static bool AdditiveAlpha
        {
            // This is write-only. Setting false only disables blending and leaves the blend
            // factors as they were.
            set
            {
                // Additive blending: result = src * srcAlpha + dest. The destination is never
                // darkened, so the order of drawing does not matter.
                if (value == true)
                {
                    m_graphic_device.RenderState.AlphaBlendEnable = true;
                    m_graphic_device.RenderState.SourceBlend = Blend.SourceAlpha;
                    m_graphic_device.RenderState.DestinationBlend = Blend.One;
                }
                else
                    m_graphic_device.RenderState.AlphaBlendEnable = false;
            }
        }

        /// <summary>
        /// Active the Alpha Channel (slow) in the game
        /// </summary>
        public static bool AlphaBlending
        {
            set
            {
                // Classic blending: result = src * srcAlpha + dest * (1 - srcAlpha). The result
                // depends on draw order, so back-to-front sorting is needed.
                if (value == true)
                {
                    m_graphic_device.RenderState.AlphaBlendEnable = true;
                    m_graphic_device.RenderState.SourceBlend = Blend.SourceAlpha;
                    m_graphic_device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                }
                else
                    m_graphic_device.RenderState.AlphaBlendEnable = false;
            }
        }

        /// <summary>
        /// Ambient color in the game
        /// </summary>
        public static Color AmbientColor
        {
            get { return m_ambient_light_color; }
        }

        /// <summary>
        /// View aspect Ratio
        /// </summary>
        public static float AspectRatio
        {
            get { return m_graphic_device.Viewport.AspectRatio; }
        }

        /// <summary>
        /// Background color for screen rendering
        /// </summary>
        protected Color BackgroundColor
        {
            set { m_background_color = value; }
        }

        /// <summary>
        /// Plane Far distance from camera for refresh
        /// </summary>
        public static float ClipPlaneFar
        {
            get { return m_clip_plane_far_dist; }
        }

        /// <summary>
        /// Plane Near disatnce from camera for refresh
        /// </summary>
        public static float ClipPlaneNear
        {
            get { return m_clip_plane_near_dist; }
        }

        /// <summary>
        /// Graphic device
        /// </summary>
        public static GraphicsDevice Device
        {
            get { return m_graphic_device; }
        }

        /// <summary>
        /// Directional color light
        /// </summary>
        public static Color DirectionalColor
        {
            get { return m_directional_color; }
            set { m_directional_color = value; }
        }

        /// <summary>
        /// Font
        /// </summary>
        public static EvGraphics.EvFont FontManager
        {
            get { return Evolution.m_font_manager; }
        }

        /// <summary>
        /// Return the FOV property
        /// </summary>
        public static float FOV
        {
            get { return m_FOV; }
        }

        /// <summary>
        /// Camera frustum
        /// </summary>
        public static BoundingFrustum Frustrum
        {
            get
            {
                return EvCameraManager.Frustrum;
            }
        }

        /// <summary>
        /// Active the fullscreen for window management
        /// </summary>
        public static bool FullScreen
        {
            get { return m_graphic_manager.IsFullScreen; }
        }

        /// <summary>
        /// Height of window application
        /// </summary>
        public static int GameHeight
        {
            get { return m_graphic_device.Viewport.Height; }
        }

        /// <summary>
        /// Width of window application
        /// </summary>
        public static int GameWidth
        {
            get { return m_graphic_device.Viewport.Width; }
        }

        /// <summary>
        /// Associate the graphic manager of the game
        /// </summary>
        public static GraphicsDeviceManager GraphicManager
        {
            get { return Evolution.m_graphic_manager; }
        }

        public static EvGlobalResourcesManager GlobalResourcesManager
        {
            get { return m_global_resources_manager; ; }
        }

        public static EvGraphics.EvPostEffects.GlowEffectComponent GlowPostEffect
        {
            get { return m_glow_post_effect; }
        }

        /// <summary>
        /// The Sound Manager of the game
        /// </summary>
        public static EvSoundManager3D SoundManager
        {
            get { return m_sound_manager; }
        }

        internal static EvGraphics.EvSpriteManager SpriteManager
        {
            get { return Evolution.m_sprite_manager; }
        }

        public static EvGameState.EvScreenManager ScreenManager
        {
            get { return Evolution.m_screen_manager; }
        }

        public static EvSettings.EvEngineSettings Settings
        {
            get { return Evolution.m_settings; }
        }

        /// <summary>
        /// Active the VSYNC in the game
        /// </summary>
        public static bool SynchronizeWithVerticalRetrace
        {
            set
            {
                // The manager is touched only when the value really changes. This avoids a
                // needless ApplyChanges, which resets the device.
                if (value != m_graphic_manager.SynchronizeWithVerticalRetrace)
                {
                    m_graphic_manager.SynchronizeWithVerticalRetrace = value;

                    // Before the device exists, the preference is only stored and takes effect
                    // when the device is created.
                    if (Device != null)
                        m_graphic_manager.ApplyChanges();
                }
            }
        }


        /// <summary>
        /// Color of the sky
        /// </summary>
        public static Vector4 SkyColor
        {
            get { return Evolution.m_sky_color; }
            set { Evolution.m_sky_color = value; }
        }

        /// <summary>
        /// Color of the ground
        /// </summary>
        public static Vector4 GroundColor
        {
            get { return m_ground_color; }
            set { m_ground_color = value; }
        }

        /// <summary>
        /// Direction of directional light in the game
        /// </summary>
        public static Vector3 HemiDirection
        {
            get { return m_hemi_direction; }
            set { m_hemi_direction = value; }
        }

        /// <summary>
        /// Provides a snapshot of timing values.
        /// </summary>
        public static GameTime GameTimer
        {
            get { return m_game_time; }
        }

        /// <summary>
        /// Inverse matrix of current view
        /// </summary>
        public static Matrix InverseView
        {
            get { return m_inverse_view_matrix; }
        }

        private static bool IsModel(EvGraphics.IEvGraphicContent an_item)
        {
            return an_item is EvGraphics.EvModel;
        }

        private static bool IsTexture(EvGraphics.IEvGraphicContent an_item)
        {
            return an_item is EvGraphics.EvTexture;
        }

        /// <summary>
        /// Physic world
        /// </summary>
        public static EvPhysics.EvPhysicWorld PhysicWorld
        {
            get { return Evolution.m_physic_world; }
        }

        /// <summary>
        /// Projection matrix of current view
        /// </summary>
        public static Matrix ProjectionMatrix
        {
            get { return m_projection_matrix; }
        }

        /// <summary>
        /// Direction of directional light in the game
        /// </summary>
        public static Vector3 LightDirection
        {
            get { return m_directional_light_direction; }
            set { m_directional_light_direction = value; }
        }

        internal static bool NoParticles
        {
            get { return m_no_particles; }
        }

        /// <summary>
        /// Associate the current view matrix for rendering and reload the current inverse view matrix
        /// </summary>
        public static Matrix ViewMatrix
        {
            get { return Evolution.m_view_matrix; }
            set
            {
                m_view_matrix = value;

                // Update inverse view matrix
                m_inverse_view_matrix = Matrix.Invert(m_view_matrix);
            }
        }

        /// <summary>
        /// Change current world matrix for rendering
        /// </summary>
        public static Matrix WorldMatrix
        {
            get { return Evolution.m_world_matrix; }
            set { Evolution.m_world_matrix = value; }
        }

        /// <summary>
		/// Constructor of the Evolution game, initialize all necessary variables of the game
        /// </summary>
		public Evolution()
        {
            // The content list is static and outlives any single Game instance. Stale textures and
            // models registered by an earlier instance are dropped before the new device exists.
            m_graphic_content_manager.RemoveAll(new Predicate<EvGraphics.IEvGraphicContent>(IsTexture));
            // Only textures and models are removed. Other IEvGraphicContent entries stay in the
            // shared list.
            m_graphic_content_manager.RemoveAll(new Predicate<EvGraphics.IEvGraphicContent>(IsModel));

            // Create the graphic manager
            m_graphic_manager = new GraphicsDeviceManager(this);

            // The content manager
            m_content_manager = new Microsoft.Xna.Framework.Content.ContentManager(Services);

            // Create the screen manager component.
            m_screen_manager = new EvGameState.EvScreenManager(this);

            Components.Add(m_screen_manager);

            // Create the sprite manager component
            m_sprite_manager = new EvSpriteManager(this);
            // DrawOrder values sort the overlays: glow at 900 draws first, then sprites at 1000,
            // fonts at 1001 and messages at 1002. The post effect therefore never covers 2D text
            // or sprites.
            m_sprite_manager.DrawOrder = 1000;

            Components.Add(m_sprite_manager);

            // create font manager component
            m_font_manager = new EvFont(this);
            m_font_manager.DrawOrder = 1001;
            Components.Add(m_font_manager);

            // representation size for window application
            m_graphic_manager.IsFullScreen = true;
            m_screen_manager.PartyGlobal.m_full_screen = true;
            m_graphic_manager.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            m_screen_manager.PartyGlobal.m_resolution_width = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            m_graphic_manager.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            m_screen_manager.PartyGlobal.m_resolution_height = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            m_graphic_manager.PreferredBackBufferFormat = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format;
            m_screen_manager.PartyGlobal.m_surface_format = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format;

            // No anti-aliasing
            m_graphic_manager.PreferMultiSampling = false;

            // No fixed cadence update
            IsFixedTimeStep = false;

            // Lock Vertical Retrace
            m_graphic_manager.SynchronizeWithVerticalRetrace = true;

            // Real-time physic rendering
            m_physic_world = new EvPhysics.EvPhysicWorld(MAX_CONTACTS_COUNT);

            // This handler is attached before any particle system can be removed, so every removed
            // EvParticlesSystem is disposed. Other component types removed from the collection are
            // left as they are.
            Components.ComponentRemoved += this.OnRemoveGameComponent;

            // Create sound manager component
            m_sound_manager = new EvSoundManager3D(this);
            Components.Add(m_sound_manager);

            // Create message manager component
            EvMessageDisplay evMessageDisplay = new EvMessageDisplay(this);
            evMessageDisplay.DrawOrder = 1002;
            Components.Add(evMessageDisplay);

            // Create xbox system component (Guide, simple avatar,..)
            Components.Add(new GamerServicesComponent(this));
            // This handler is static on NetworkSession and holds this instance. An invitation
            // accepted while the game runs calls back into it at any time.
            NetworkSession.InviteAccepted += this.InviteAcceptedEventHandler;

            m_glow_post_effect = new GlowEffectComponent(this);
            // Glow starts hidden. DoLoadPartySettings turns it on only if the saved party settings
            // ask for bloom.
            m_glow_post_effect.Visible = false;
            // This is below the sprite, font and message components, so glow is applied before any
            // 2D overlay is drawn.
            m_glow_post_effect.DrawOrder = 900;

            Components.Add(m_glow_post_effect);
        }

        /// <summary>
        /// Create a sphere object in the physic world
        /// </summary>
        /// <param name="a_mass">mas of the object</param>
        /// <param name="a_radius">radius of the sphere object</param>
        /// <param name="a_position">position in the world</param>
        /// <param name="an_orientation">(quaternion) orientation of the object</param>
        /// <param name="a_velocity">velocity in the physic world</param>
        /// <param name="is_activated">is activated in the world</param>
        /// <param name="an_acceleration">(for gravity) accelaration in the world</param>
        /// <param name="a_linear_damping">damping</param>
        /// <param name="a_friction">friction coeff</param>
        /// <param name="a_restitution">restitution coeff</param>
        /// <returns>The collision sphere object created</returns>
        public static EvPhysics.EvCollisionSphere AddPhysicObject(double a_mass, double a_radius,
            EvPhysics.EvPhysicVector3 a_position,
            EvPhysics.EvPhysicQuaternion an_orientation,
            EvPhysics.EvPhysicVector3 a_velocity,
            bool is_activated,
            EvPhysics.EvPhysicVector3 an_acceleration,
            double a_linear_damping,
            double a_friction,
            double a_restitution)
        {
            // The sphere is added to the world's ball list and returned, so the caller can keep
            // moving it.
            EvPhysics.EvCollisionSphere sph = new EvPhysics.EvCollisionSphere();
            sph.SetState(a_mass, a_radius, a_position, an_orientation, a_velocity, a_linear_damping, a_friction, a_restitution);
            sph.Activated = is_activated;

            // Equation sur l'accélération
            sph.m_body.Acceleration = an_acceleration;

            PhysicWorld.m_balls_list.Add(sph);

            return sph;
        }

        /// <summary>
        /// Create a box object in the physic world
        /// </summary>
        /// <param name="a_mass">mas of the object</param>
        /// <param name="an_extents">extents of the box object</param>
        /// <param name="a_position">position in the world</param>
        /// <param name="an_orientation">(quaternion) orientation of the object</param>
        /// <param name="a_velocity">velocity in the physic world</param>
        /// <param name="is_activated">is activated in the world</param>
        /// <param name="an_acceleration">(for gravity) accelaration in the world</param>
        public static void AddPhysicObject(double a_mass, EvPhysics.EvPhysicVector3 an_extents,
            EvPhysics.EvPhysicVector3 a_position,
            EvPhysics.EvPhysicQuaternion an_orientation,
            EvPhysics.EvPhysicVector3 a_velocity,
            bool is_activated,
            EvPhysics.EvPhysicVector3 an_acceleration)
        {
            // Unlike spheres, the box is not returned and its Activated flag is not set.
            // is_activated goes unused here.
            EvPhysics.EvCollisionBox cbox = new EvPhysics.EvCollisionBox();
            cbox.SetState(a_position, an_orientation, an_extents, a_velocity, a_mass);

            // Equation sur l'accélération
            cbox.m_body.Acceleration = an_acceleration;

            Evolution.m_physic_world.m_boxes_list.Add(cbox);
        }

        /// <summary>
        /// Clear the background color of the graphic manager
        /// </summary>
        protected void ClearBackground()
        {
            // The flag holds across the whole Draw call, so only the first caller in a frame
            // clears the back buffer. Draw resets it at the end of the frame.
            if (m_background_has_been_cleared == false)
            {
                m_graphic_manager.GraphicsDevice.Clear(m_background_color);
                m_background_has_been_cleared = true;
            }
        }

        /// <summary>
        /// Initialize the settings, the optional components, the camera and the matrices
        /// </summary>
        protected override void Initialize()
        {
            // Get the device
            m_graphic_device = this.GraphicsDevice;

            // Settings must be loaded before the camera is set up, so the configured FOV and clip
            // planes reach EvCameraManager.Initialize below.
            LoadSettings();

            // No sounds: remove the sound manager
            if (m_no_sound)
            {
                // Removing the component also nulls the field. Every later user, such as Update
                // and DoLoadPartySettings, must check SoundManager for null.
                Components.Remove(m_sound_manager);
                m_sound_manager = null;
            }

            // No bloom: remove the glow post effect
            if (m_no_bloom)
            {
                // GlowPostEffect becomes null here. Callers such as DoLoadPartySettings check it
                // before setting Visible.
                Components.Remove(m_glow_post_effect);
                m_glow_post_effect = null;
            }

            // Camera initialization
            EvCameraManager.Initialize(m_FOV, AspectRatio, m_clip_plane_near_dist, m_clip_plane_far_dist);

            m_world_matrix = Matrix.Identity;
            m_projection_matrix = EvCameraManager.Projection;
            // This goes through the property setter so the inverse view matrix is computed along
            // with the view.
            ViewMatrix = EvCameraManager.View;

            // base.Initialize initializes the components and calls LoadContent, which needs the
            // camera and matrices already set.
            base.Initialize();
        }

        /// <summary>
        /// Load the needed contents
        /// </summary>
        protected override void LoadContent()
        {
            // Call mother's class Game
            base.LoadContent();

            // Get the device
            m_graphic_device = this.GraphicsDevice;

            // Load shaders
            EvShaderEffect.PointColorShader.Load(m_content_manager);
            EvShaderEffect.TexturePointColorShader.Load(m_content_manager);

            if (m_global_resources_manager != null)
                m_global_resources_manager.LoadContent();
        }

        /// <summary>
        /// Loading of global resources (like fonts, global 3D bones,
        /// effects, textures)
        /// </summary>
        public static void LoadGlobalResources()
        {
            // The null check makes this run once. Later calls, including one from the invitation
            // handler, do nothing.
            if (m_global_resources_manager == null)
            {
                m_global_resources_manager = new EvResources.EvGlobalResourcesManager();
                m_global_resources_manager.LoadContent();

                // The storage selector opens only for a Live-signed-in default pad. Otherwise
                // party settings keep the defaults set in the constructor.
                if (IsDefaultPadValidLiveAccount() == true)
                    LoadPartySettings();

                // Treatment after global resources management
                m_font_manager.Load();
            }
        }

        public static void LoadPartySettings()
        {
            try
            {
                // BeginShowStorageDeviceSelector cannot be opened while the Guide is shown. In
                // that case the load is skipped, not queued.
                if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible == false)
                {
                    // The device is cleared first, so a cancelled or failed selection leaves
                    // SavePartySettings with no device to write to.
                    m_storage_device = null;
                    m_state_ob_storage = "GetDevice for Player One";
                    Microsoft.Xna.Framework.GamerServices.Guide.BeginShowStorageDeviceSelector(Evolution.m_default_player_index, Evolution.GetDevice, Evolution.m_state_ob_storage);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Async callback for the storage selector. It can run on another thread once the player
        /// picks a device or cancels.
        /// </summary>
        private static void GetDevice(IAsyncResult result)
        {
            try
            {
                StorageDevice device = Guide.EndShowStorageDeviceSelector(result);
                Evolution.m_storage_device = device;
                EvFileHelper.XnaUserStorageDevice = device;

                // Settings load only if a connected device was chosen and the default pad is the
                // gamer at slot One. The same test gates saving, so load and save use the same
                // profile.
                if (
                        (m_storage_device != null) &&
                        (m_storage_device.IsConnected) &&
                        (Gamer.SignedInGamers.Count > 0) &&
                        (m_default_player_index == Gamer.SignedInGamers[PlayerIndex.One].PlayerIndex)
                    )
                    Evolution.DoLoadPartySettings(m_storage_device);
            }
            catch
            { }
        }

        private static void DoLoadPartySettings(StorageDevice device)
        {
            // Open a storage container.
            StorageContainer container = device.OpenContainer("Petank Party");

            // Path of the party settings file.
            string filename = Path.Combine(container.Path, "Petank Party.sav");

            EvPartyGlobal party_settings = null;

            // A missing file is not an error. The current PartyGlobal is then kept, and its values
            // are still pushed to glow, camera and sound below.
            if (File.Exists(filename))
                party_settings = (EvPartyGlobal)EvPartyGlobal.Load(filename, typeof(EvPartyGlobal));

            // Close the container
            container.Dispose();

            // PartyGlobal is replaced only when a file was read. The settings below always come
            // from whatever PartyGlobal is current.
            if (party_settings != null)
                Evolution.ScreenManager.PartyGlobal = party_settings;

            if (Evolution.GlowPostEffect != null)
                Evolution.GlowPostEffect.Visible = Evolution.ScreenManager.PartyGlobal.m_bloom_on;

            EvCameraManager.m_vibrations_on = Evolution.ScreenManager.PartyGlobal.m_vibration_on;
            EvCameraManager.m_axis_inverted = Evolution.ScreenManager.PartyGlobal.m_invert_camera_axis;

            if (Evolution.SoundManager != null)
            {
                Evolution.SoundManager.SetVolume("Music", Evolution.ScreenManager.PartyGlobal.m_music_volume);
                Evolution.SoundManager.SetVolume("Default", Evolution.ScreenManager.PartyGlobal.m_fx_volume);
            }

            // The projection is rebuilt with the current viewport aspect, because loaded settings
            // may go with a different resolution.
            EvCameraManager.UpdateResolution(Evolution.FOV, Evolution.AspectRatio, Evolution.ClipPlaneNear, Evolution.ClipPlaneFar);
        }

        public static void SavePartySettings()
        {
            try
            {
                // Saving needs the same conditions that allowed loading. Without a chosen device,
                // for example when the selector was never shown, nothing is written.
                if (
                        (m_storage_device != null) &&
                        (m_storage_device.IsConnected) &&
                        (Gamer.SignedInGamers.Count > 0) &&
                        (m_default_player_index == Gamer.SignedInGamers[PlayerIndex.One].PlayerIndex)
                   )
                    Evolution.DoSavePartySettings(m_storage_device);
            }
            catch
            { }
        }

        private static void DoSavePartySettings(StorageDevice device)
        {
            #region Open de fichier

            // Open a storage container.
            StorageContainer container = device.OpenContainer("Petank Party");

            #endregion

            #region Sauvegarde les propriétés

            // Path of the party settings file.
            string filename = Path.Combine(container.Path, "Petank Party.sav");

            // On sauvegarde les settings de la Party
            Evolution.ScreenManager.PartyGlobal.Save(filename, typeof(EvPartyGlobal));

            #endregion

            #region Sauvegarde le fichier

            // Close the container
            container.Dispose();

            #endregion
        }

        /// <summary>
        /// Load all settings of evolution engine
        /// </summary>
		private void LoadSettings()
        {
            // On load les fichiers de settings
            m_settings = (EvEngineSettings)EvEngineSettings.Load(Path.Combine(EvHelpers.EvDirectories.ContentDirectory, Evolution.SETTINGS_FILENAME), typeof(EvEngineSettings));

            // With no settings file, the static defaults set in the field initializers stay in
            // effect.
            if (Evolution.m_settings != null)
            {
                // Mise à jour des propriétés de la caméra
                Evolution.m_FOV = MathHelper.ToRadians(Evolution.m_settings.FieldOfView);
                Evolution.m_clip_plane_near_dist = Evolution.m_settings.NearClipPlane;
                Evolution.m_clip_plane_far_dist = Evolution.m_settings.FarClipPlane;

                // Mise à jour des propriétés du lumière
                LightDirection = m_settings.LigthDirection;
                DirectionalColor = new Color(m_settings.LightColorDiffuse);
                HemiDirection = m_settings.HemiDirection;
                SkyColor = m_settings.SkyColor;
                GroundColor = m_settings.GroundColor;

                // No sounds in the game
                m_no_sound = m_settings.NO_SOUND;

                // No particles in the game
                Evolution.m_no_particles = m_settings.NO_PARTICLES;

                // No bloom in the game
                m_no_bloom = m_settings.NO_BLOOM;
            }
        }

        internal static void RegisterGraphicContent(EvGraphics.IEvGraphicContent an_item)
        {
            // The list is never reassigned here, so this null check only guards against a static
            // initialization order problem.
            if (m_graphic_content_manager != null)
                m_graphic_content_manager.Add(an_item);
        }

        /// <summary>
        /// Save all settings of evolution engine
        /// </summary>
		private void SaveSettings()
        {
            if (m_settings == null)
                m_settings = new EvEngineSettings();

            m_settings.FONT_0_SPACING = FontManager.Spacing;
            m_settings.FONT_1_SPACING = FontManager.SecondSpacing;

            // Settings are loaded from ContentDirectory but saved to ExeDirectory.
            m_settings.Save(Path.Combine(EvHelpers.EvDirectories.ExeDirectory, Evolution.SETTINGS_FILENAME), typeof(EvEngineSettings));
        }

        /// <summary>
        /// Allow display particles as game components
        /// </summary>
        public void StartParticlesDisplay()
        {
            // This touches only components that are EvParticlesSystem instances. Others in the
            // collection are not affected.
            foreach (Microsoft.Xna.Framework.GameComponent comp in this.Components)
            {
                if (comp is EvParticlesSystem)
                {
                    EvParticlesSystem part_syst = comp as EvParticlesSystem;

                    part_syst.Enabled = true;
                    part_syst.Visible = true;
                }
            }
        }

        /// <summary>
        /// Stop particles game components for display
        /// </summary>
        public void StopParticlesDisplay()
        {
            foreach (Microsoft.Xna.Framework.GameComponent comp in this.Components)
            {
                if (comp is EvParticlesSystem)
                {
                    EvParticlesSystem part_syst = comp as EvParticlesSystem;

                    part_syst.Enabled = false;
                    part_syst.Visible = false;
                }
            }
        }

        /// <summary>
        /// Unload all necessary unmanaged contents
        /// </summary>
        protected override void UnloadContent()
        {
            // Unload shaders
            EvShaderEffect.PointColorShader.Dispose();
            EvShaderEffect.TexturePointColorShader.Dispose();

            // Unload GlobalResourcesManager
            if (m_global_resources_manager != null)
                m_global_resources_manager.UnloadContent();

            // This runs after the shaders are disposed. It frees everything loaded through
            // m_content_manager, including those shader assets.
            m_content_manager.Unload();
        }

        /// <summary>
        /// Default update fonction for Game object (allow to managa event keyboard, mouse, camera refresh, physic world)
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
        {
            // Clear all sprites in the sprite batch.
            m_sprite_manager.ClearList();

            // Clear all datas in the font manager
            m_font_manager.Clear();

            // The game timer
            m_game_time = gameTime;

            // Mise à jour du clavier
            EvKeyboard.Update(gameTime);

            #region Mise à jour des manettes / gamepad

            // Mise à jour des gamepads
            EvGamePadsManager.Update();

            #endregion

            #region Mise à jour des données de la souris

            // IsActive is passed so mouse input is handled differently when the window is not
            // focused.
            EvMouse.Update(this.IsActive, gameTime);

            #endregion

            #region Gestion des caméras

            // Mise à jour de la caméra
            EvCameraManager.Update(gameTime);

            // Update view matrix
            if (EvCameraManager.DebugMode == false)
                ViewMatrix = EvCameraManager.View;
            else
                ViewMatrix = EvCameraManager.DebugView;

            // Update projection matrix
            m_projection_matrix = EvCameraManager.Projection;

            #endregion

            #region Gestion du physic world

            // Simule la physique de physic world
            if (m_physic_world != null)
                m_physic_world.RunPhysic(gameTime.ElapsedGameTime.TotalSeconds);

            #endregion

            #region Mise à jour de l'écouteur du son

            if (m_sound_manager != null)
            {
                m_sound_manager.Listener.Position = EvCameraManager.Position;
                m_sound_manager.Listener.Forward = EvCameraManager.Forward;
                m_sound_manager.Listener.Up = EvCameraManager.Up;
                // Listener velocity is left at zero, so no Doppler shift comes from camera motion.
                m_sound_manager.Listener.Velocity = Vector3.Zero;
            }

            #endregion

            // base.Update runs last, so every component sees this tick's input, camera matrices,
            // physics step and sound listener.
            base.Update(gameTime);
        }

        /// <summary>
        /// Begin drawing frame, update the view matrix
        /// </summary>
        /// <returns>If the frame can be drawn</returns>
        protected override bool BeginDraw()
        {
            // The view matrix is set again just before drawing. Camera changes made after
            // Evolution.Update, by components updated later in the same tick, still reach this
            // frame's render.
            if (EvCameraManager.DebugMode == false)
                ViewMatrix = EvCameraManager.View;
            else
                ViewMatrix = EvCameraManager.DebugView;

            return base.BeginDraw();
        }

        /// <summary>
        /// Drawing method, allow to draw 2D sprites and various 3D elements in the game
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw(GameTime gameTime)
        {
            // Clear background
            ClearBackground();

            // Alpha blending off for 3D models
            AlphaBlending = false;
            // Depth testing is turned back on each frame, because 2D components drawn earlier may
            // leave it off.
            GraphicsDevice.RenderState.DepthBufferEnable = true;

            // Set samplerstates for 3D rendering
            GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            GraphicsDevice.SamplerStates[0].AddressW = TextureAddressMode.Wrap;

            // Rendering Boards
            base.Draw(gameTime);

            // Physic world rendering
            m_physic_world.RenderDebug();

            // Resetting the flag only after base.Draw lets ClearBackground run once per frame. A
            // second call during the same Draw, from a component or screen, will not wipe what has
            // already been drawn.
            m_background_has_been_cleared = false;
        }

        private void OnRemoveGameComponent(object a_sender, GameComponentCollectionEventArgs an_event_arg)
        {
            if (an_event_arg.GameComponent is EvParticlesSystem)
            {
                EvParticlesSystem part_system = (EvParticlesSystem)an_event_arg.GameComponent;
                part_system.Dispose();
            }
        }

        /// <summary>
        /// Free all managed or unmanaged object
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Party settings are saved before anything is disposed, while the storage device and
            // PartyGlobal still exist.
            SavePartySettings();

            // Free Camera
            EvCameraManager.Dispose();

            // Free Physic World
            if (m_physic_world != null)
                m_physic_world.Dispose();

            base.Dispose(disposing);
        }

        internal static void AddWindowsNetSession(EvBaseNetworkSession a_net_session)
        {
            // Only one session is kept. Storing a new one replaces the reference without shutting
            // the old one down.
            m_windows_net_session = a_net_session;
        }

        internal static EvBaseNetworkSession GetWindowsNetSession()
        {
            return m_windows_net_session;
        }

        public static bool IsDefaultPadValidLiveAccount()
        {
            // An empty collection means nobody is signed in, so there is no Live account to check.
            if (Gamer.SignedInGamers.Count == 0)
                return false;

            // The indexer returns null for a pad with no signed-in gamer, which this check guards
            // against.
            if (Gamer.SignedInGamers[m_default_player_index] != null)
            {
                SignedInGamer gamer = Gamer.SignedInGamers[m_default_player_index];
                if (gamer.IsSignedInToLive == true)
                    return true;
            }

            return false;
        }

        private void InviteAcceptedEventHandler(object sender, InviteAcceptedEventArgs e)
        {
            // The flag is set before anything else, so later code knows this launch came from an
            // invitation even if joining fails.
            m_invited_session = true;

            // An invitation can arrive before the menus have loaded global resources. They are
            // loaded here so the screens below can use them.
            if (m_global_resources_manager == null)
                Evolution.LoadGlobalResources();

            IEvMessageDisplay msg = (IEvMessageDisplay)Services.GetService(typeof(IEvMessageDisplay));
            if (msg != null)
                msg.DisplayMessage(Resource.JoinInviteSession);

            // Fermeture de la session existante
            if (m_windows_net_session != null)
            {
                // Any current session is shut down before joining, so only one network session is
                // held.
                m_windows_net_session.ShutDown(Resource.JoinInviteSession);
                m_windows_net_session = null;
            }

            // Accepter l'invitation et joindre la session comme client
            try
            {
                // One local gamer joins the invited session.
                NetworkSession session = NetworkSession.JoinInvited(1);

                if (session != null)
                {
                    // The default pad follows the gamer at slot One, so saves and input go with
                    // the accepted invitation.
                    if ((Gamer.SignedInGamers.Count > 0) && (Gamer.SignedInGamers[PlayerIndex.One] != null))
                        Evolution.m_default_player_index = Gamer.SignedInGamers[PlayerIndex.One].PlayerIndex;

                    Evolution.ScreenManager.PartyGlobal.m_network_type = EvPartyGlobal.EvPartyNetworkType.XBOX_live;
                    Evolution.ScreenManager.PartyGlobal.m_player_type = EvPartyGlobal.EvPartyPlayerType.Client;

                    // The screens are stacked in order: background, main menu, multiplayer, then
                    // session. Backing out of the session returns through the menus.
                    EvLoadingScreen.Load(
                        Evolution.ScreenManager,
                        false,
                        new EvMusicalBackgroundScreen("MenuBG"),
                        new EvGameState.EvGameScreens.EvPPScreen.EvPPMainMenuScreen(Evolution.ScreenManager),
                        new EvGameState.EvGameScreens.EvPPScreen.EvPPMultiplayerScreen(),
                        new EvCreateOrFindSessionScreen(session, Evolution.ScreenManager)
                        );
                }
            }
            catch (Exception exc)
            {
                // A failed join only shows a message. m_invited_session stays true.
                if (msg != null)
                    msg.DisplayMessage(exc.Message);
            }
        }
    }
}
