using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Diagnostics;

namespace Evolution.EvGraphics
{
    /// <summary>
    /// Model that knows how to animate itself
    /// </summary>
    class EvSkinnedModel : EvModel
    {
        #region fields
        Vector3 m_fill_ligth_diff = new Vector3(0.4f, 0.3f, 0.1f);
        Vector3 m_back_light_diff = new Vector3(0.3f, 0.4f, 0.5f);
        Matrix[] m_bones;
        #endregion


        #region properties
        /// <summary>
        /// Back light color
        /// </summary>
        public Vector3 BackLightColor
        {
            set { m_back_light_diff = value; }
        }

        /// <summary>
        /// Fill ligth color
        /// </summary>
        public Vector3 FillLightColor
        {
            set { m_fill_ligth_diff = value; }
        }

        public Matrix[] BonesTransform
        {
            set { m_bones = value; }
        }
        #endregion


        #region constructors
        /// <summary>
        /// Create a new EvSkinnedModel instance
        /// </summary>
        /// <param name="a_model_name">model name to load</param>
        public EvSkinnedModel(string a_model_name) : base(a_model_name, true, null)
        {
        }

        /// <summary>
        /// Create new instance
        /// </summary>
        /// <param name="a_model_name">model name to load</param>
        /// <param name="is_automatic">is automatic inserted into desired model list (for update and rendering purpose)</param>
        /// <param name="a_content">a_content to load model from</param>
        public EvSkinnedModel(string a_model_name, bool is_automatic, ContentManager a_content) : base(a_model_name, is_automatic, a_content)
        {
        }
        #endregion


        #region overrides
        /// <summary>
        /// Load skinned model and trace the loading time
        /// </summary>
        /// <param name="a_content">content manager to load from</param>
        public override void Load(ContentManager a_content)
        {
            // The total time includes the base load, which creates the bounding sphere and caches
            // effect parameters.
            Stopwatch l_sw_total = Stopwatch.StartNew();
            Trace.WriteLine("******* Start Loading Skinned Model **********");

            base.Load(a_content);

            Stopwatch l_sw = Stopwatch.StartNew();
            Trace.WriteLine("******* Start creating animation clip**********");
            float l_m = l_sw.ElapsedMilliseconds;
            Trace.WriteLine("******* End creating animation clip********** take " + l_m + " ms");

            l_m = l_sw_total.ElapsedMilliseconds;
            Trace.WriteLine("******* End Loading Skinned Model ********** take " + l_m + " ms");

        }

        /// <summary>
        /// Assumes every effect on a skinned model declares Bones, BackLight0DiffuseColor and
        /// FillLight0DiffuseColor; a missing one makes the access fail.
        /// </summary>
        public override void SetupEffect(Microsoft.Xna.Framework.Graphics.Effect effect, ref Matrix world)
        {
            base.SetupEffect(effect, ref world);

            // m_bones has to be set through BonesTransform before the first render.
            effect.Parameters["Bones"].SetValue(m_bones);

            effect.Parameters["BackLight0DiffuseColor"].SetValue(m_back_light_diff);
            effect.Parameters["FillLight0DiffuseColor"].SetValue(m_fill_ligth_diff);

        }
        #endregion

    }
}
