/*
 * Describes the layout of one particle vertex in stream 0: position at byte 0, velocity under the
 * Normal usage at byte 12, a four-byte random factor as Color at byte 24, and time as one texture
 * coordinate at byte 28.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evolution.EvGraphics.EvParticles
{
	internal struct EvParticlesVertex
	{
		static EvParticlesVertex()
		{
			m_vertex_elements = new VertexElement[]
			{
				new VertexElement(0, 0, VertexElementFormat.Vector3,
										VertexElementMethod.Default,
										VertexElementUsage.Position, 0),
				new VertexElement(0, sizeof(float) * 3, VertexElementFormat.Vector3,
										VertexElementMethod.Default,
										VertexElementUsage.Normal, 0),
				new VertexElement(0, sizeof(float) * 3 * 2, VertexElementFormat.Color,
										VertexElementMethod.Default,
										VertexElementUsage.Color, 0),
				new VertexElement(0, sizeof(float) * 3 * 2 + sizeof(byte) * 4, VertexElementFormat.Single,
										VertexElementMethod.Default,
										VertexElementUsage.TextureCoordinate, 0)
			};
		}

		/// <summary>
		/// 4 * 8 = 32 bytes, with the Color counted as one float's four bytes.
		/// </summary>
		public const int SIZE_IN_BYTES = sizeof(float) * (3 * 2 + 1 + 1);

		public Vector3 m_position;
		public Vector3 m_velocity;
		public Color m_random_factor;
		public float m_time;

		public static readonly VertexElement[] m_vertex_elements;
	}
}
