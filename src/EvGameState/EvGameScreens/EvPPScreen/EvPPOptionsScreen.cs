/*
 * Options menu that edits pending copies of the shared settings held in ScreenManager.PartyGlobal.
 * The constructor seeds each entry and its matching field from PartyGlobal. The entry handlers
 * then update only the fields, except that volume changes are also sent to the sound manager at
 * once so they can be heard. OnValidate copies every field back to PartyGlobal, pushes the camera
 * flags to EvCameraManager and the bloom flag to the glow effect, and exits. OnCancel only
 * restores the two volumes from PartyGlobal and exits, so every other pending change is dropped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Evolution.EvGameState.EvGameScreens.EvMenuItem;
using Evolution.EvCameras;

namespace Evolution.EvGameState.EvGameScreens.EvPPScreen
{
    class EvPPOptionsScreen : EvMenuScreen
    {
        /// <summary>
        /// These initial values are overwritten in the constructor for every setting that is read
        /// from PartyGlobal.
        /// </summary>
        public bool m_vibration_on = true;

		public bool m_bloom_on;

		/// <summary>
		/// This flag has no menu entry and is not loaded from PartyGlobal, so unless it is set from
		/// outside it stays true, and OnValidate stores true.
		/// </summary>
		public bool m_particles_high = true;

		public bool m_invert_arrow_axis;

		public bool m_invert_camera_axis;

		public bool m_screen_help = true;

		public float m_music_volume = 0.5f;

		public float m_fx_volume = 0.5f;

        public float m_paddle_sensitivity = 1.0f;

		public int m_resolution_width = 640;

		public int m_resolution_height = 480;

        public SurfaceFormat m_surface_format = SurfaceFormat.Bgra5551;

        /// <summary>
        /// Fixed entry positions laid out in three columns at x 375, 775 and 1075, with rows 50
        /// apart, and the validate button lower at (640, 570).
        /// </summary>
        private readonly Vector2 BLOOM_POSITION = new Vector2(775f, 350f); 
        private readonly Vector2 VIBRATION_POSITION = new Vector2(775f, 400f);
        private readonly Vector2 INVERT_ARROW_POSITION = new Vector2(1075f, 350f);
        private readonly Vector2 INVERT_CAMERA_POSITION = new Vector2(1075f, 400f);
        private readonly Vector2 ON_SCREEN_POSITION = new Vector2(1075f, 450f);
        private readonly Vector2 MUSIC_VOLUME_POSITION = new Vector2(375f, 350f);
        private readonly Vector2 MUSIC_FX_POSITION = new Vector2(375f, 400f);
        private readonly Vector2 PADDLE_SENSIBILITY_POSITION = new Vector2(375f, 450f);
        private readonly Vector2 VALIDATE_POSITION = new Vector2(640f, 570f);

		public EvPPOptionsScreen( EvScreenManager a_screen_manager )
			: base( ResourcePetanque.Options )
		{
            // ScreenManager must be set here, before the PartyGlobal reads below; the base
            // constructor receives only the title.
            this.ScreenManager = a_screen_manager;

			// Each checkbox's Checked state and its field are seeded from the same PartyGlobal
			// value, so validating without touching an entry writes back what was already stored.
			EvCheckBoxMenuEntry v_bloom_entry = new EvCheckBoxMenuEntry( ResourcePetanque.Bloom, ResourcePetanque.BloomState );
			v_bloom_entry.Checked = ScreenManager.PartyGlobal.m_bloom_on;
			m_bloom_on = ScreenManager.PartyGlobal.m_bloom_on;
            v_bloom_entry.Position = BLOOM_POSITION;
			v_bloom_entry.m_on_selected_event += this.OnBloom;

			EvCheckBoxMenuEntry v_vibration_entry = new EvCheckBoxMenuEntry( ResourcePetanque.Vibration, ResourcePetanque.VibrationState );
			v_vibration_entry.Checked = ScreenManager.PartyGlobal.m_vibration_on;
			m_vibration_on = ScreenManager.PartyGlobal.m_vibration_on;
			v_vibration_entry.Position = VIBRATION_POSITION;
			v_vibration_entry.m_on_selected_event += this.OnVibration;

			EvCheckBoxMenuEntry v_invert_arrow_entry = new EvCheckBoxMenuEntry( ResourcePetanque.InvertArrowAxis, ResourcePetanque.InvertArrowAxisState );
			v_invert_arrow_entry.Checked = ScreenManager.PartyGlobal.m_invert_arrow_axis;
			m_invert_arrow_axis = ScreenManager.PartyGlobal.m_invert_arrow_axis;
			v_invert_arrow_entry.Position = INVERT_ARROW_POSITION;
			v_invert_arrow_entry.m_on_selected_event += this.OnInvertArrow;

			EvCheckBoxMenuEntry v_invert_camera_entry = new EvCheckBoxMenuEntry( ResourcePetanque.InvertCameraAxis, ResourcePetanque.InvertCameraAxisState );
			v_invert_camera_entry.Checked = ScreenManager.PartyGlobal.m_invert_camera_axis;
			m_invert_camera_axis = ScreenManager.PartyGlobal.m_invert_camera_axis;
			v_invert_camera_entry.Position = INVERT_CAMERA_POSITION;
			v_invert_camera_entry.m_on_selected_event += this.OnInvertCamera;

			EvCheckBoxMenuEntry v_screen_help_entry = new EvCheckBoxMenuEntry( ResourcePetanque.OnScreenHelp, ResourcePetanque.OnScreenHelpState );
			v_screen_help_entry.Checked = ScreenManager.PartyGlobal.m_screen_help;
			m_screen_help = ScreenManager.PartyGlobal.m_screen_help;
			v_screen_help_entry.Position = ON_SCREEN_POSITION;
			v_screen_help_entry.m_on_selected_event += this.OnScreenHelp;

			// Volume sliders range from 0 to 1 and the paddle-sensitivity slider from 0.5 to 4.
			// Each CurrentValue is assigned before its MinValue and MaxValue are set.
			EvSliderMenuEntry v_slider_music_volume = new EvSliderMenuEntry( ResourcePetanque.MusicVolume, ResourcePetanque.MusicVolumeState );
			v_slider_music_volume.Position = MUSIC_VOLUME_POSITION;
			v_slider_music_volume.m_on_selected_event += this.OnMusicVolume;
			v_slider_music_volume.CurrentValue = ScreenManager.PartyGlobal.m_music_volume;
			m_music_volume = ScreenManager.PartyGlobal.m_music_volume;
			v_slider_music_volume.MaxValue = 1.0f;
			v_slider_music_volume.MinValue = 0.0f;

			EvSliderMenuEntry v_slider_fx_volume = new EvSliderMenuEntry( ResourcePetanque.FxVolume, ResourcePetanque.FxVolumeState );
            v_slider_fx_volume.Position = MUSIC_FX_POSITION;
			v_slider_fx_volume.m_on_selected_event += this.OnFxVolume;
			v_slider_fx_volume.CurrentValue = ScreenManager.PartyGlobal.m_fx_volume;
			m_fx_volume = ScreenManager.PartyGlobal.m_fx_volume;
			v_slider_fx_volume.MaxValue = 1.0f;
			v_slider_fx_volume.MinValue = 0.0f;

			EvSliderMenuEntry v_slider_paddle_sensitivity = new EvSliderMenuEntry( ResourcePetanque.PaddleSensitivity, ResourcePetanque.PaddleSensitivityState );
			v_slider_paddle_sensitivity.Position = PADDLE_SENSIBILITY_POSITION;
			v_slider_paddle_sensitivity.m_on_selected_event += this.OnPaddleSensitivity;
			v_slider_paddle_sensitivity.CurrentValue = ScreenManager.PartyGlobal.m_paddle_sensitivity;
			m_paddle_sensitivity = ScreenManager.PartyGlobal.m_paddle_sensitivity;
			v_slider_paddle_sensitivity.MaxValue = 4.0f;
			v_slider_paddle_sensitivity.MinValue = 0.5f;

			EvButtonMenuEntry v_validate_entry = new EvButtonMenuEntry( ResourcePetanque.ValidateSettings, ResourcePetanque.ValidateSettingsState );
			v_validate_entry.Position = VALIDATE_POSITION;
			v_validate_entry.m_on_selected_event += this.OnValidate;

			// Navigation follows this list order (m_selected_entry indexes it): sliders first,
			// then the checkboxes, then validate last. This differs from the order in which the
			// entries were built, and the positions above are independent of it.
			MenuEntries.Add( v_slider_music_volume );
			MenuEntries.Add( v_slider_fx_volume );
			MenuEntries.Add( v_slider_paddle_sensitivity );
			MenuEntries.Add( v_bloom_entry );
			MenuEntries.Add( v_invert_arrow_entry );
			MenuEntries.Add( v_invert_camera_entry );
			MenuEntries.Add( v_vibration_entry );
			MenuEntries.Add( v_screen_help_entry );
			MenuEntries.Add( v_validate_entry );
		}

		public void OnBloom( object a_sender, EventArgs an_event_arg )
		{
			// The sender is the entry that raised the event. Its Checked state becomes the pending
			// value, and PartyGlobal is not touched until OnValidate.
			EvMenuItem.EvCheckBoxMenuEntry v_entry = a_sender as EvMenuItem.EvCheckBoxMenuEntry;
			m_bloom_on = v_entry.Checked;
		}

		public void OnVibration( object a_sender, EventArgs an_event_arg )
		{
			EvMenuItem.EvCheckBoxMenuEntry v_entry = a_sender as EvMenuItem.EvCheckBoxMenuEntry;
			m_vibration_on = v_entry.Checked;
		}

		public void OnInvertArrow( object a_sender, EventArgs an_event_arg )
		{
			EvMenuItem.EvCheckBoxMenuEntry v_entry = a_sender as EvMenuItem.EvCheckBoxMenuEntry;
			m_invert_arrow_axis = v_entry.Checked;
		}

		public void OnInvertCamera( object a_sender, EventArgs an_event_arg )
		{
			EvMenuItem.EvCheckBoxMenuEntry v_entry = a_sender as EvMenuItem.EvCheckBoxMenuEntry;
			m_invert_camera_axis = v_entry.Checked;
		}

		public void OnScreenHelp( object a_sender, EventArgs an_event_arg )
		{
			EvMenuItem.EvCheckBoxMenuEntry v_entry = a_sender as EvMenuItem.EvCheckBoxMenuEntry;
			m_screen_help = v_entry.Checked;
		}

		public void OnMusicVolume( object a_sender, EventArgs an_event_arg )
		{
			EvMenuItem.EvSliderMenuEntry v_entry = a_sender as EvMenuItem.EvSliderMenuEntry;
			m_music_volume = v_entry.CurrentValue;
			// The music volume is applied immediately for preview. If the player cancels, OnCancel
			// restores the stored volume.
			if( Evolution.SoundManager != null )
			{
				Evolution.SoundManager.SetVolume( "Music", m_music_volume );
			}
		}

		public void OnFxVolume( object a_sender, EventArgs an_event_arg )
		{
			EvMenuItem.EvSliderMenuEntry v_entry = a_sender as EvMenuItem.EvSliderMenuEntry;
			m_fx_volume = v_entry.CurrentValue;
			if( Evolution.SoundManager != null )
			{
				// Effects use the "Default" volume category, while music uses "Music".
				Evolution.SoundManager.SetVolume( "Default", m_fx_volume );
			}
		}

		public void OnPaddleSensitivity( object a_sender, EventArgs an_event_arg )
		{
			EvMenuItem.EvSliderMenuEntry v_entry = a_sender as EvMenuItem.EvSliderMenuEntry;
			// Sensitivity is only stored as a pending value; nothing is applied until OnValidate.
			m_paddle_sensitivity = v_entry.CurrentValue;
		}

		/// <summary>
		/// Commits all pending values. The camera-axis flag is also copied to EvCameraManager, but
		/// the arrow-axis flag goes only to PartyGlobal. The glow effect's visibility is updated
		/// only when that effect exists.
		/// </summary>
		public void OnValidate( object a_sender, EventArgs an_event_arg )
		{
			ScreenManager.PartyGlobal.m_bloom_on = m_bloom_on;
			if( Evolution.GlowPostEffect != null )
			{
				Evolution.GlowPostEffect.Visible = ScreenManager.PartyGlobal.m_bloom_on;
			}

			ScreenManager.PartyGlobal.m_vibration_on = m_vibration_on;
			EvCameraManager.m_vibrations_on = m_vibration_on;

			ScreenManager.PartyGlobal.m_particles_high = m_particles_high;

			ScreenManager.PartyGlobal.m_invert_arrow_axis = m_invert_arrow_axis;
			ScreenManager.PartyGlobal.m_invert_camera_axis = m_invert_camera_axis;
			EvCameraManager.m_axis_inverted = m_invert_camera_axis;

			ScreenManager.PartyGlobal.m_screen_help = m_screen_help;

			ScreenManager.PartyGlobal.m_music_volume = m_music_volume;
			// The volumes are applied again here even though the sliders already previewed them,
			// so the final values hold whatever happened since.
			if( Evolution.SoundManager != null )
			{
				Evolution.SoundManager.SetVolume( "Music", m_music_volume );
			}

			ScreenManager.PartyGlobal.m_fx_volume = m_fx_volume;
			if( Evolution.SoundManager != null )
			{
				Evolution.SoundManager.SetVolume( "Default", m_fx_volume );
			}

			ScreenManager.PartyGlobal.m_paddle_sensitivity = m_paddle_sensitivity;

			ExitScreen();
		}

		/// <summary>
		/// The volume sliders change live volume, so cancelling must put back the stored volumes.
		/// The other pending fields are simply discarded when the screen exits.
		/// </summary>
		protected override void OnCancel()
		{
			if( Evolution.SoundManager != null )
			{
				Evolution.SoundManager.SetVolume( "Music", ScreenManager.PartyGlobal.m_music_volume );
				Evolution.SoundManager.SetVolume( "Default", ScreenManager.PartyGlobal.m_fx_volume );
			}

			ExitScreen();
		}

		/// <summary>
		/// Left and right act only on a slider or a display-mode list; other entries ignore them.
		/// For a slider, Inc/Dec changes the value and then OnSelectEntry is called on the entry,
		/// which is how the slider handlers above read the new CurrentValue. For example, pressing
		/// right on music volume leads to OnMusicVolume and SetVolume.
		/// </summary>
		public override void UpdateInput( EvGameScreenInputState an_input_state )
		{
			if( an_input_state.MenuRight )
			{
				if( MenuEntries[m_selected_entry] is EvSliderMenuEntry ) //Slider entry
				{
					EvSliderMenuEntry v_entry = MenuEntries[m_selected_entry] as EvSliderMenuEntry;
					v_entry.IncCurrentValue();
					v_entry.OnSelectEntry();
					if( Evolution.SoundManager != null )
					{
						Evolution.SoundManager.Play2DCue( "upAndDown" );
					}
				}
				else if( MenuEntries[m_selected_entry] is EvArrowListMenuEntry<DisplayMode> )
				{
					EvArrowListMenuEntry<DisplayMode> v_entry = MenuEntries[m_selected_entry] as EvArrowListMenuEntry<DisplayMode>;
					v_entry.NextElement();
					v_entry.OnSelectEntry();
					if( Evolution.SoundManager != null )
					{
						Evolution.SoundManager.Play2DCue( "upAndDown" );
					}
				}
			}
			else if( an_input_state.MenuLeft )
			{
				if( MenuEntries[m_selected_entry] is EvSliderMenuEntry ) //Slider entry
				{
					EvSliderMenuEntry v_entry = MenuEntries[m_selected_entry] as EvSliderMenuEntry;
					v_entry.DecCurrentValue();
					v_entry.OnSelectEntry();
					if( Evolution.SoundManager != null )
					{
						Evolution.SoundManager.Play2DCue( "upAndDown" );
					}
				}
				else if( MenuEntries[m_selected_entry] is EvArrowListMenuEntry<DisplayMode> )
				{
					EvArrowListMenuEntry<DisplayMode> v_entry = MenuEntries[m_selected_entry] as EvArrowListMenuEntry<DisplayMode>;
					v_entry.PreviousElement();
					v_entry.OnSelectEntry();
					if( Evolution.SoundManager != null )
					{
						Evolution.SoundManager.Play2DCue( "upAndDown" );
					}
				}
			}

			// Base input handling runs after the value change, on the same input state, so any
			// base reaction to the same press happens in the same update.
			base.UpdateInput( an_input_state );
		}

		/// <summary>
		/// Formats a display mode as "W x H : RateHz : label depth". Bgr565 maps to the 16-bit
		/// label and every other format maps to the 32-bit label. Example: 1280x720 at 60 in Color
		/// format gives "1280 x 720 : 60Hz : " followed by the colour label and the 32-bit text.
		/// </summary>
		public string EvArrowListFormatStringDelegate( DisplayMode an_item )
		{
			string v_color_mode;

			if( an_item.Format == SurfaceFormat.Bgr565 )
			{
				v_color_mode = ResourcePetanque.Color16Bit;
			}
			else
			{
				v_color_mode = ResourcePetanque.Color32Bit;
			}

			string v_string = string.Format( "{0} x {1} : {2}Hz : {3} {4}", an_item.Width.ToString(), an_item.Height.ToString(), an_item.RefreshRate.ToString(), ResourcePetanque.Color, v_color_mode );
			return v_string;
		}
	}
}
