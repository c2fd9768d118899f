/*
 * Binds one animated character to an EvSkinnedModel fetched by id, with its own world matrix,
 * animation player, light state and clothing textures for five parts. Create must run first: it
 * fetches the model, builds the animation player from the skinning data in the model's Tag, maps
 * each clothing part to effect parameters of the matching mesh part, then loads clothes set 0 for
 * every part. Update advances the player by elapsed game time times the time rate. Render copies
 * world, skin transforms, light state, textures and light colors onto the model and its effects
 * and then draws it, so that state is written again on every Render.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using EvolvA;
using Evolution.EvHelpers;

namespace Evolution.EvGraphics
{
	/// <summary>
	/// An instance of a model, EvModelInstance is able to animate and reference to a EvModel
	/// </summary>
	class EvSkinnedModelInstance
	{
        /// <summary>
        /// Sizes every per-part array and loop; parts are tagged partA through partE.
        /// </summary>
        public const int MAX_CLOTHES_PART = 5;
        public static readonly int[] CLOTHES_SET_COUNT = { 5, 5, 9, 8, 7 };

		#region fields
		EvolvA.EvAnimationPlayer m_animation_player;

        Vector3 m_back_light_diff;
        Vector3 m_fill_light_diff;

		/// <summary>
		/// Keeps int.MaxValue until the first PlayAnimation call.
		/// </summary>
		int m_current_animation_id = int.MaxValue;
		Color m_light_color = Color.White;
		/// <summary>
		/// Chooses at Render time between the global light colors and m_light_color.
		/// </summary>
		bool m_used_global_hemi_color = true;
		EvSkinnedModel m_model;
		EvSkinnedModelHelper.EvSkinnedModelName m_model_id;
		bool m_play_animation = true;
		float m_time_rate = 1.0f;
		Matrix m_world = Matrix.Identity;
		/// <summary>
		/// Index i in these arrays is clothing part i; the second texture is a glow map when
		/// m_is_glow_texture_part_array[i] is true, otherwise a specular map.
		/// </summary>
		Texture2D[] m_clothes_array = new Texture2D[MAX_CLOTHES_PART];
		Texture2D[] m_clothes_second_text_array = new Texture2D[MAX_CLOTHES_PART];
		EffectParameter[] m_diffuse_parameter = new EffectParameter[MAX_CLOTHES_PART];
		EffectParameter[] m_glow_or_specular_parameter = new EffectParameter[MAX_CLOTHES_PART];
		bool[] m_is_glow_texture_part_array = new bool[MAX_CLOTHES_PART];
		#endregion


		#region properties
		public Vector3 BackLightColor
		{
			set { m_back_light_diff = value; }
		}

		public int CurrentAnimationId
		{
			get { return m_current_animation_id; }
		}

		public TimeSpan CurrentAnimationTime
		{
			get { return m_animation_player.CurrentTime; }
		}

		public EvAnimationClip CurrentClip
		{
			get { return m_animation_player.CurrentClip; }
		}

		public Vector3 FillLightColor
		{
			set { m_fill_light_diff = value; }
		}

		/// <summary>
		/// Model name associate with the instance
		/// </summary>
		public string ModelName
		{
			get { return m_model.ModelName; }
		}

        public EvSkinnedModelHelper.EvSkinnedModelName ModelID
        {
            get { return m_model_id; }
        }

		/// <summary>
		/// position of the model
		/// </summary>
		public Vector3 Position
		{
			get { return this.m_world.Translation; }
			set { m_world.Translation = value; }
		}

		/// <summary>
		/// World matrix
		/// </summary>
		public Matrix World
		{
			get { return m_world; }
			set { m_world = value; }
		}

		/// <summary>
		/// World transforms array indexed by animation bone
		/// </summary>
		public Matrix[] WorldTransforms
		{
			get { return m_animation_player.WorldTransforms; }
		}
		#endregion


		public EvSkinnedModelInstance(EvSkinnedModelHelper.EvSkinnedModelName a_model_id)
		{
			m_model_id = a_model_id;
		}

		/// <summary>
		/// Samples one bone of the given animation's clip at a time in seconds with an identity
		/// world, independent of what is currently playing; needs Create to have run.
		/// </summary>
		internal Vector3 GetBoneTransformAtTime(int an_animation_id, int a_bone_index, float a_time)
		{
			EvAnimation l_animation = EvAnimationManager.GetAnimation(an_animation_id);
			return m_animation_player.GetBoneTransformAtTime(l_animation.Clip, a_bone_index, a_time, Matrix.Identity);
		}

		/// <summary>
		/// Create the instance with a content manager
		/// </summary>
		/// <param name="a_content_manager">Content manager to load model and clips from</param>
		internal void Create(ContentManager a_content_manager)
		{
			m_model = EvSkinnedModelManager.GetSkinnedModel((int)m_model_id);

			// The model's Tag must carry EvSkinningData, otherwise the instance cannot animate and
			// Create throws.
			EvSkinningData l_skinning_data = m_model.Model.Tag as EvSkinningData;
			if (l_skinning_data == null)
				throw new InvalidOperationException(string.Format("model {0} does not contain any skinning data", m_model.ModelName));


            m_animation_player = new EvolvA.EvAnimationPlayer(l_skinning_data, this);

			for (int i = 0; i < MAX_CLOTHES_PART; ++i)
			{
				// For i = 2 this builds "partC".
				string l_part_tag = "part" + (char)('A' + i);
				for (int j = 0; j < MAX_CLOTHES_PART; ++j)
				{
					// Only the first five parts of the first mesh are scanned, and Contains is a
					// substring match; when several parts match, the last one wins.
					string l_tag = (string)m_model.Model.Meshes[0].MeshParts[j].Tag;
					if (l_tag.Contains(l_part_tag))
					{
						m_diffuse_parameter[i] = m_model.Model.Meshes[0].MeshParts[j].Effect.Parameters["diffuseMap"];

						// An EnvMap parameter marks the part as glow, yet the texture still goes
						// to the Specular parameter; only the file suffix loaded by SetClothes
						// differs.
						if (m_model.Model.Meshes[0].MeshParts[j].Effect.Parameters["EnvMap"] != null)
						{
							m_glow_or_specular_parameter[i] = m_model.Model.Meshes[0].MeshParts[j].Effect.Parameters["Specular"];
							m_is_glow_texture_part_array[i] = true;
						}
						else if (m_model.Model.Meshes[0].MeshParts[j].Effect.Parameters["Specular"] != null)
						{
							m_glow_or_specular_parameter[i] = m_model.Model.Meshes[0].MeshParts[j].Effect.Parameters["Specular"];
							m_is_glow_texture_part_array[i] = false;
						}
						else
							throw new Exception("Invalid skinned model");
					}
				}
			}

			// Must follow the mapping loop, because SetClothes reads the glow flag to choose the
			// second texture.
			for (int i = 0; i < MAX_CLOTHES_PART; ++i)
				this.SetClothes(i, 0, a_content_manager);
		}

		public void PlayAnimation(int an_animation_id)
		{
            // Playing resets the time rate to 1, so the rate overloads set their rate after this
            // call.
            this.m_animation_player.Start(EvAnimationManager.GetAnimation(an_animation_id).Clip);
			m_current_animation_id = an_animation_id;
			m_time_rate = 1.0f;
		}

		/// <summary>
		/// Play an animation and specify the time rate
		/// </summary>
		/// <param name="an_animation_id">animation id to play</param>
		/// <param name="a_speed_rate">speed rate, 2.0f is twice speed</param>
		public void PlayAnimation(int an_animation_id, float a_speed_rate)
		{
			PlayAnimation(an_animation_id);
			m_time_rate = a_speed_rate;
		}

		public void PlayAnimation(int an_animation_id, AnimationEventHandler an_end_animation_event)
		{
			EvAnimationClip l_clip = EvAnimationManager.GetAnimation(an_animation_id).Clip;
			// The handler is attached to the clip object returned by the manager, not to this
			// instance, before playback starts.
			l_clip.NewAnimationEndedEvents += an_end_animation_event;

			this.PlayAnimation(an_animation_id);
		}

		/// <summary>
		/// Play an animation and specify the time rate
		/// </summary>
		/// <param name="an_animation_id">animation id to play</param>
		/// <param name="a_speed_rate">speed rate, 2.0f is twice speed</param>
		public void PlayAnimation(int an_animation_id, float a_speed_rate, AnimationEventHandler an_end_animation_event)
		{
			PlayAnimation(an_animation_id, an_end_animation_event);
			m_time_rate = a_speed_rate;
		}

		/// <summary>
		/// Render model
		/// </summary>
		public void Render()
		{
			// World and skin transforms are pushed first, because the model's SetupEffect reads
			// them during m_model.Render.
			m_model.World = m_world;
			m_model.BonesTransform = m_animation_player.SkinTransforms;

			if (m_used_global_hemi_color)
				m_model.ResetLightColor();
			else
				m_model.SetLightColor(m_light_color);

			// Textures are rebound on every draw since the effect parameters belong to the model.
			for (int i = 0; i < MAX_CLOTHES_PART; ++i)
			{
				m_diffuse_parameter[i].SetValue(m_clothes_array[i]);
				m_glow_or_specular_parameter[i].SetValue(m_clothes_second_text_array[i]);
			}

			m_model.BackLightColor = m_back_light_diff;
			m_model.FillLightColor = m_fill_light_diff;

			m_model.Render();
		}

		internal void ResetLightColor()
		{
			m_used_global_hemi_color = true;
		}


		public void RestartAnimation()
		{
			m_animation_player.Restart();
		}

		internal void SetClothes(int a_current_part, int a_current_clothes_id, ContentManager a_content_manager)
		{
			string l_model_name_file = this.m_model.ModelName;
			// Drops the last two characters of the model name: "abcd12" gives folder "abcd", and
			// part 1 with clothes id 0 gives file "abcd_01_partB"; id 9 gives "abcd_010_partB".
			l_model_name_file = l_model_name_file.Remove(l_model_name_file.Length - 2, 2);

			string l_path = System.IO.Path.Combine(EvDirectories.ContentTextureDirectory, l_model_name_file);
			string l_file = l_model_name_file + "_0" + (a_current_clothes_id + 1) + "_" + "part" + (char)('A' + a_current_part);

			m_clothes_array[a_current_part] = a_content_manager.Load<Texture2D>(System.IO.Path.Combine(l_path, l_file));
			string l_second_text_ext;
			// The second texture uses the same name plus "_GL" for glow parts or "_SP" for
			// specular parts.
			if (m_is_glow_texture_part_array[a_current_part])
				l_second_text_ext = l_file + "_GL";
			else
				l_second_text_ext = l_file + "_SP";

			m_clothes_second_text_array[a_current_part] = a_content_manager.Load<Texture2D>(System.IO.Path.Combine(l_path, l_second_text_ext));
		}

		/// <summary>
		/// Only stored here; it takes effect on the next Render.
		/// </summary>
		internal void SetLightColor(Color a_color)
		{
			m_light_color = a_color;
			m_used_global_hemi_color = false;
		}

		/// <summary>
		/// update model, animate
		/// </summary>
		public void Update()
		{
			if (m_play_animation)
			{
				// Elapsed seconds are scaled by the rate: a 16.7 ms frame at rate 2 advances the
				// animation 33.4 ms.
				m_animation_player.Update(TimeSpan.FromSeconds(Evolution.GameTimer.ElapsedGameTime.TotalSeconds * m_time_rate), true, m_world);
			}
		}

		public void Update(float a_scale_factor)
		{
			// The scale only reaches the matrix given to the player; m_world is left unscaled.
			Matrix l_world = Matrix.CreateScale(a_scale_factor) * m_world;

			if (m_play_animation)
			{
				m_animation_player.Update(TimeSpan.FromSeconds(Evolution.GameTimer.ElapsedGameTime.TotalSeconds * m_time_rate), true, l_world);
			}
		}
	} // class EvSkinnedModelInstance
}
