/*
 * Quadrilateral shapes stored as four vertices in triangle-strip order: top-left 0, top-right 1,
 * bottom-left 2, bottom-right 3. Rectangle draws a flat-colored quad and TexturedQuad draws one
 * with texture coordinates covering the whole texture. Both expose named corner properties over
 * that array, and their Position, Color and constructors all go through these properties. Moving
 * the quad shifts all four corners, so any skew in the corners is kept.
 */
using Framework.Structures;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Framework.Widgets
{
	public class Rectangle : BasicPolygon
	{
		public override Vector2 Position 
        {
            get
            {
                // The center is the average of the four corners, e.g. corners (0,0), (2,0), (2,2),
                // (0,2) give (1,1).
                return ( VertexTopLeft + VertexTopRight + VertexBottomRight + VertexBottomLeft ) * 0.25f;
            }
            set
            {
                // Offset from the current center; adding it to every corner moves the quad without
                // changing its shape.
                Vector2 vChange = value - Position;
                VertexTopLeft += vChange;
                VertexTopRight += vChange;
                VertexBottomLeft += vChange;
                VertexBottomRight += vChange;
            }
        }

		public override Color Color
		{
			// Reads only vertex 0; this matches the others because the setter always writes all
			// four.
			get { return mVertices[ 0 ].Color; }
			set
			{
				mVertices[ 0 ].Color = value;
				mVertices[ 1 ].Color = value;
				mVertices[ 2 ].Color = value;
				mVertices[ 3 ].Color = value;
			}
		}

		public Vector2 VertexTopLeft
		{
			get 
			{
				Vector2 vVertex = new Vector2( mVertices[ 0 ].Position.X, 
											   mVertices[ 0 ].Position.Y );
				return vVertex;
			}
			set 
			{
				mVertices[ 0 ].Position.X = value.X;
				mVertices[ 0 ].Position.Y = value.Y;
				// Z is forced to 0 so every corner stays in the drawing plane.
				mVertices[ 0 ].Position.Z = 0.0f;
			}
		}

		public Vector2 VertexTopRight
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
				mVertices[ 1 ].Position.Z = 0.0f;
			}
		}

		public Vector2 VertexBottomRight
		{
			get 
			{
				// Bottom-right is index 3, not 2, because the strip order needs the two bottom
				// corners swapped relative to clockwise order.
				Vector2 vVertex = new Vector2( mVertices[ 3 ].Position.X,
											   mVertices[ 3 ].Position.Y );
				return vVertex;
			}
			set 
			{
				mVertices[ 3 ].Position.X = value.X;
				mVertices[ 3 ].Position.Y = value.Y;
				mVertices[ 3 ].Position.Z = 0.0f;
			}
		}

		public Vector2 VertexBottomLeft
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
				mVertices[ 2 ].Position.Z = 0.0f;
			}
		}

		public Rectangle()
		{
			// Corners and colors start zeroed until set by another constructor or the properties.
			mVertices = new VertexPositionColor[ 4 ];
		}

		public Rectangle( Vector2 vTopLeft, Vector2 vTopRight, Vector2 vBottomRight, Vector2 vBottomLeft )
			: this()
		{
			VertexTopLeft = vTopLeft;
			VertexTopRight = vTopRight;
			VertexBottomRight = vBottomRight;
			VertexBottomLeft = vBottomLeft;
		}

		/// <summary>
		/// The other two corners are built from mixed coordinates, e.g. min (0,0) and max (4,2)
		/// give (4,0) and (0,2).
		/// </summary>
		public Rectangle( Vector2 vMin, Vector2 vMax )
			: this( vMin,
					new Vector2( vMax.X, vMin.Y ),
					vMax,
					new Vector2( vMin.X, vMax.Y ) )
		{
		}

        public Rectangle( BoundingRect rect )
            : this( rect.Min,
                    new Vector2( rect.Max.X, rect.Min.Y ),
                    rect.Max,
                    new Vector2( rect.Min.X, rect.Max.Y ) )
        {
        }

        public override void Draw( GraphicsDevice device )
        {
            // Two triangles, (0,1,2) and (1,2,3), cover the quad given the strip order of the
            // corners.
            device.DrawUserPrimitives( PrimitiveType.TriangleStrip, mVertices, 0, 2 );
        }
	}

    public class TexturedQuad : TexturedPolygon
    {
        public override Vector2 Position 
        {
            get
            {
                return ( VertexTopLeft + VertexTopRight + VertexBottomRight + VertexBottomLeft ) * 0.25f;
            }
            set
            {
                Vector2 vChange = value - Position;
                VertexTopLeft += vChange;
                VertexTopRight += vChange;
                VertexBottomLeft += vChange;
                VertexBottomRight += vChange;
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
                mVertices[ 3 ].Color = value;
            }
        }

        public Vector2 VertexTopLeft
        {
            get 
            {
                Vector2 vVertex = new Vector2( mVertices[ 0 ].Position.X, 
                                               mVertices[ 0 ].Position.Y );
                return vVertex;
            }
            set 
            {
                mVertices[ 0 ].Position.X = value.X;
                mVertices[ 0 ].Position.Y = value.Y;
                mVertices[ 0 ].Position.Z = 0.0f;
            }
        }

        public Vector2 VertexTopRight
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
                mVertices[ 1 ].Position.Z = 0.0f;
            }
        }

        public Vector2 VertexBottomRight
        {
            get 
            {
                Vector2 vVertex = new Vector2( mVertices[ 3 ].Position.X,
                                               mVertices[ 3 ].Position.Y );
                return vVertex;
            }
            set 
            {
                mVertices[ 3 ].Position.X = value.X;
                mVertices[ 3 ].Position.Y = value.Y;
                mVertices[ 3 ].Position.Z = 0.0f;
            }
        }

        public Vector2 VertexBottomLeft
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
                mVertices[ 2 ].Position.Z = 0.0f;
            }
        }

        public TexturedQuad()
        {
            // Each corner gets the matching corner of the texture: top-left (0,0), top-right
            // (1,0), bottom-left (0,1), bottom-right (1,1). The whole texture is therefore
            // stretched over the quad.
            mVertices = new VertexPositionColorTexture[ 4 ];
            mVertices[ 2 ].TextureCoordinate = Vector2.UnitY;
            mVertices[ 3 ].TextureCoordinate = Vector2.One;
            mVertices[ 0 ].TextureCoordinate = Vector2.Zero;
            mVertices[ 1 ].TextureCoordinate = Vector2.UnitX;
        }

        public TexturedQuad( Vector2 vTopLeft, Vector2 vTopRight, Vector2 vBottomRight, Vector2 vBottomLeft )
            : this()
        {
            VertexTopLeft = vTopLeft;
            VertexTopRight = vTopRight;
            VertexBottomRight = vBottomRight;
            VertexBottomLeft = vBottomLeft;
        }

        public TexturedQuad( Vector2 vMin, Vector2 vMax )
            : this( vMin,
                    new Vector2( vMax.X, vMin.Y ),
                    vMax,
                    new Vector2( vMin.X, vMax.Y ) )
        {
        }

        public TexturedQuad( BoundingRect rect )
            : this( rect.Min,
                    new Vector2( rect.Max.X, rect.Min.Y ),
                    rect.Max,
                    new Vector2( rect.Min.X, rect.Max.Y ) )
        {
        }

        public override void Draw( GraphicsDevice device )
        {
            // Draws the same two-triangle strip as Rectangle; texture coordinates are carried with
            // each vertex.
            device.DrawUserPrimitives( PrimitiveType.TriangleStrip, mVertices, 0, 2 );
        }
    }
}
