/*
 * Holds a double-precision 3D vector value type for the physics code. Between two vectors, * is
 * the dot product and % the cross product, and there are also addition, subtraction and scaling
 * operators. In-place helpers (ComponentProductUpdate, AddScaledVector, Normalise, Clear) change
 * the struct they are called on, so they must be called on a variable, not on a temporary copy. A
 * shared, settable Gravity vector points down the Y axis, with its length taken from
 * Evolution.m_gravity_magnitude.
 */
using System;


namespace Evolution.EvPhysics
{
	public struct EvPhysicVector3
	{
		/// <summary>
		/// This static is mutable, but code that copies it, such as EvGravity's field initialiser,
		/// keeps the value it had at that moment; later assignments through Gravity never reach
		/// those copies.
		/// </summary>
		private static EvPhysicVector3 GRAVITY = new EvPhysicVector3(0, -Evolution.m_gravity_magnitude, 0);

		#region Public Static Members
		public static EvPhysicVector3 Gravity { get { return GRAVITY; } set { GRAVITY = value; } }
		/// <summary>
		/// Calling a mutating method such as Normalise on one of these readonly fields acts on a
		/// temporary copy, so the constants never change.
		/// </summary>
		public static readonly EvPhysicVector3 UP = new EvPhysicVector3(0, 1, 0);
		public static readonly EvPhysicVector3 RIGHT = new EvPhysicVector3(1,0,0);
		public static readonly EvPhysicVector3 OUT = new EvPhysicVector3(0, 0, 1);
		public static readonly EvPhysicVector3 X_VECTOR = new EvPhysicVector3(1, 0, 0);
		public static readonly EvPhysicVector3 Y_VECTOR = new EvPhysicVector3(0, 1, 0);
		public static readonly EvPhysicVector3 Z_VECTOR = new EvPhysicVector3(0, 0, 1);
		public static readonly EvPhysicVector3 ZERO = new EvPhysicVector3(0, 0, 0);
		#endregion Public Static Members

		public double X;
		public double Y;
		public double Z;


		public EvPhysicVector3(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}


		/// <summary>
		/// Any index other than 0 or 1, including negatives and values above 2, returns Z; there is
		/// no setter.
		/// </summary>
		public double this[int index]
		{
			get
			{
				if (index == 0)
					return X;

				if (index == 1)
					return Y;

				return Z;
			}
		}

		public static EvPhysicVector3 operator +(EvPhysicVector3 v1, EvPhysicVector3 v2)
		{
			return new EvPhysicVector3(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
		}

		public static EvPhysicVector3 operator -(EvPhysicVector3 v1, EvPhysicVector3 v2)
		{
			return new EvPhysicVector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
		}

		public static EvPhysicVector3 operator *(EvPhysicVector3 v1, double value)
		{
			return new EvPhysicVector3(v1.X * value, v1.Y * value, v1.Z * value); 
		}

		public EvPhysicVector3 ComponentProduct(ref EvPhysicVector3 vector)
		{
			return new EvPhysicVector3(X * vector.X, Y * vector.Y, Z * vector.Z);
		}

		public void ComponentProductUpdate(ref EvPhysicVector3 vector)
		{
			X *= vector.X;
			Y *= vector.Y;
			Z *= vector.Z;
		}

		public EvPhysicVector3 VectorProduct(ref EvPhysicVector3 vector)
		{
			return new EvPhysicVector3(Y * vector.Z - Z * vector.Y, Z * vector.X - X * vector.Z, X * vector.Y - Y * vector.X);
		}

		/// <summary>
		/// Same formula as VectorProduct: RIGHT % UP = (1,0,0) % (0,1,0) gives (0·0−0·1, 0·0−1·0,
		/// 1·1−0·0) = (0,0,1), which is OUT.
		/// </summary>
		public static EvPhysicVector3 operator %(EvPhysicVector3 v1, EvPhysicVector3 v2)
		{
			return new EvPhysicVector3(v1.Y * v2.Z - v1.Z * v2.Y, v1.Z * v2.X - v1.X * v2.Z, v1.X * v2.Y - v1.Y * v2.X);
		}

		public double ScalarProduct(ref EvPhysicVector3 vector)
		{
			return X * vector.X + Y * vector.Y + Z * vector.Z;
		}

		/// <summary>
		/// This is the dot product, not a component-wise product; ComponentProduct gives the
		/// per-component result.
		/// </summary>
		public static double operator *(EvPhysicVector3 v1, EvPhysicVector3 v2)
		{
			return (v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z);
		}

		public void AddScaledVector(ref EvPhysicVector3 vector, double scale)
		{
			X += vector.X * scale;
			Y += vector.Y * scale;
			Z += vector.Z * scale;
		}

		public double Magnitude()
		{
			return Math.Sqrt(X * X + Y * Y + Z * Z);
		}

		public double SquareMagnitude()
		{
			return X * X + Y * Y + Z * Z;
		}

		public override string ToString()
		{
			return "{ " + X + " : " + Y + " : " + Z + " }";
		}

		/// <summary>
		/// A zero-length vector is left unchanged instead of being divided by zero.
		/// </summary>
		public void Normalise()
		{
			double l = Magnitude();
			if (l > 0)
			{
				X *= 1 / l;
				Y *= 1 / l;
				Z *= 1 / l;
			}
		}

		public static bool operator ==(EvPhysicVector3 v1, EvPhysicVector3 v2)
		{
			return v1.Equals(v2);
		}

		public static bool operator !=(EvPhysicVector3 v1, EvPhysicVector3 v2)
		{
			return v1.Equals(v2) == false;
		}

		public override bool Equals(object o)
		{
			if (o == null || GetType() != o.GetType()) return false;

			EvPhysicVector3 v = (EvPhysicVector3)o;
			// Uses exact floating-point comparison, so vectors that differ only by rounding are
			// unequal.
			return X == v.X && Y == v.Y && Z == v.Z;
		}

		public override int GetHashCode()
		{
			// XOR of the component hashes, so permuted vectors such as (1,2,3) and (3,2,1) share a
			// hash; equal vectors always hash alike.
			return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
		}

		public void Clear()
		{
			X = Y = Z = 0;
		}

		void Invert()
		{
			X = -X;
			Y = -Y;
			Z = -Z;
		}

	}
}
