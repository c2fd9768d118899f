#region Libs
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


using Evolution.EvGraphics;

using Evolution.EvHelpers;
using System.IO;
#endregion

namespace Evolution.EvShaders
{
    /// <summary>
    /// Generic shader class implementing the IDisposable interface.
    /// </summary>
    class EvShaderEffect : IEvGraphicContent, IDisposable
    {
        #region Fields

        /// <summary>
        /// Built at type initialization, which throws if Evolution.Device is still null when this
        /// class is first touched.
        /// </summary>
        private static readonly EvShaderEffect m_point_color_shader = new EvShaderEffect("PointColor.fx");
        private static readonly EvShaderEffect m_texture_point_color_shader = new EvShaderEffect("TexturePointColor.fx");
        protected Effect m_effect;
        private string m_shader_content_name = "";
        private Texture m_diffuse_texture;
        protected EffectParameter m_diffuse_texture_parameters;
        protected EffectParameter m_world_view_proj;

        #endregion

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="a_shader_name">The name of the effect file in the content shaders directory.</param>
        public EvShaderEffect(string a_shader_name)
        {
            if (Evolution.Device == null)
            {
                // Raised before registration, so a failed construction leaves nothing registered.
                throw new NullReferenceException("Evolution.Device is not initialized, can't create EvShaderEffect.");
            }
            // not mandatory, but we don't want extensions in the resource names
            m_shader_content_name = Path.GetFileNameWithoutExtension(a_shader_name);
            // Registration only; m_effect stays null until Load runs, and Render does nothing
            // until then.
            Evolution.RegisterGraphicContent(this);
        }

        #region Properties
        public static EvShaderEffect PointColorShader
        {
            get { return m_point_color_shader; }
        }

        public static EvShaderEffect TexturePointColorShader
        {
            get { return m_texture_point_color_shader; }
        }

        #endregion

        ///<summary>
        ///Unloads the shader effect. 
        ///</summary>
        public virtual void Dispose()
        {
            // Texture reference is dropped, not disposed; its owner keeps that responsibility.
            if (m_effect != null)
            {
                m_effect.Dispose();
            }
            m_effect = null;
            m_world_view_proj = null;

            m_diffuse_texture_parameters = null;
            m_diffuse_texture = null;
        }

        /// <summary>
        /// Saves the handles of the shader effect's parameters.
        /// </summary>
        public virtual void GetParameters()
        {
            // Parameter lookups can return null when the effect lacks them; SetParameters skips
            // such handles.
            m_world_view_proj = m_effect.Parameters[EvEffectParametersNames.WORLD_VIEW_PROJ];
            m_diffuse_texture_parameters = m_effect.Parameters[EvEffectParametersNames.DIFFUSE_TEXTURE];
        }

        /// <summary>
        /// Load the effect file from the content manager and store its location on the graphics card.
        /// </summary>
        /// <param name="a_content_manager"></param>
        public void Load(ContentManager a_content_manager)
        {
            try
            {
                m_effect = a_content_manager.Load<Effect>(Path.Combine(EvDirectories.ContentShaderDirectory, m_shader_content_name));
                GetParameters();
            }
            catch (Exception e)
            {
                // Rethrowing with throw e resets the stack trace to this line.
                throw e;
            }

        }

        ///<summary>
        /// Renders a mesh with the effect, called in EvMesh subdivision.
        /// This subroutine can work with 2 or more passes.
        ///</summary>
        ///<param name="a_technique_name">The technique from the effect file used for rendering.</param>
        ///<param name="a_render_delegate">Method where the rendering call is written.</param>
        public void Render(String a_technique_name, Evolution.EvDelegate a_render_delegate)
        {
            // Render silently does nothing before Load or after Dispose.
            if (m_effect == null)
                return;

            SetParameters();

            // The technique name must exist in the effect file.
            m_effect.CurrentTechnique = m_effect.Techniques[a_technique_name];
            // SaveStateMode.None does not restore device render states after the passes.
            m_effect.Begin(SaveStateMode.None);

            foreach (EffectPass pass in m_effect.CurrentTechnique.Passes)
            {
                pass.Begin();

                // Called once per pass, so multi-pass techniques draw the geometry several times.
                a_render_delegate();

                pass.End();
            }

            m_effect.End();
            // Fetches the parameter handles again after each render.
            GetParameters();
        }

        ///<summary> 
        /// Assignes new values to the handled parameters.
        ///</summary>
        public virtual void SetParameters()
        {

            if (m_world_view_proj != null)
            {
                // Uses the global matrices as they are at render time; they must be set before
                // Render is called.
                m_world_view_proj.SetValue(Evolution.WorldMatrix * Evolution.ViewMatrix * Evolution.ProjectionMatrix);
            }

            if (m_diffuse_texture_parameters != null)
            {
                m_diffuse_texture_parameters.SetValue(m_diffuse_texture);
            }
        }

        ///<summary>
        ///Assignes the texture, to be called before the Render method to apply the texture.
        ///</summary>
        public void SetTexture(Texture a_texture)
        {
            // Read only by the next SetParameters, which Render calls, so set it before rendering.
            m_diffuse_texture = a_texture;
        }

    }
}
