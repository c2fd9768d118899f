/*
 * Draws a flat textured square on the ground beneath an item as its shadow. LoadContent loads the
 * texture and builds four vertices of a square whose half-size is m_shadow_size. Update takes the
 * item's position, places the square under the item at ground level, grows it with height and
 * lowers its opacity. RenderShadow draws the square when Visible is set. LoadContent has to run
 * before Update or RenderShadow, since both use the vertex array and the declaration it creates.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Evolution.EvHelpers;
using System.IO;
using Evolution.EvShaders;
using Microsoft.Xna.Framework;

namespace Evolution.EvGraphics
{
    /** @class EvShadowPill
     *
     * @misc create a plane attach to the item it is linked to
     */
    internal class EvShadowPill
    {
        private const float     STARTING_ALPHA  = 0.5f;
        private const float     ENDING_ALPHA    = 1f;
        /// <summary>
        /// At this height the scale gains 1 and alpha falls to STARTING_ALPHA. Above it, alpha
        /// stays there while the scale keeps growing.
        /// </summary>
        private const float     MAX_HEIGHT      = 200f;

        private ContentManager  m_content;
        private float           m_alpha         = 1;
        private Texture2D       m_texture;
        private float           m_scale = 1;
        /// <summary>
        /// Base scale set through ShadowScaleSize, to which the height fraction is added.
        /// </summary>
        private float           m_additional_scale = 1;

        private VertexPositionColorTexture[] m_vertices_array;
        private VertexDeclaration           m_vertex_declaration;
        private bool                        m_visible;
        private string                      m_shadow_file_name = "ball_shadow";
        private float                       m_shadow_size = 10;
        private Matrix                      m_world_matrix = Matrix.Identity;

        public EvShadowPill(ContentManager a_content, float a_size, string a_file_name)
        {
            m_content = a_content;
            m_shadow_size = a_size;
            m_shadow_file_name = a_file_name;
        }

        public float ShadowScaleSize { set { m_additional_scale = value; } }
        public bool Visible { get { return m_visible; } set { m_visible = value; } }

        public void LoadContent()
        {
            m_texture = m_content.Load<Texture2D>(Path.Combine(EvDirectories.ContentTextureDirectory, m_shadow_file_name));

            m_vertices_array = new VertexPositionColorTexture[4];

            m_vertices_array = new VertexPositionColorTexture[4];
            // The first triangle
          
            m_vertices_array[0].Color = Color.White;
            m_vertices_array[0].Position.X = -m_shadow_size;
            // Every corner sits at y 0.1, which the world scale also multiplies, so the square
            // lies just above y = 0.
            m_vertices_array[0].Position.Y = 0.1f;
            m_vertices_array[0].Position.Z = -m_shadow_size;
            m_vertices_array[0].TextureCoordinate.X = 1.0f;
            m_vertices_array[0].TextureCoordinate.Y = 1.0f;
           
            m_vertices_array[1].Color = Color.White;
            m_vertices_array[1].Position.X = m_shadow_size;
            m_vertices_array[1].Position.Y = 0.1f;
            m_vertices_array[1].Position.Z = -m_shadow_size;
            m_vertices_array[1].TextureCoordinate.X = 0.0f;
            m_vertices_array[1].TextureCoordinate.Y = 1.0f;
           
            m_vertices_array[2].Color = Color.White;
            m_vertices_array[2].Position.X = -m_shadow_size;
            m_vertices_array[2].Position.Y = 0.1f;
            m_vertices_array[2].Position.Z = m_shadow_size;
            m_vertices_array[2].TextureCoordinate.X = 1.0f;
            m_vertices_array[2].TextureCoordinate.Y = 0.0f;
            
            // The second triangle
            m_vertices_array[3].Color = Color.White;
            // The corner order (-,-), (+,-), (-,+), (+,+) in x and z lets the two-primitive
            // triangle strip in RenderShadow cover the whole square.
            m_vertices_array[3].Position.X =  m_shadow_size;
            m_vertices_array[3].Position.Y =  0.1f;
            m_vertices_array[3].Position.Z =  m_shadow_size;
            m_vertices_array[3].TextureCoordinate.X = 0.0f;
            m_vertices_array[3].TextureCoordinate.Y = 0.0f;
            
            m_vertex_declaration = new VertexDeclaration(Evolution.ScreenManager.Game.GraphicsDevice,
                        VertexPositionColorTexture.VertexElements);
        }

        public void RenderShadow() 
        {
            if (m_visible)
            {
                // The declaration, world matrix and texture are set on each draw.
                Evolution.Device.VertexDeclaration = m_vertex_declaration ;
                Evolution.WorldMatrix = m_world_matrix;

                EvShaderEffect.TexturePointColorShader.SetTexture(m_texture);
                EvShaderEffect.TexturePointColorShader.Render("TexturePointColor3D",
                    () =>
                    {
                        Evolution.Device.DrawUserPrimitives(PrimitiveType.TriangleStrip, m_vertices_array, 0, 2);
                    });
            }
        }

        public void Update(Vector3 an_item_position)
        {
            // Example: an item at height 100 with a ShadowScaleSize of 1 gives a fraction of 0.5
            // and a scale of 1.5. SmoothStep(0.5, 1, 0.5) is 0.75, so each vertex alpha becomes
            // 191. At height 0 the scale is 1 and the alpha is 255.
            float percentage_height = an_item_position.Y / MAX_HEIGHT;
            m_scale = m_additional_scale + percentage_height;
            m_alpha = MathHelper.SmoothStep(STARTING_ALPHA, ENDING_ALPHA, 1f - (percentage_height));
            m_world_matrix =    Matrix.CreateScale(m_scale) *
                                Matrix.CreateTranslation(new Vector3(an_item_position.X, 0f, an_item_position.Z));

            for (int i = 0; i < m_vertices_array.Length; i++)
            {
                m_vertices_array[i].Color = new Color(255, 255, 255, (byte)(m_alpha * 255));
            }
        }

        public void Dispose() 
        {
            m_vertex_declaration.Dispose();
        }
    }
}
