/*
 * A single flat-colored triangle stored as three vertices: left 0, top 1, right 2. Its Position is
 * the centroid.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Framework.Widgets
{
    public class Triangle : BasicPolygon, ITriangle
	{
		public override Vector2 Position 
        {
            get
            {
                // The centroid, e.g. (0,0), (1,3), (2,0) give (1,1).
                return ( VertexLeft + VertexTop + VertexRight ) / 3.0f;
            }
            set
            {
                // Offset from the current centroid, added to each vertex so the shape is
                // unchanged.
                Vector2 vChange = value - Position;
                VertexLeft += vChange;
                VertexTop += vChange;
                VertexRight += vChange;
            }
        }

		public override Color Color
		{
			get { return mVertices[ 0 ].Color; }
			set
			{
				mVertices[ 0 ].Color = value;
				mVertices[ 1 ].Color = value;
				mVertices[ 2 ].Color = value;
			}
		}

		public Vector2 VertexLeft
		{
			get
			{
				Vector2 vVertex = new Vector2( mVertices[ 0 ].Position.X, 
											   mVertices[ 0 ].Position.Y );
				return vVertex;
			}
			set
			{
				// Only X and Y are written; Z stays at the zero it has from the new array.
				mVertices[ 0 ].Position.X = value.X;
				mVertices[ 0 ].Position.Y = value.Y;
			}
		}

		public Vector2 VertexTop
		{
			get
			{
				Vector2 vVertex = new Vector2( mVertices[ 1 ].Position.X, 
											   mVertices[ 1 ].Position.Y );
				return vVertex;
			}
			set
			{
				mVertices[ 1 ].Position.X = value.X;
				mVertices[ 1 ].Position.Y = value.Y;
			}
		}

		public Vector2 VertexRight
		{
			get
			{
				Vector2 vVertex = new Vector2( mVertices[ 2 ].Position.X, 
											   mVertices[ 2 ].Position.Y );
				return vVertex;
			}
			set
			{
				mVertices[ 2 ].Position.X = value.X;
				mVertices[ 2 ].Position.Y = value.Y;
			}
		}

		public Triangle()
		{
			mVertices = new VertexPositionColor[ 3 ];
		}

		public Triangle( Vector2 vLeft, Vector2 vTop, Vector2 vRight )
			: this()
		{
			VertexLeft = vLeft;
			VertexTop = vTop;
			VertexRight = vRight;
		}

        public override void Draw( GraphicsDevice device )
        {
            // One triangle drawn from the three vertices in order.
            device.DrawUserPrimitives( PrimitiveType.TriangleList, mVertices, 0, 1 );
        }
	}
}
