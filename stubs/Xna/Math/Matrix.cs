// Stand-in for XNA 3.1: Matrix (row vectors, right-handed).
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Matrix, this stub has no == operator and no Equals override. Comparing two
    /// matrices with == does not compile, and Equals falls back to ValueType.Equals. XNA factories
    /// such as CreateRotationX and CreateRotationZ are also absent.
    /// </summary>
    public struct Matrix
    {
        public float M11;
        public float M12;
        public float M13;
        public float M14;
        public float M21;
        public float M22;
        public float M23;
        public float M24;
        public float M31;
        public float M32;
        public float M33;
        public float M34;
        public float M41;
        public float M42;
        public float M43;
        public float M44;

        public Matrix(float m11, float m12, float m13, float m14,
                      float m21, float m22, float m23, float m24,
                      float m31, float m32, float m33, float m34,
                      float m41, float m42, float m43, float m44)
        {
            M11 = m11;
            M12 = m12;
            M13 = m13;
            M14 = m14;
            M21 = m21;
            M22 = m22;
            M23 = m23;
            M24 = m24;
            M31 = m31;
            M32 = m32;
            M33 = m33;
            M34 = m34;
            M41 = m41;
            M42 = m42;
            M43 = m43;
            M44 = m44;
        }

        public static Matrix Identity
        {
            get
            {
                return new Matrix(1f, 0f, 0f, 0f,
                                  0f, 1f, 0f, 0f,
                                  0f, 0f, 1f, 0f,
                                  0f, 0f, 0f, 1f);
            }
        }

        public Vector3 Forward
        {
            get { return new Vector3(-M31, -M32, -M33); }
        }

        public Vector3 Up
        {
            get { return new Vector3(M21, M22, M23); }
        }

        public Vector3 Translation
        {
            get
            {
                return new Vector3(M41, M42, M43);
            }
            set
            {
                M41 = value.X;
                M42 = value.Y;
                M43 = value.Z;
            }
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return CreateTranslation(position.X, position.Y, position.Z);
        }

        public static Matrix CreateTranslation(float xPosition, float yPosition, float zPosition)
        {
            Matrix result = Identity;
            result.M41 = xPosition;
            result.M42 = yPosition;
            result.M43 = zPosition;
            return result;
        }

        public static Matrix CreateScale(float scale)
        {
            return CreateScale(scale, scale, scale);
        }

        public static Matrix CreateScale(float xScale, float yScale, float zScale)
        {
            Matrix result = Identity;
            result.M11 = xScale;
            result.M22 = yScale;
            result.M33 = zScale;
            return result;
        }

        public static Matrix CreateRotationY(float radians)
        {
            float c = (float)Math.Cos(radians);
            float s = (float)Math.Sin(radians);
            Matrix result = Identity;
            result.M11 = c;
            result.M13 = -s;
            result.M31 = s;
            result.M33 = c;
            return result;
        }

        // Roll about Z first, then pitch about X, then yaw about Y.
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float cr = (float)Math.Cos(roll);
            float sr = (float)Math.Sin(roll);
            Matrix rollMatrix = Identity;
            rollMatrix.M11 = cr;
            rollMatrix.M12 = sr;
            rollMatrix.M21 = -sr;
            rollMatrix.M22 = cr;

            float cp = (float)Math.Cos(pitch);
            float sp = (float)Math.Sin(pitch);
            Matrix pitchMatrix = Identity;
            pitchMatrix.M22 = cp;
            pitchMatrix.M23 = sp;
            pitchMatrix.M32 = -sp;
            pitchMatrix.M33 = cp;

            return rollMatrix * pitchMatrix * CreateRotationY(yaw);
        }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            Vector3 zAxis = Vector3.Normalize(cameraPosition - cameraTarget);
            Vector3 xAxis = Vector3.Normalize(Vector3.Cross(cameraUpVector, zAxis));
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            return new Matrix(
                xAxis.X, yAxis.X, zAxis.X, 0f,
                xAxis.Y, yAxis.Y, zAxis.Y, 0f,
                xAxis.Z, yAxis.Z, zAxis.Z, 0f,
                -Vector3.Dot(xAxis, cameraPosition), -Vector3.Dot(yAxis, cameraPosition), -Vector3.Dot(zAxis, cameraPosition), 1f);
        }

        /// <summary>
        /// XNA throws ArgumentOutOfRangeException when the field of view is not between 0 and pi,
        /// when a plane distance is not positive, or when the near plane is not closer than the far
        /// one. This stub checks none of these and just computes the matrix, so a zero field of
        /// view, for example, gives an infinite scale.
        /// </summary>
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            float yScale = 1f / (float)Math.Tan(fieldOfView * 0.5f);
            float xScale = yScale / aspectRatio;
            float depth = nearPlaneDistance - farPlaneDistance;
            Matrix result = new Matrix();
            result.M11 = xScale;
            result.M22 = yScale;
            result.M33 = farPlaneDistance / depth;
            result.M34 = -1f;
            result.M43 = nearPlaneDistance * farPlaneDistance / depth;
            return result;
        }

        public static Matrix CreateOrthographic(float width, float height, float zNearPlane, float zFarPlane)
        {
            float depth = zNearPlane - zFarPlane;
            Matrix result = Identity;
            result.M11 = 2f / width;
            result.M22 = 2f / height;
            result.M33 = 1f / depth;
            result.M43 = zNearPlane / depth;
            return result;
        }

        // Inverse by cofactors: each entry is the cofactor of the transposed position over the determinant.
        public static Matrix Invert(Matrix matrix)
        {
            float a = matrix.M11, b = matrix.M12, c = matrix.M13, d = matrix.M14;
            float e = matrix.M21, f = matrix.M22, g = matrix.M23, h = matrix.M24;
            float i = matrix.M31, j = matrix.M32, k = matrix.M33, l = matrix.M34;
            float m = matrix.M41, n = matrix.M42, o = matrix.M43, p = matrix.M44;

            // 2x2 minors of the lower two rows.
            float kp_lo = k * p - l * o;
            float jp_ln = j * p - l * n;
            float jo_kn = j * o - k * n;
            float ip_lm = i * p - l * m;
            float io_km = i * o - k * m;
            float in_jm = i * n - j * m;

            float c11 = f * kp_lo - g * jp_ln + h * jo_kn;
            float c12 = -(e * kp_lo - g * ip_lm + h * io_km);
            float c13 = e * jp_ln - f * ip_lm + h * in_jm;
            float c14 = -(e * jo_kn - f * io_km + g * in_jm);

            float det = a * c11 + b * c12 + c * c13 + d * c14;
            float invDet = 1f / det;

            float c21 = -(b * kp_lo - c * jp_ln + d * jo_kn);
            float c22 = a * kp_lo - c * ip_lm + d * io_km;
            float c23 = -(a * jp_ln - b * ip_lm + d * in_jm);
            float c24 = a * jo_kn - b * io_km + c * in_jm;

            // 2x2 minors of the upper two rows.
            float gp_ho = g * p - h * o;
            float fp_hn = f * p - h * n;
            float fo_gn = f * o - g * n;
            float ep_hm = e * p - h * m;
            float eo_gm = e * o - g * m;
            float en_fm = e * n - f * m;

            float c31 = b * gp_ho - c * fp_hn + d * fo_gn;
            float c32 = -(a * gp_ho - c * ep_hm + d * eo_gm);
            float c33 = a * fp_hn - b * ep_hm + d * en_fm;
            float c34 = -(a * fo_gn - b * eo_gm + c * en_fm);

            float gl_hk = g * l - h * k;
            float fl_hj = f * l - h * j;
            float fk_gj = f * k - g * j;
            float el_hi = e * l - h * i;
            float ek_gi = e * k - g * i;
            float ej_fi = e * j - f * i;

            float c41 = -(b * gl_hk - c * fl_hj + d * fk_gj);
            float c42 = a * gl_hk - c * el_hi + d * ek_gi;
            float c43 = -(a * fl_hj - b * el_hi + d * ej_fi);
            float c44 = a * fk_gj - b * ek_gi + c * ej_fi;

            return new Matrix(
                c11 * invDet, c21 * invDet, c31 * invDet, c41 * invDet,
                c12 * invDet, c22 * invDet, c32 * invDet, c42 * invDet,
                c13 * invDet, c23 * invDet, c33 * invDet, c43 * invDet,
                c14 * invDet, c24 * invDet, c34 * invDet, c44 * invDet);
        }

        public static Matrix operator *(Matrix matrix1, Matrix matrix2)
        {
            Matrix r;
            r.M11 = matrix1.M11 * matrix2.M11 + matrix1.M12 * matrix2.M21 + matrix1.M13 * matrix2.M31 + matrix1.M14 * matrix2.M41;
            r.M12 = matrix1.M11 * matrix2.M12 + matrix1.M12 * matrix2.M22 + matrix1.M13 * matrix2.M32 + matrix1.M14 * matrix2.M42;
            r.M13 = matrix1.M11 * matrix2.M13 + matrix1.M12 * matrix2.M23 + matrix1.M13 * matrix2.M33 + matrix1.M14 * matrix2.M43;
            r.M14 = matrix1.M11 * matrix2.M14 + matrix1.M12 * matrix2.M24 + matrix1.M13 * matrix2.M34 + matrix1.M14 * matrix2.M44;
            r.M21 = matrix1.M21 * matrix2.M11 + matrix1.M22 * matrix2.M21 + matrix1.M23 * matrix2.M31 + matrix1.M24 * matrix2.M41;
            r.M22 = matrix1.M21 * matrix2.M12 + matrix1.M22 * matrix2.M22 + matrix1.M23 * matrix2.M32 + matrix1.M24 * matrix2.M42;
            r.M23 = matrix1.M21 * matrix2.M13 + matrix1.M22 * matrix2.M23 + matrix1.M23 * matrix2.M33 + matrix1.M24 * matrix2.M43;
            r.M24 = matrix1.M21 * matrix2.M14 + matrix1.M22 * matrix2.M24 + matrix1.M23 * matrix2.M34 + matrix1.M24 * matrix2.M44;
            r.M31 = matrix1.M31 * matrix2.M11 + matrix1.M32 * matrix2.M21 + matrix1.M33 * matrix2.M31 + matrix1.M34 * matrix2.M41;
            r.M32 = matrix1.M31 * matrix2.M12 + matrix1.M32 * matrix2.M22 + matrix1.M33 * matrix2.M32 + matrix1.M34 * matrix2.M42;
            r.M33 = matrix1.M31 * matrix2.M13 + matrix1.M32 * matrix2.M23 + matrix1.M33 * matrix2.M33 + matrix1.M34 * matrix2.M43;
            r.M34 = matrix1.M31 * matrix2.M14 + matrix1.M32 * matrix2.M24 + matrix1.M33 * matrix2.M34 + matrix1.M34 * matrix2.M44;
            r.M41 = matrix1.M41 * matrix2.M11 + matrix1.M42 * matrix2.M21 + matrix1.M43 * matrix2.M31 + matrix1.M44 * matrix2.M41;
            r.M42 = matrix1.M41 * matrix2.M12 + matrix1.M42 * matrix2.M22 + matrix1.M43 * matrix2.M32 + matrix1.M44 * matrix2.M42;
            r.M43 = matrix1.M41 * matrix2.M13 + matrix1.M42 * matrix2.M23 + matrix1.M43 * matrix2.M33 + matrix1.M44 * matrix2.M43;
            r.M44 = matrix1.M41 * matrix2.M14 + matrix1.M42 * matrix2.M24 + matrix1.M43 * matrix2.M34 + matrix1.M44 * matrix2.M44;
            return r;
        }
    }
}
