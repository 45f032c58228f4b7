using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Framework
{
    /// <summary>
	///	XY pair.
	///	Simple bloat-free structure for holding an X and Y coordinate.
    ///	(Note: 'short' is the same as C's 'int16')
	/// </summary>
	public struct XYPair
    {
        public short x, y;

        /// <summary>
        /// Constructor.  Takes the X, Y components.
        /// </summary>
        /// <param name="x">X Coordinate</param>
        /// <param name="y">Y Coordinate</param>
        public XYPair(short x, short y)
        {
            this.x = x;
            this.y = y;
        }
    }
    public static class Utils
    {
        public static Vector3 MakeVector3(Vector2 v2)
        {
            return new Vector3(v2.X, v2.Y, 0);
        }

        public static Vector2 MakeVector2(Vector3 v3)
        {
            return new Vector2(v3.X, v3.Y);
        }

        /// <summary>
        /// Returns the weights of p against a, b and c in X, Y and Z, so p = X*a + Y*b + Z*c when p
        /// lies in the triangle's plane. For a=(0,0,0), b=(1,0,0), c=(0,1,0) and p=(0.25,0.25,0),
        /// denom is 1 and the result is (0.5, 0.25, 0.25).
        /// </summary>
        public static Vector3 Barycentric(Vector3 a, Vector3 b, Vector3 c, Vector3 p)
        {
            Vector3 ret = Vector3.Zero;

            Vector3 v0 = b - a, v1 = c - a, v2 = p - a;
            float d00 = Vector3.Dot(v0, v0);
            float d01 = Vector3.Dot(v0, v1);
            float d11 = Vector3.Dot(v1, v1);
            float d20 = Vector3.Dot(v2, v0);
            float d21 = Vector3.Dot(v2, v1);
            // Collinear a, b and c make denom zero, and the weights come out infinite or NaN.
            float denom = d00*d11 - d01*d01;
            ret.Y = (d11 * d20 - d01 * d21) / denom;
            ret.Z = (d00 * d21 - d01 * d20) / denom;
            ret.X = 1.0f - ret.Y - ret.Z;

            return ret;
        }

        public static Matrix CreateScaleMatrix(float fScale)
        {
            return Matrix.CreateScale(new Vector3(fScale, fScale, 1));
        }

        public static Matrix CreateScaleMatrix(float fXScale, float fYScale)
        {
            return Matrix.CreateScale(new Vector3(fXScale, fYScale, 1));
        }

        /// <summary>
        /// Only the two corners are transformed and truncated to int. Depth range fields carry over
        /// from v unchanged.
        /// </summary>
        public static Viewport TransformViewport(Viewport v, Matrix t)
        {
            Viewport ret = v;
            Vector2 pt1 = new Vector2(v.X, v.Y);
            pt1 = Vector2.Transform(pt1, t);
            Vector2 pt2 = new Vector2(v.X + v.Width, v.Y + v.Height);
            pt2 = Vector2.Transform(pt2, t);
            ret.X = (int)pt1.X;
            ret.Y = (int)pt1.Y;
            ret.Width = (int)(pt2.X - pt1.X);
            ret.Height = (int)(pt2.Y - pt1.Y);
            return ret;
        }
        #region StaticCircleSegment

        /// <summary>
        /// Calculates the area of intersection of 2 circles.
        /// </summary>
        /// <param name="R">The larger radius.</param>
        /// <param name="r">The radius.</param>
        /// <param name="distance">The distance between them.</param>
        /// <returns>The intersection area.</returns>
        public static float CircleIntersectionArea(float R, float r, float distance)
        {
            // Swapping puts the smaller radius in r, which the 2*r containment bound below depends
            // on.
            if (R < r) return CircleIntersectionArea(r, R, distance); // gotta ensure R>r

            // The formula is
            // (r)^2 arccos ( (d^2 + r^2 - R^2) / (2 d r) ) +
            // (R)^2 arccos ( (d^2 + R^2 - r^2) / (2 d R) ) -
            // 0.5 sqrt ( (-d+r+R) (d-r+R) (d+r-R) (d+r+R) )

            // That's a little much to ask the GPU to do, so we're gonna simplify in the case we don't have TOO much overlap

            float difference = r + R - distance;
            if (difference < 0) return 0;
            // The approximation below also gives pi*r*r at difference = 2r, so the cap joins it
            // with no jump.
            if (difference > 2 * r) return (float)(Math.PI * r * r);// the small circle is in the large circle

            // This is the area of a circle whose diameter is the overlap depth. For r=1, R=2,
            // distance=2.5: difference 0.5, area about 0.196.
            return (float)(Math.PI/4 * difference * difference);
        }
        #endregion
    }
}
