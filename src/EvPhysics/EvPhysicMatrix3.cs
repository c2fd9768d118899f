/*
 * Provides a double-precision 3×3 matrix stored row-major (m0–m2 is the first row), used mainly
 * for inertia tensors and their inverses. Setters fill an existing matrix in place: inertia
 * coefficients, a box's tensor, a skew-symmetric cross-product matrix, rows from column vectors,
 * an inverse or a transpose. Inverse, Transpose and the operators return new values instead.
 * Because the constructors are private, outside code starts from new EvPhysicMatrix3(), which is
 * all zeros, and then calls the setters.
 */
namespace Evolution.EvPhysics
{
	public struct EvPhysicMatrix3
	{
		public double m0;
		public double m1;
		public double m2;
		public double m3;
		public double m4;
		public double m5;
		public double m6;
		public double m7;
		public double m8;

		/// <summary>
		/// Create a new matrix with given components
		/// </summary>
		/// <param name="compOne">First component</param>
		/// <param name="compTwo">Second component</param>
		/// <param name="compThree">Third component</param>
		EvPhysicMatrix3(EvPhysicVector3 compOne, EvPhysicVector3 compTwo, EvPhysicVector3 compThree)
		{
			// Each argument becomes a column; for example, compOne fills m0, m3 and m6.
			m0 = compOne.X;
			m1 = compTwo.X;
			m2 = compThree.X;
			m3 = compOne.Y;
			m4 = compTwo.Y;
			m5 = compThree.Y;
			m6 = compOne.Z;
			m7 = compTwo.Z;
			m8 = compThree.Z;
		}

		/// <summary>
		/// Create a new matrix with explicit data
		/// </summary>
		/// <param name="c0">First data element. Indices run down first.</param>
		/// <param name="c1">Second data element</param>
		/// <param name="c2">Third data element</param>
		/// <param name="c3">Fourth data element</param>
		/// <param name="c4">Fifth data element</param>
		/// <param name="c5">Sixth data element</param>
		/// <param name="c6">Seventh data element</param>
		/// <param name="c7">Eighth data element</param>
		/// <param name="c8">Ninth data element</param>
		EvPhysicMatrix3(double c0, double c1, double c2, double c3, double c4, double c5, double c6, double c7, double c8)
		{
			m0 = c0;
			m1 = c1;
			m2 = c2;
			m3 = c3;
			m4 = c4;
			m5 = c5;
			m6 = c6;
			m7 = c7;
			m8 = c8;
		}

		/// <summary>
		/// Only the diagonal is written; off-diagonal entries keep their previous values.
		/// </summary>
		void setDiagonal(double a, double b, double c)
		{
			SetInertiaTensorCoeffs(a, b, c);
		}

		/// <summary>
		/// Products of inertia are stored negated and mirrored about the diagonal, which keeps the
		/// tensor symmetric.
		/// </summary>
		public void SetInertiaTensorCoeffs(double ix, double iy, double iz, double ixy, double ixz, double iyz)
		{
			m0 = ix;
			m1 = m3 = -ixy;
			m2 = m6 = -ixz;
			m4 = iy;
			m5 = m7 = -iyz;
			m8 = iz;
		}

		/// <summary>
		/// Sets the inertia tensor coefficients for this
		/// </summary>
		public void SetInertiaTensorCoeffs(double ix, double iy, double iz)
		{
			// Off-diagonal entries are left as they were, so a purely diagonal tensor needs a
			// matrix whose off-diagonal entries are already zero.
			m0 = ix;
			m4 = iy;
			m8 = iz;
		}

		public void SetBlockInertiaTensor(EvPhysicVector3 halfSizes, double mass)
		{
			// Squares each half-size, then sets each diagonal entry to 0.3 × mass × the sum of the
			// other two squares. Half-sizes (1,2,3) and mass 10 give squares (1,4,9) and a
			// diagonal of about (39, 30, 15). 0.3f is a float widened to double, so the factor is
			// not exactly 0.3.
			EvPhysicVector3 squares = halfSizes.ComponentProduct(ref halfSizes);

			SetInertiaTensorCoeffs(0.3f * mass * (squares.Y + squares.Z), 0.3f * mass * (squares.X + squares.Z), 0.3f * mass * (squares.X + squares.Y));
		}

		/// <summary>
		/// Sets a skew symmetric matrix based on a vector.
		/// </summary>
		/// <param name="vector">The vector to build the matrix with</param>
		public void SetSkewSymmetric(EvPhysicVector3 vector)
		{
			// Afterwards, this matrix times any v equals vector % v; for example, vector (0,0,1)
			// and v (1,0,0) give (0,1,0).
			m0 = m4 = m8 = 0;
			m1 = -vector.Z;
			m2 = vector.Y;
			m3 = vector.Z;
			m5 = -vector.X;
			m6 = -vector.Y;
			m7 = vector.X;
		}
		/// <summary>
		/// Sets a matrix from explicit components without doing reset.
		/// </summary>
		public void SetComponents(EvPhysicVector3 compOne, EvPhysicVector3 compTwo, EvPhysicVector3 compThree)
		{
			m0 = compOne.X;
			m1 = compTwo.X;
			m2 = compThree.X;
			m3 = compOne.Y;
			m4 = compTwo.Y;
			m5 = compThree.Y;
			m6 = compOne.Z;
			m7 = compTwo.Z;
			m8 = compThree.Z;
		}


		public static EvPhysicVector3 operator *(EvPhysicMatrix3 matrix, EvPhysicVector3 vector)
		{
			return new EvPhysicVector3(vector.X * matrix.m0 + vector.Y * matrix.m1 + vector.Z * matrix.m2,
									vector.X * matrix.m3 + vector.Y * matrix.m4 + vector.Z * matrix.m5,
									vector.X * matrix.m6 + vector.Y * matrix.m7 + vector.Z * matrix.m8);
		}

		public EvPhysicVector3 Transform(EvPhysicVector3 vector)
		{
			return this * vector;
		}

		/// <summary>
		/// Transform the given vector by the transpose of this matrix.
		/// </summary>
		/// <param name="vector">The vector to transform.</param>
		/// <returns>
		/// A transformed version of the given vector, using the transpose of this
		/// matrix. If this matrix is used to transform from one coordinate space
		/// to another, this function performs the opposite transformation.
		/// </returns>
		public EvPhysicVector3 TransformTranspose(EvPhysicVector3 vector)
		{
			return new EvPhysicVector3(vector.X * m0 + vector.Y * m3 + vector.Z * m6,
									vector.X * m1 + vector.Y * m4 + vector.Z * m7,
									vector.X * m2 + vector.Y * m5 + vector.Z * m8);
		}

		/// <summary>
		/// Set the matrix to be the inverse of the given matrix
		/// </summary>
		/// <param name="m">The matrix to invert and use to set this</param>
		public void SetInverse(EvPhysicMatrix3 m)
		{
			// These shared products feed both the determinant t16 and the cofactors below.
			double t4 = m.m0 * m.m4;
			double t6 = m.m0 * m.m5;
			double t8 = m.m1 * m.m3;
			double t10 = m.m2 * m.m3;
			double t12 = m.m1 * m.m6;
			double t14 = m.m2 * m.m6;

			double t16 = (t4 * m.m8 - t6 * m.m7 - t8 * m.m8 + t10 * m.m7 + t12 * m.m5 - t14 * m.m4);
			// A determinant of exactly zero leaves this matrix unchanged, so Inverse() then
			// returns the all-zero matrix it started from.
			if (t16 == 0)
				return;

			double t17 = 1 / t16;

			// Each entry is a cofactor of the transposed matrix times 1/determinant; diag(2,4,5)
			// has determinant 40 and yields diag(0.5, 0.25, 0.2).
			m0 = (m.m4 * m.m8 - m.m5 * m.m7) * t17;
			m1 = -(m.m1 * m.m8 - m.m2 * m.m7) * t17;
			m2 = (m.m1 * m.m5 - m.m2 * m.m4) * t17;
			m3 = -(m.m3 * m.m8 - m.m5 * m.m6) * t17;
			m4 = (m.m0 * m.m8 - t14) * t17;
			m5 = -(t6 - t10) * t17;
			m6 = (m.m3 * m.m7 - m.m4 * m.m6) * t17;
			m7 = -(m.m0 * m.m7 - t12) * t17;
			m8 = (t4 - t8) * t17;
		}

		/// <summary>
		/// Returns a new matrix containing the inverse of this matrix
		/// </summary>
		public EvPhysicMatrix3 Inverse()
		{
			EvPhysicMatrix3 tmp = new EvPhysicMatrix3();

			tmp.SetInverse(this);

			return tmp;
		}

		/// <summary>
		/// Inverts the matrix
		/// </summary>
		void Invert()
		{
			// The struct is passed by value, so SetInverse reads from an untouched copy while it
			// overwrites this.
			SetInverse(this);
		}

		/// <summary>
		/// Set the matrix to be the transpose of the given matrix
		/// </summary>
		/// <param name="m">The matrix to use to set this</param>
		void SetTranspose(EvPhysicMatrix3 m)
		{
			m0 = m.m0;
			m1 = m.m3;
			m2 = m.m6;
			m3 = m.m1;
			m4 = m.m4;
			m5 = m.m7;
			m6 = m.m2;
			m7 = m.m5;
			m8 = m.m8;
		}

		/// <summary>
		/// Returns a new matrix containing the transpose of this matrix
		/// </summary>
		public EvPhysicMatrix3 Transpose()
		{
			EvPhysicMatrix3 tmp = new EvPhysicMatrix3();

			tmp.SetTranspose(this);

			return tmp;
		}

		//============= Overload Operators ====================
		/// <summary>
		/// Multiply a matrix by another matrix and return the result
		/// </summary>
		public static EvPhysicMatrix3 operator *(EvPhysicMatrix3 a, EvPhysicMatrix3 o)
		{
			// Entry (row r, column c) of the result is row r of a dotted with column c of o.
			return new EvPhysicMatrix3(a.m0 * o.m0 + a.m1 * o.m3 + a.m2 * o.m6,
									a.m0 * o.m1 + a.m1 * o.m4 + a.m2 * o.m7,
									a.m0 * o.m2 + a.m1 * o.m5 + a.m2 * o.m8,

									a.m3 * o.m0 + a.m4 * o.m3 + a.m5 * o.m6,
									a.m3 * o.m1 + a.m4 * o.m4 + a.m5 * o.m7,
									a.m3 * o.m2 + a.m4 * o.m5 + a.m5 * o.m8,

									a.m6 * o.m0 + a.m7 * o.m3 + a.m8 * o.m6,
									a.m6 * o.m1 + a.m7 * o.m4 + a.m8 * o.m7,
									a.m6 * o.m2 + a.m7 * o.m5 + a.m8 * o.m8
									);
		}

		/// <summary>
		/// Multiply this matrix by a scalar
		/// </summary>
		/// <param name="m">The matrix to be operated on</param>
		/// <param name="scalar">The scalar amount to multiply by.</param>
		public static EvPhysicMatrix3 operator *(EvPhysicMatrix3 m, double scalar)
		{
			return new EvPhysicMatrix3() { m0 = m.m0 * scalar, m1 = m.m1 * scalar, m2 = m.m2 * scalar, m3 = m.m3 * scalar, m4 = m.m4 * scalar, m5 = m.m5 * scalar, m6 = m.m6 * scalar, m7 = m.m7 * scalar, m8 = m.m8 * scalar };
		}

		/// <summary>
		/// Add two matrices together and return the resultant Matrix
		/// </summary>
		public static EvPhysicMatrix3 operator +(EvPhysicMatrix3 a, EvPhysicMatrix3 o)
		{
			return new EvPhysicMatrix3() { m0 = a.m0 + o.m0, m1 = a.m1 + o.m1, m2 = a.m2 + o.m2, m3 = a.m3 + o.m3, m4 = a.m4 + o.m4, m5 = a.m5 + o.m5, m6 = a.m6 + o.m6, m7 = a.m7 + o.m7, m8 = a.m8 + o.m8 };
		}





		/// <summary>
		/// Sets the value of the matrix from a quaternion.
		/// </summary>
		void SetOrientation(EvPhysicQuaternion q)
		{
			// Same entries and layout as the rotation block of
			// EvPhysicMatrix4.SetOrientationAndPos.
			m0 = 1 - (2 * q.J * q.J + 2 * q.K * q.K);
			m1 = 2 * q.I * q.J + 2 * q.K * q.R;
			m2 = 2 * q.I * q.K - 2 * q.J * q.R;
			m3 = 2 * q.I * q.J - 2 * q.K * q.R;
			m4 = 1 - (2 * q.I * q.I + 2 * q.K * q.K);
			m5 = 2 * q.J * q.K + 2 * q.I * q.R;
			m6 = 2 * q.I * q.K + 2 * q.J * q.R;
			m7 = 2 * q.J * q.K - 2 * q.I * q.R;
			m8 = 1 - (2 * q.I * q.I + 2 * q.J * q.J);
		}

	}
}
