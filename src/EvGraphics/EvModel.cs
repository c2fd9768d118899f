/*
 * Loads a Model through a ContentManager from the content model directory, merges its mesh
 * bounding spheres and seeds each mesh effect with the global light direction and colors held by
 * Evolution. The constructor stores the name, calls the virtual Load, optionally registers the
 * instance with Evolution, and only then sets the world matrix to identity. Render pushes World,
 * View, Projection and eye position into every effect through the virtual SetupEffect before
 * drawing each mesh, so subclasses can add their own parameters. SetLightColor overwrites diffuse
 * and hemisphere colors on the effects until ResetLightColor writes the global values back.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using Evolution.EvHelpers;


namespace Evolution.EvGraphics
{
    public class EvModel : IEvGraphicContent, IDisposable
    {
        /// <summary>
        /// Stays null until Load succeeds and is set back to null by Dispose; Render checks it
        /// before drawing.
        /// </summary>
        protected Model m_model = null;
        /// <summary>
        /// Built by CalculateBoundingSphere during Load and exposed only through Radius.
        /// </summary>
        protected BoundingSphere m_bounding_sphere;
        protected Matrix m_world;


        /// <summary>
        /// Filled by InitEffect; each field ends up holding the parameter of the last effect
        /// visited in its loops.
        /// </summary>
        EffectParameter m_world_matrix_effect;
        EffectParameter m_view_matrix_effect;
        EffectParameter m_projection_matrix_effect;
        EffectParameter m_eye_position_effect;
        EffectParameter m_dir_light_direction_effect;
        EffectParameter m_dir_light_diffuse_effect;
        EffectParameter m_hemi_direction_effect;
        EffectParameter m_sky_color_effect;
        EffectParameter m_ground_color_effect;


        protected string m_model_name = "";

        public float Radius
        {
            get { return m_bounding_sphere.Radius; }
        }

        public Matrix World
        {
            get { return m_world; }
            set { m_world = value; }
        }

        public Model Model
        {
            get { return m_model; }
        }

        public string ModelName
        {
            get { return m_model_name; }
        }


        /// <summary>
        /// Reads and writes only the translation part of m_world, leaving rotation and scale as
        /// they are.
        /// </summary>
        public Vector3 Position
        {
            get { return this.m_world.Translation; }
            set { m_world.Translation = value; }
        }



        /// <summary>
        /// Chains to the full constructor with automatic registration on and no content manager.
        /// </summary>
        public EvModel(string a_model_name) : this(a_model_name, true, null)
        {
        }


        public EvModel(string a_model_name, bool is_automatic, ContentManager a_content)
        {
            m_model_name = a_model_name;

            // Load is virtual and runs from this constructor, so overrides run before any subclass
            // constructor body, and m_world is still an all-zero matrix at that point.
            this.Load(a_content);

            if (is_automatic)
            {
                Evolution.RegisterGraphicContent(this);
            } // fi

            // Identity is assigned after Load and registration, so anything reading World during
            // those steps sees the zero matrix.
            m_world = Matrix.Identity;
        }



        /// <summary>
        /// Every effect of every mesh is visited; the light values are written into each effect
        /// that declares the matching parameter.
        /// </summary>
        public void InitEffect()
        {
            foreach (ModelMesh mesh in m_model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    m_world_matrix_effect = effect.Parameters["World"];
                    m_view_matrix_effect = effect.Parameters["View"];
                    m_projection_matrix_effect = effect.Parameters["Projection"];

                    if (effect.Parameters["EyePosition"] != null)
                    {
                        m_eye_position_effect = effect.Parameters["EyePosition"];
                    }


                    // When DirLight0Direction exists, DirLight0DiffuseColor is expected too, since
                    // SetValue is called on it without a check.
                    if (effect.Parameters["DirLight0Direction"] != null)
                    {
                        m_dir_light_direction_effect = effect.Parameters["DirLight0Direction"];
                        m_dir_light_direction_effect.SetValue(Evolution.LightDirection);

                        m_dir_light_diffuse_effect = effect.Parameters["DirLight0DiffuseColor"];
                        
                        m_dir_light_diffuse_effect.SetValue(Evolution.DirectionalColor.ToVector3());
                    }


                    // Likewise, SkyColor and GroundColor are expected on any effect that has
                    // HemiDirection.
                    if (effect.Parameters["HemiDirection"] != null)
                    {
                        m_hemi_direction_effect = effect.Parameters["HemiDirection"];
                        m_hemi_direction_effect.SetValue(Evolution.HemiDirection);

                        m_sky_color_effect = effect.Parameters["SkyColor"];

                        m_sky_color_effect.SetValue(Evolution.SkyColor);


                        m_ground_color_effect = effect.Parameters["GroundColor"];
                        m_ground_color_effect.SetValue(Evolution.GroundColor);
                    }
                }
            }
        } // InitEffect()


        public virtual void Load(ContentManager a_content)
        {
            string l_model = System.IO.Path.Combine(EvDirectories.ContentModelDirectory, m_model_name);

            if (a_content == null)
            {
                throw new NullReferenceException();
            }
            m_model = a_content.Load<Model>(l_model);


            // The bounding sphere is computed before the effects are set up; both need m_model
            // loaded.
            this.CalculateBoundingSphere();

            InitEffect();
        } // Load()

        public void Render()
        {
            this.Render(1.0f);
        }

        /// <summary>
        /// A l'affichage, il faut tout d'abord mettre à jour les matrices de rotations
        /// </summary>
        public void Render(float a_scale_factor)
        {
            // Nothing is drawn when there is no model, no mesh, or the first mesh has no parts.
            if ((m_model == null) || (m_model.Meshes.Count == 0) || (m_model.Meshes[0].MeshParts.Count == 0))
            {
                return;
            }

            Matrix l_world;

            // Scale is applied in model space before the world transform: with factor 2, a vertex
            // at (1,0,0) becomes (2,0,0) and is then moved by m_world; m_world itself is not
            // changed.
            if (a_scale_factor != 1.0f)
            {
                l_world = Matrix.CreateScale(a_scale_factor) * m_world;

            }
            else
            {
                l_world = m_world;
            }

            foreach (ModelMesh mesh in m_model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // The scaled local matrix, not m_world, is passed by ref so each effect gets
                    // it without copying the 64-byte struct.
                    this.SetupEffect(effect, ref l_world);
                } // foreach
                mesh.Draw();
            } // foreach

        } // Render()

        /// <summary>
        /// World, View and Projection must exist on the effect; EyePosition is set only when
        /// present.
        /// </summary>
        public virtual void SetupEffect(Effect effect, ref Matrix world)
        {
            effect.Parameters["World"].SetValue(world);
            effect.Parameters["View"].SetValue(Evolution.ViewMatrix);
            effect.Parameters["Projection"].SetValue(Evolution.ProjectionMatrix);

            if (effect.Parameters["EyePosition"] != null)
            {
                effect.Parameters["EyePosition"].SetValue(global::Evolution.EvCameras.EvCameraManager.Position);
            }
        }

        /// <summary>
        /// The color goes as a Vector3 into the directional diffuse parameter and as a Vector4 into
        /// both sky and ground colors, and stays on the effects until changed again.
        /// </summary>
        public void SetLightColor(Color a_color)
        {
            Vector3 l_vector;
            EffectParameter l_effect_param;
            foreach (ModelMesh mesh in m_model.Meshes)
            {
                l_vector = a_color.ToVector3();

                foreach (Effect effect in mesh.Effects)
                {
                    l_effect_param = effect.Parameters["DirLight0DiffuseColor"];

                    if (l_effect_param != null)
                    {
                        l_effect_param.SetValue(l_vector);
                    }

                    if (effect.Parameters["HemiDirection"] != null)
                    {
                        effect.Parameters["SkyColor"].SetValue(a_color.ToVector4());
                        effect.Parameters["GroundColor"].SetValue(a_color.ToVector4());

                    }
                }
            } // foreach
        } // SetLightColor()

        /// <summary>
        /// Writes back the same global values InitEffect applied, so it undoes SetLightColor.
        /// </summary>
        public void ResetLightColor()
        {
            EffectParameter l_effect_param;

            foreach (ModelMesh mesh in m_model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    l_effect_param = effect.Parameters["DirLight0DiffuseColor"];

                    if (l_effect_param != null)
                    {
                        l_effect_param.SetValue(Evolution.DirectionalColor.ToVector3());
                    }

                    if (effect.Parameters["HemiDirection"] != null)
                    {
                        effect.Parameters["SkyColor"].SetValue(Evolution.SkyColor);
                        effect.Parameters["GroundColor"].SetValue(Evolution.GroundColor);

                    }
                }
            } // foreach
        } // ResetLightColor()

        /// <summary>
        /// The base Update overloads change no state; subclasses may override them.
        /// </summary>
        public virtual void Update()
        {
            foreach (ModelMesh mesh in m_model.Meshes)
            {
            }
        }

        public virtual void Update(float a_scale_factor)
        {
        }

        /// <summary>
        /// Merging starts from a default sphere at the origin with radius 0, so the result always
        /// encloses the origin: a single mesh sphere centered at (10,0,0) with radius 1 yields
        /// center (5.5,0,0) and radius 5.5.
        /// </summary>
        private void CalculateBoundingSphere()
        {
            m_bounding_sphere = new BoundingSphere();
            foreach (ModelMesh mesh in m_model.Meshes)
            {
                m_bounding_sphere = BoundingSphere.CreateMerged(m_bounding_sphere, mesh.BoundingSphere);
            } // foreach
        } // CalculateBoundingSphere()

        /// <summary>
        /// Only the reference is dropped; the Model stays owned by the ContentManager that loaded
        /// it.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_model != null)
            {
                m_model = null;
            }
        } // Dispose()

    } // EvModel
}
