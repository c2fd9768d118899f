/*
 * Represents an orientation as a double-precision quaternion, with R as the real part and I, J, K
 * as the imaginary parts. Provides the Hamilton product and the in-place updates used to integrate
 * a body's rotation. AddScaledVector and RotateByVector change the quaternion without
 * renormalising, so Normalise is needed afterwards to keep it a unit rotation.
 */
using System;

namespace Evolution.EvPhysics
{
	public struct EvPhysicQuaternion
	{
		public static EvPhysicQuaternion IDENTITY = new EvPhysicQuaternion(1,0,0,0);

		public double R;
		public double I;
		public double J;
		public double K;

		public EvPhysicQuaternion(double r, double i, double j, double k)
		{
			R = r;
			I = i;
			J = j;
			K = k;
		}

		public void Normalise()
		{
			double d = R * R + I * I + J * J + K * K;

			// An all-zero quaternion cannot be scaled to unit length, so it becomes (1,0,0,0).
			if (d == 0)
			{
				R = 1;
				return;
			}

			d = 1 / Math.Sqrt(d);
			R *= d;
			I *= d;
			J *= d;
			K *= d;
		}

		/// <summary>
		/// Hamilton product q × multiplier; the operand order matters because quaternion
		/// multiplication is not commutative.
		/// </summary>
		public static EvPhysicQuaternion operator *(EvPhysicQuaternion q,EvPhysicQuaternion multiplier)
		{
			EvPhysicQuaternion temp = EvPhysicQuaternion.IDENTITY;
			temp.R = q.R * multiplier.R - q.I * multiplier.I - q.J * multiplier.J - q.K * multiplier.K;
			temp.I = q.R * multiplier.I + q.I * multiplier.R + q.J * multiplier.K - q.K * multiplier.J;
			temp.J = q.R * multiplier.J + q.J * multiplier.R + q.K * multiplier.I - q.I * multiplier.K;
			temp.K = q.R * multiplier.K + q.K * multiplier.R + q.I * multiplier.J - q.J * multiplier.I;

			return temp;
		}

		public void AddScaledVector(ref EvPhysicVector3 vector,double scale)
		{
			// First-order step of dq/dt = ½ωq: the pure quaternion (0, vector·scale) is multiplied
			// by this, and half of the product is added.
			EvPhysicQuaternion q = new EvPhysicQuaternion(0, vector.X * scale, vector.Y * scale, vector.Z * scale);
			q = q * this;
			R += q.R * ((double)0.5);
			I += q.I * ((double)0.5);
			J += q.J * ((double)0.5);
			K += q.K * ((double)0.5);
		}


		public void RotateByVector(ref EvPhysicVector3 vector)
		{
			EvPhysicQuaternion q = new EvPhysicQuaternion(0, vector.X, vector.Y, vector.Z);

			this = this * q;
		}



	}
}
