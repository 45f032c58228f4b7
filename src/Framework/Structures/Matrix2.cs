/*
 * Mutable 2x2 float matrix with element-wise addition, matrix product, scalar scaling and a
 * row-vector product.
 */
using Microsoft.Xna.Framework;

namespace Framework.Structures
{
    public struct Matrix2
    {
        public float A11;
        public float A12;
        public float A21;
        public float A22;

        public Matrix2(float a11, float a12, float a21, float a22)
        {
            A11 = a11;
            A12 = a12;
            A21 = a21;
            A22 = a22;
        }

        public static Matrix2 Zero = new Matrix2(0.0f, 0.0f, 0.0f, 0.0f);

        public static Matrix2 operator +(Matrix2 a, Matrix2 b)
        {
            return new Matrix2(a.A11 + b.A11, a.A12 + b.A12, a.A21 + b.A21, a.A22 + b.A22);
        }

        /// <summary>
        /// Row-by-column product, so for a row vector v, (v*a)*b equals v*(a*b).
        /// </summary>
        public static Matrix2 operator *(Matrix2 a, Matrix2 b)
        {
            return new Matrix2(
                a.A11 * b.A11 + a.A12 * b.A21,
                a.A11 * b.A12 + a.A12 * b.A22,
                a.A21 * b.A11 + a.A22 * b.A21,
                a.A21 * b.A12 + a.A22 * b.A22
            );
        }

        public static Matrix2 operator *(float x, Matrix2 b)
        {
            return new Matrix2(x * b.A11, x * b.A12, x * b.A21, x * b.A22);
        }

        /// <summary>
        /// Treats v as a row vector on the left: v=(1,0) yields (A11, A12), the first row, and
        /// v=(0,1) yields the second row.
        /// </summary>
        public static Vector2 operator *(Vector2 v, Matrix2 a)
        {
            return new Vector2(v.X * a.A11 + v.Y * a.A21, v.X * a.A12 + v.Y * a.A22);
        }
        
    }
}
