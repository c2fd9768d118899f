#pragma warning disable 1591

#region Using declarations
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using Evolution.EvShaders;

#endregion


namespace Evolution
{
    namespace EvGraphics
    {
        /// <summary>
        /// Manage the 2D line drawing
        /// - An objects is to be registered the next line to be rendered
        /// - Register function name is AddLine
        /// - Arguments : | Color | End Position | Start Position
        /// - Line are lighter than normal line (VertexPositionColor used insted of VertexPosition)
        /// </summary>
        internal class EvLineManager2D : IDisposable
        {
            #region Instance variables
            /// <summary>
            /// At most 64 lines per frame; the vertex array holds two vertices per line, so 128
            /// entries.
            /// </summary>
            const int m_max_lines_count = 64;
            int m_current_line_index;
            VertexDeclaration m_vertex_declaration;
            VertexPositionColor[] m_lines_vertex_buffer = new VertexPositionColor[ 2 * m_max_lines_count ];
            int m_primitives_count;
            bool m_has_to_built_vertex_buffer;
            List<EvLine2D> m_lines_list = new List<EvLine2D>();
            #endregion

            #region Easy use functions
            /// <summary>
            /// Add a line to the registered line list in order to draw after
            /// </summary>
            /// <param name="a_start_point">The line start position</param>
            /// <param name="an_end_point">The line end position</param>
            /// <param name="a_color">The line color</param>
            public void AddLine( Point a_start_point, Point an_end_point, Color a_color )
            {
                // Lines beyond the per-frame limit are dropped silently rather than growing the
                // buffer.
                if ( m_current_line_index >= m_max_lines_count )
                {
                    return;
                }
                EvLine2D l_new_line = new EvLine2D( a_start_point, an_end_point, a_color );
                // The list keeps last frame's lines; a slot is only rewritten and the buffer only
                // rebuilt when the line at that index differs, so an unchanged frame skips the
                // rebuild.
                if ( m_lines_list.Count > m_current_line_index )
                {
                    if ( m_lines_list[ m_current_line_index ] != l_new_line )
                    {
                        m_lines_list[ m_current_line_index ] = l_new_line;
                        m_has_to_built_vertex_buffer = true;
                    }
                }
                else
                {
                    m_lines_list.Add( l_new_line );
                    m_has_to_built_vertex_buffer = true;
                }
                m_current_line_index++;
            }
            #endregion

            #region Overrides, Events,...
            internal void LoadContent()
            {
                if ( m_vertex_declaration == null )
                {
                    m_vertex_declaration = new VertexDeclaration( Evolution.Device, VertexPositionColor.VertexElements );
                }
            }
            /// <summary>
            /// Free resources
            /// </summary>
            public void Dispose()
            {
                if ( m_vertex_declaration != null )
                {
                    m_vertex_declaration.Dispose();
                    m_vertex_declaration = null;
                }
            }
            #endregion

            #region Update
            /// <summary>
            /// Build registered line vertex buffer
            /// </summary>
            private void UpdateVertexBuffer()
            {
                // The count check guards against reading list slots that were never filled.
                if ( m_current_line_index == 0 ||
                     m_lines_list.Count < m_current_line_index )
                {
                    // No line to draw... Exit
                    m_primitives_count = 0;
                    return;
                }
                for ( int l_cnt = 0; l_cnt < m_current_line_index; l_cnt++ )
                {
                    EvLine2D l_line = m_lines_list[ l_cnt ];
                    // Maps pixel X to clip space, e.g. X=0 gives -1 and X=GameWidth gives 1; Y is
                    // negated because screen Y grows downward while clip Y grows upward.
                    m_lines_vertex_buffer[ l_cnt * 2 ]     = new VertexPositionColor( new Vector3( -1f + ( 2f * l_line.m_start_point.X / Evolution.GameWidth ),                  // Set line start position X to viewport standard position (-1 to 1)
                                                                                                  -( -1f + ( 2f * l_line.m_start_point.Y / Evolution.GameHeight ) ),               // Set line start position Y to viewport standard position (-1 to 1) + Y inversion
                                                                                                  0 ),
                                                               l_line.m_color );

                    m_lines_vertex_buffer[ l_cnt * 2 + 1 ] = new VertexPositionColor( new Vector3( -1f + ( 2f * l_line.m_end_point.X / Evolution.GameWidth ),                    // Set line end position X to viewport standard position (-1 to 1)
                                                                                                  -( -1f + ( 2f * l_line.m_end_point.Y / Evolution.GameHeight ) ),                 // Set line end position Y to viewport standard position (-1 to 1) + Y inversion
                                                                                                  0 ),
                                                               l_line.m_color );
                }
                // One primitive per line, since a LineList uses two vertices per primitive.
                m_primitives_count = m_current_line_index;
                m_has_to_built_vertex_buffer = false;
            }
            #endregion

            #region Rendering
            /// <summary>
            /// Render the registered lines
            /// </summary>
            public virtual void Render()
            {
                // A frame with fewer lines than the last one changes the count without setting the
                // flag, so the count comparison is needed to rebuild.
                if ( m_has_to_built_vertex_buffer ||
                     m_primitives_count != m_current_line_index )
                {
                    // The vertex buffer has to be built
                    UpdateVertexBuffer();
                }
                if ( m_primitives_count > 0 )
                {
                    try
                    {
                        // Identity world matrix because the vertices are already in clip space.
                        Evolution.AlphaBlending = true;
                        Evolution.WorldMatrix = Matrix.Identity;
                        Evolution.Device.VertexDeclaration = m_vertex_declaration;
                        EvShaderEffect.PointColorShader.Render( "PointColor2D", delegate()
                        {
                            Evolution.Device.DrawUserPrimitives( PrimitiveType.LineList, m_lines_vertex_buffer, 0, m_primitives_count );
                        } );
                    }
                    catch ( Exception l_exception )
                    {
                        throw l_exception;
                    }
                }
                // Resetting the index makes callers register their lines again every frame; the
                // list itself is kept for the change comparison in AddLine.
                m_current_line_index = 0;
            }
            #endregion

            #region EvLine2D Class
            /// <summary>
            /// This class contains all information needed to draw a line
            /// </summary>
            private struct EvLine2D
            {
                #region Instance variables
                public Point m_start_point;
                public Point m_end_point;
                public Color m_color;
                #endregion

                #region Constructor
                public EvLine2D( Point a_starting_point, Point an_ending_point, Color a_color )
                {
                    m_start_point = a_starting_point;
                    m_end_point = an_ending_point;
                    m_color = a_color;
                }
                #endregion

                #region Overrides
                /// <summary>
                /// Value equality over both points and the colour, used by AddLine to detect
                /// unchanged lines.
                /// </summary>
                public override bool Equals( object an_object )
                {
                    if ( an_object == null ||
                         GetType() != an_object.GetType() )
                    {
                        return false;
                    }
                    EvLine2D l_line = (EvLine2D)an_object;
                    return ( ( m_start_point == l_line.m_start_point ) &&
                             ( m_end_point == l_line.m_end_point ) &&
                             ( m_color == l_line.m_color ) );
                }
                public static bool operator ==( EvLine2D a, EvLine2D b )
                {
                    return a.Equals( b );
                }
                public static bool operator !=( EvLine2D a, EvLine2D b )
                {
                    return !( a.Equals( b ) );
                }
                public override int GetHashCode()
                {
                    // XOR of the field hashes; lines with swapped start and end points get the
                    // same hash, which Equals still tells apart.
                    return m_start_point.GetHashCode() ^ m_end_point.GetHashCode() ^ m_color.GetHashCode();
                }
                #endregion
            }
            #endregion
        }
    }
}
