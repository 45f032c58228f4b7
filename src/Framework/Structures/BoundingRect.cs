using System;
using Microsoft.Xna.Framework;

namespace Framework.Structures {
    /// <summary>
    /// Axis-aligned rectangle stored as its two extreme corners; Min is expected to be
    /// componentwise no greater than Max.
    /// </summary>
    public struct BoundingRect {
        public Vector2 Min;
        public Vector2 Max;

        public BoundingRect(BoundingRect rect) {
            Min = rect.Min;
            Max = rect.Max;
        }

        public BoundingRect(Vector2 min, Vector2 max) {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Overlap uses strict inequalities, so rectangles that only share an edge or a corner do
        /// not count as intersecting.
        /// </summary>
        public bool Intersects(BoundingRect other) {
            float xmin = Math.Min(Max.X, other.Max.X);
            float xmax = Math.Max(Min.X, other.Min.X);

            float ymin = Math.Min(Max.Y, other.Max.Y);
            float ymax = Math.Max(Min.Y, other.Min.Y);

            return (xmax < xmin && ymax < ymin);
        }
        
		public bool IntersectsCircle(Vector2 center, float radius) {
			// For reference see
			// http://stackoverflow.com/a/402010/2581238
			// and
			// http://mathworld.wolfram.com/Circle-LineIntersection.html

			// Translate frame of reference to the rectangle's center
			Vector2 halfDim = 0.5f * (Max - Min);
			// Folding the circle center into the first quadrant with Abs lets one corner test
			// stand for all four corners.
			Vector2 rectCenter = 0.5f * (Min + Max);
			Vector2 circleCenter = new Vector2(
				Math.Abs(center.X - rectCenter.X),
				Math.Abs(center.Y - rectCenter.Y)
			);

			// Check if either my or the circle's bounding box intersect
			if (circleCenter.X > halfDim.X + radius || circleCenter.Y > halfDim.Y + radius)
				return false;

			/*
			Given cartesian coordinates in the first quadrant:
			(halfDim.X, halfDim.Y) is the top-right corner
			(circleCenter.X, circleCenter.Y) is the just center of the beam.

			For the circle and line segment to intersect two conditions must be met:

			(1)
			Either the line segment is completely inside the circle or it has to cross
			over the circle. So tangents (from 'inside'),sides and points if touched :)
			count as intersections .

			(2)
			Also,in order that line segment
			{(0,0),(circleCenter.X,circleCenter.Y)} has an intersection 
			with this rectangle it must have an intersection with at least one of the 
			four sides of the rectangle.

			Condition (2) guarantees that one end of the ray will be within 
			the rectangle. This canbe seen if you play around with tha numbers.
			Think asymptotic as you go from a long ray to a tiny ray.
			I included condition (2) for speed,the filter at the top 
			weeds out the obvious and anything not covered by these two conditions
			will be identified by the square root test.
			*/

			// Condition 1
			if (circleCenter.X <= halfDim.X) return true; // In Circle
			// Past this point the circle center lies diagonally beyond the corner, so only the
			// nearest corner can touch it.
			if (circleCenter.Y <= halfDim.Y) return true; // In Circle

			// Condition 2
			float cornerDistance = (halfDim - circleCenter).Length();
			// Example: halfDim (1,1), folded center (2,2), radius 1.5 gives a corner distance of
			// about 1.41, which counts as a hit.
			return cornerDistance <= radius;
		}
   
    };
}
