/*
 * Collects debug line segments for one frame and draws them in one call. AddLine stores each line
 * in the next slot of a list kept across frames and drops lines past 512. Render rebuilds the
 * vertex array when needed, draws it as a line list with the PointColor3D pass, and resets the
 * count, so lines must be added again every frame. LoadContent must run once the device exists.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvShaders;

namespace Evolution.EvGraphics
{
	internal class EvLineManager3D : IDisposable
	{
		public EvLineManager3D()
		{
		}

		internal void LoadContent()
		{
			if (Evolution.Device == null)
			{
				throw new NullReferenceException("XNA device is not initialized, 3d line manager construction failed!");
			}

			m_vertex_declaration = new VertexDeclaration(Evolution.Device, VertexPositionColor.VertexElements);
		}

		public void AddLine(Vector3 a_start_point, Vector3 an_end_point, Color a_start_color, Color an_end_color)
		{
			if (m_current_line_index >= m_max_lines_count)
			{
				return;
			}

			Ev3DLine line = new Ev3DLine(a_start_point, an_end_point, a_start_color, an_end_color);

			// Slots from earlier frames are reused. An identical line leaves the vertex data as it
			// is, so a set of lines that does not change is not rebuilt each frame.
			if (m_lines_list.Count > m_current_line_index)
			{
				if (m_lines_list[m_current_line_index] != line)
				{
					m_lines_list[m_current_line_index] = line;
					m_has_to_update_vertex_buffer = true;
				}
			}
			else
			{
				m_lines_list.Add(line);
				m_has_to_update_vertex_buffer = true;
			}

			++m_current_line_index;
		}

		public void Dispose()
		{
			if (m_vertex_declaration != null)
			{
				m_vertex_declaration.Dispose();
				m_vertex_declaration = null;
			}
		}

		protected void UpdateVertexBuffer()
		{
			// No lines, or a list shorter than the count, leaves the vertices untouched.
			if (m_current_line_index == 0 || m_lines_list.Count < m_current_line_index)
			{
				m_current_line_index = 0;
				return;
			}

			// Each line becomes two vertices, at 2i and 2i + 1. Example: 3 lines fill 6 vertices
			// and give 3 primitives.
			for (int i = 0; i < m_current_line_index; ++i)
			{
				Ev3DLine line = m_lines_list[i];
				m_lines_vertices[i * 2] = new VertexPositionColor(line.m_start_position, line.m_start_color);
				m_lines_vertices[i * 2 + 1] = new VertexPositionColor(line.m_end_position, line.m_end_color);
			}

			m_primitives_count = m_current_line_index;
			m_has_to_update_vertex_buffer = false;
		}

		public void Render()
		{
			// A line count that differs from the last build also forces a rebuild, because the
			// vertex array still holds the older count.
			if (m_has_to_update_vertex_buffer || m_primitives_count != m_current_line_index)
			{
				UpdateVertexBuffer();
			}

			if (m_primitives_count > 0 && m_primitives_count == m_current_line_index)
			{
				Evolution.AlphaBlending = true;
				Evolution.WorldMatrix = Matrix.Identity;
				Evolution.Device.VertexDeclaration = m_vertex_declaration;

				EvShaderEffect shader = EvShaderEffect.PointColorShader;
				shader.Render("PointColor3D", delegate
				{
					Evolution.Device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, m_lines_vertices, 0, m_primitives_count);
				});
			}

			// Cleared every frame, whether or not anything was drawn.
			m_current_line_index = 0;
		}

		private struct Ev3DLine
		{
			public Ev3DLine(Vector3 a_start_point, Vector3 an_end_point, Color a_start_color, Color an_end_color)
			{
				m_start_position = a_start_point;
				m_end_position = an_end_point;
				m_start_color = a_start_color;
				m_end_color = an_end_color;
			}

			/// <summary>
			/// Two lines are equal only when both ends and both colors match; the == and !=
			/// operators use this.
			/// </summary>
			public override bool Equals(object an_object)
			{
				if (an_object == null || GetType() != an_object.GetType())
				{
					return false;
				}

				Ev3DLine other = (Ev3DLine)an_object;
				return m_start_position == other.m_start_position && m_end_position == other.m_end_position &&
					m_start_color == other.m_start_color && m_end_color == other.m_end_color;
			}

			public static bool operator ==(Ev3DLine a_first, Ev3DLine a_second)
			{
				return a_first.Equals(a_second);
			}

			public static bool operator !=(Ev3DLine a_first, Ev3DLine a_second)
			{
				return !a_first.Equals(a_second);
			}

			public override int GetHashCode()
			{
				return m_start_position.GetHashCode() ^ m_end_position.GetHashCode() ^ m_start_color.GetHashCode() ^ m_end_color.GetHashCode();
			}

			public Vector3 m_start_position;
			public Vector3 m_end_position;
			public Color m_start_color;
			public Color m_end_color;
		}

		private const int m_max_lines_count = 512;

		private int m_current_line_index;
		private bool m_has_to_update_vertex_buffer;
		private int m_primitives_count;

		private VertexDeclaration m_vertex_declaration;

		private List<Ev3DLine> m_lines_list = new List<Ev3DLine>();
		private VertexPositionColor[] m_lines_vertices = new VertexPositionColor[m_max_lines_count * 2];
		private List<Ev3DLine> m_permanent_lines_list = new List<Ev3DLine>();
	}
}
