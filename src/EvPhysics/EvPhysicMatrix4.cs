/*
 * Stores a 3×4 affine transform in row-major order: m0–m2, m4–m6 and m8–m10 are the rotation rows,
 * and m3, m7, m11 the translation column. A point maps as x' = x·m0 + y·m1 + z·m2 + m3, and
 * likewise for y' and z'. Transforms are built from a position and an orientation quaternion,
 * combined with operator *, and applied to points, directions and their inverses. They also rotate
 * a body-space inverse inertia tensor (an EvPhysicMatrix3) into world space, and GetXnaMatrix
 * converts them for XNA.
 */
using Microsoft.Xna.Framework;


namespace Evolution.EvPhysics
{
	public struct EvPhysicMatrix4
	{
		/// <summary>
		/// A mutable static whose twelve arguments leave the translation column at zero.
		/// </summary>
		public static EvPhysicMatrix4 IDENTITY = new EvPhysicMatrix4(1,0,0,0,0,1,0,0,0,0,1,0);

		public double m0;
		public double m1;
		public double m2;
		public double m3;
		public double m4;
		public double m5;
		public double m6;
		public double m7;
		public double m8;
		public double m9;
		public double m10;
		public double m11;


		public EvPhysicMatrix4(double m0, double m1, double m2, double m3, double m4, double m5, double m6, double m7, double m8, double m9, double m10, double m11)
		{
			this.m0 = m0;
			this.m1 = m1;
			this.m2 = m2;
			this.m3 = m3;
			this.m4 = m4;
			this.m5 = m5;
			this.m6 = m6;
			this.m7 = m7;
			this.m8 = m8;
			this.m9 = m9;
			this.m10 = m10;
			this.m11 = m11;
		}


		public void Identity()
		{
			m0 = m5 = m10 = 1;
			m1 = m2 = m3 = m4 = m6 = m7 = m8 = m9 = m11 = 0;
		}

		void setDiagonal(double a, double b, double c)
		{
			m0 = a;
			m5 = b;
			m10 = c;
		}

		/// <summary>
		/// Applying the result to a point equals applying o first and then a; a's translation is
		/// added unchanged to the last column.
		/// </summary>
		public static EvPhysicMatrix4 operator *(EvPhysicMatrix4 a, EvPhysicMatrix4 o)
		{
			EvPhysicMatrix4 ret = new EvPhysicMatrix4(); 
			ret.m0 = o.m0 * a.m0 + o.m4 * a.m1 + o.m8 * a.m2;
			ret.m4 = o.m0 * a.m4 + o.m4 * a.m5 + o.m8 * a.m6;
			ret.m8 = o.m0 * a.m8 + o.m4 * a.m9 + o.m8 * a.m10;

			ret.m1 = o.m1 * a.m0 + o.m5 * a.m1 + o.m9 * a.m2;
			ret.m5 = o.m1 * a.m4 + o.m5 * a.m5 + o.m9 * a.m6;
			ret.m9 = o.m1 * a.m8 + o.m5 * a.m9 + o.m9 * a.m10;

			ret.m2 = o.m2 * a.m0 + o.m6 * a.m1 + o.m10 * a.m2;
			ret.m6 = o.m2 * a.m4 + o.m6 * a.m5 + o.m10 * a.m6;
			ret.m10 = o.m2 * a.m8 + o.m6 * a.m9 + o.m10 * a.m10;

			ret.m3 = o.m3 * a.m0 + o.m7 * a.m1 + o.m11 * a.m2 + a.m3;
			ret.m7 = o.m3 * a.m4 + o.m7 * a.m5 + o.m11 * a.m6 + a.m7;
			ret.m11 = o.m3 * a.m8 + o.m7 * a.m9 + o.m11 * a.m10 + a.m11;
			return ret;
		}

		/// <summary>
		/// Treats the vector as a point, so the translation column is added.
		/// </summary>
		public static EvPhysicVector3 operator *(EvPhysicMatrix4 m, EvPhysicVector3 vector)
		{
			return new EvPhysicVector3(
			vector.X * m.m0 + vector.Y * m.m1 + vector.Z * m.m2 + m.m3,
			vector.X * m.m4 + vector.Y * m.m5 + vector.Z * m.m6 + m.m7,
			vector.X * m.m8 + vector.Y * m.m9 + vector.Z * m.m10 + m.m11);
		}

		public EvPhysicVector3 Transform(ref EvPhysicVector3 vector)
		{
			return this * vector;
		}

		double GetDeterminant()
		{
			return -m8 * m5 * m2 +
			m4 * m9 * m2 +
			m8 * m1 * m6 -
			m0 * m9 * m6 -
			m4 * m1 * m10 +
			m0 * m5 * m10;
		}

		/// <summary>
		/// Rotates a direction only; the translation column is ignored.
		/// </summary>
		EvPhysicVector3 TransformDirection(ref EvPhysicVector3 vector)
		{
			return new EvPhysicVector3(
			vector.X * m0 +	vector.Y * m1 +	vector.Z * m2,
			vector.X * m4 +	vector.Y * m5 +	vector.Z * m6,
			vector.X * m8 +	vector.Y * m9 +	vector.Z * m10);
		}

		/// <summary>
		/// Multiplies by the transpose of the rotation block, which undoes TransformDirection only
		/// when that block is orthonormal.
		/// </summary>
		EvPhysicVector3 TransformInverseDirection(ref EvPhysicVector3 vector)
		{
			return new EvPhysicVector3(
			vector.X * m0 +	vector.Y * m4 + vector.Z * m8,
			vector.X * m1 + vector.Y * m5 + vector.Z * m9,
			vector.X * m2 + vector.Y * m6 + vector.Z * m10);
		}

		/// <summary>
		/// Removes the translation, then applies the transposed rotation block; this equals the
		/// true inverse only while the rotation block is orthonormal (no scale or shear).
		/// </summary>
		public EvPhysicVector3 TransformInverse(ref EvPhysicVector3 vector)
		{
			EvPhysicVector3 tmp=vector;
			tmp.X -= m3;
			tmp.Y -= m7;
			tmp.Z -= m11;
			return new EvPhysicVector3(
			tmp.X * m0 + tmp.Y * m4 + tmp.Z * m8,
			tmp.X * m1 + tmp.Y * m5 + tmp.Z * m9,
			tmp.X * m2 + tmp.Y * m6 + tmp.Z * m10);
		}

		/// <summary>
		/// Returns column i: 0–2 are the transformed X, Y and Z axes and 3 is the translation; any
		/// other i yields the zero vector.
		/// </summary>
		public EvPhysicVector3 GetAxisVector(uint i)
		{
			uint tmp = i;
			switch (tmp)
			{
				case 0:
					return new EvPhysicVector3(m0, m4, m8);
				case 1:
					return new EvPhysicVector3(m1, m5, m9);
				case 2:
					return new EvPhysicVector3(m2, m6, m10);
				case 3:
					return new EvPhysicVector3(m3, m7, m11);

			}
			return new EvPhysicVector3();


		}

		/// <summary>
		/// Writes the rotation block from q and the translation from pos; its rotation block is the
		/// transpose of the one CalculateTransformMatrix builds from the same quaternion, and it is
		/// a pure rotation only for a unit q.
		/// </summary>
		public void SetOrientationAndPos(ref EvPhysicQuaternion q, ref EvPhysicVector3 pos)
		{
			m0 = 1 - (2 * q.J * q.J + 2 * q.K * q.K);
			m1 = 2 * q.I * q.J + 2 * q.K * q.R;
			m2 = 2 * q.I * q.K - 2 * q.J * q.R;
			m3 = pos.X;

			m4 = 2 * q.I * q.J - 2 * q.K * q.R;
			m5 = 1 - (2 * q.I * q.I + 2 * q.K * q.K);
			m6 = 2 * q.J * q.K + 2 * q.I * q.R;
			m7 = pos.Y;

			m8 = 2 * q.I * q.K + 2 * q.J * q.R;
			m9 = 2 * q.J * q.K - 2 * q.I * q.R;
			m10 = 1 - (2 * q.I * q.I + 2 * q.J * q.J);
			m11 = pos.Z;
		}


		/// <summary>
		/// Builds the rotation matrix of a unit quaternion plus translation: for IDENTITY and
		/// position (1,2,3), the rotation block is the identity and m3, m7, m11 become 1, 2, 3.
		/// </summary>
		public static void CalculateTransformMatrix(ref EvPhysicMatrix4 transformMatrix,ref EvPhysicVector3 position,ref EvPhysicQuaternion orientation)
		{
			transformMatrix.m0 = 1 - 2 * orientation.J * orientation.J - 2 * orientation.K * orientation.K;
			transformMatrix.m1 = 2 * orientation.I * orientation.J - 2 * orientation.R * orientation.K;
			transformMatrix.m2 = 2 * orientation.I * orientation.K + 2 * orientation.R * orientation.J;
			transformMatrix.m3 = position.X;

			transformMatrix.m4 = 2 * orientation.I * orientation.J + 2 * orientation.R * orientation.K;
			transformMatrix.m5 = 1 - 2 * orientation.I * orientation.I - 2 * orientation.K * orientation.K;
			transformMatrix.m6 = 2 * orientation.J * orientation.K - 2 * orientation.R * orientation.I;
			transformMatrix.m7 = position.Y;

			transformMatrix.m8 = 2 * orientation.I * orientation.K - 2 * orientation.R * orientation.J;
			transformMatrix.m9 = 2 * orientation.J * orientation.K + 2 * orientation.R * orientation.I;
			transformMatrix.m10 = 1 - 2 * orientation.I * orientation.I - 2 * orientation.J * orientation.J;
			transformMatrix.m11 = position.Z;
		}



		/// <summary>
		/// Computes iitWorld = R·iitBody·Rᵀ, with R the rotation block of rotmat: the t values hold
		/// R·iitBody, and each output entry dots one row of that product with one row of R.
		/// Translation is ignored and every entry of iitWorld is overwritten.
		/// </summary>
		public static void TransformInertiaTensor(ref EvPhysicMatrix3 iitWorld,ref EvPhysicQuaternion q,ref EvPhysicMatrix3 iitBody,ref EvPhysicMatrix4 rotmat)
		{
			double t4 = rotmat.m0 * iitBody.m0 + rotmat.m1 * iitBody.m3 + rotmat.m2 * iitBody.m6;
			double t9 = rotmat.m0 * iitBody.m1 + rotmat.m1 * iitBody.m4 + rotmat.m2 * iitBody.m7;
			double t14 = rotmat.m0 * iitBody.m2 + rotmat.m1 * iitBody.m5 + rotmat.m2 * iitBody.m8;
			double t28 = rotmat.m4 * iitBody.m0 + rotmat.m5 * iitBody.m3 + rotmat.m6 * iitBody.m6;
			double t33 = rotmat.m4 * iitBody.m1 + rotmat.m5 * iitBody.m4 + rotmat.m6 * iitBody.m7;
			double t38 = rotmat.m4 * iitBody.m2 + rotmat.m5 * iitBody.m5 + rotmat.m6 * iitBody.m8;
			double t52 = rotmat.m8 * iitBody.m0 + rotmat.m9 * iitBody.m3 + rotmat.m10 * iitBody.m6;
			double t57 = rotmat.m8 * iitBody.m1 + rotmat.m9 * iitBody.m4 + rotmat.m10 * iitBody.m7;
			double t62 = rotmat.m8 * iitBody.m2 + rotmat.m9 * iitBody.m5 + rotmat.m10 * iitBody.m8;

			iitWorld.m0 = t4 * rotmat.m0 + t9 * rotmat.m1 + t14 * rotmat.m2;
			iitWorld.m1 = t4 * rotmat.m4 + t9 * rotmat.m5 + t14 * rotmat.m6;
			iitWorld.m2 = t4 * rotmat.m8 + t9 * rotmat.m9 + t14 * rotmat.m10;
			iitWorld.m3 = t28 * rotmat.m0 + t33 * rotmat.m1 + t38 * rotmat.m2;
			iitWorld.m4 = t28 * rotmat.m4 + t33 * rotmat.m5 + t38 * rotmat.m6;
			iitWorld.m5 = t28 * rotmat.m8 + t33 * rotmat.m9 + t38 * rotmat.m10;
			iitWorld.m6 = t52 * rotmat.m0 + t57 * rotmat.m1 + t62 * rotmat.m2;
			iitWorld.m7 = t52 * rotmat.m4 + t57 * rotmat.m5 + t62 * rotmat.m6;
			iitWorld.m8 = t52 * rotmat.m8 + t57 * rotmat.m9 + t62 * rotmat.m10;
		}


		/// <summary>
		/// XNA multiplies row vectors, so the rotation block is transposed and the translation goes
		/// into the fourth row; each value is narrowed from double to float.
		/// </summary>
		public Matrix GetXnaMatrix()
		{
			return new Matrix((float)this.m0, (float)this.m4, (float)this.m8, 0,
							  (float)this.m1, (float)this.m5, (float)this.m9, 0,
							  (float)this.m2, (float)this.m6, (float)this.m10, 0,
							  (float)this.m3, (float)this.m7, (float)this.m11, 1);
		}



	}
}
