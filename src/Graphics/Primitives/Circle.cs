/*
 * Ring and filled-disc shapes built from a fixed number of vertices placed by repeated rotation of
 * a starting vector. Circle keeps all 48 vertices on the rim and draws them as a closed line
 * strip. SolidCircle reserves vertex 0 as the center and fans triangles from it to the 47 rim
 * vertices. Both keep mPosition in step with the vertex array whenever they are moved, so Position
 * stays the center.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace Framework.Widgets
{
    public class Circle : BasicPolygon
	{
		/// <summary>
		/// Length of the vertex array for both classes; the Draw primitive counts and the rotation
		/// step are derived from it.
		/// </summary>
		protected const int SPHERE_FIDELITY = 48;

        protected Vector2 mPosition;
        protected float mRadius;

		public override Vector2 Position
		{
			get 
			{
				return mPosition;
			}

			set
			{
                // Moves every vertex by the difference from the old center, so the shape moves
                // without being rebuilt.
                Vector3 offset = Utils.MakeVector3( value - Position );
				for ( int i = 0; i < SPHERE_FIDELITY; ++i )
				{
					mVertices[ i ].Position = mVertices[ i ].Position + offset;
				}
				mPosition = value;
			}
		}

		public override Color Color
		{
			get 
			{
				return mVertices[ 0 ].Color;
			}

			set
			{
				for ( int i = 0; i < SPHERE_FIDELITY; ++i )
				{
					mVertices[ i ].Color = value;
				}
			}
		}

		public float Radius
		{
			get
			{
				return mRadius;
			}
		}

		public Circle()
            : this( Vector2.Zero, 1.0f, Color.Gray )
		{
		}

        public Circle( Vector2 vPos, float radius, Color color )
		{
			mPosition = vPos;
            mRadius = radius;

            Vector2 initialVec = new Vector2( 0.0f, 1.0f );
            // Dividing the turn into 47 steps makes the 48th vertex land back on the first, which
            // closes the ring. The negative angle rotates clockwise.
            double theta = -2.0f * Math.PI / (float)( SPHERE_FIDELITY - 1 );
            float cosTheta = (float)Math.Cos( theta );
            float sinTheta = (float)Math.Sin( theta );

            mVertices = new VertexPositionColor[ SPHERE_FIDELITY ];
            for ( int i = 0; i < SPHERE_FIDELITY; ++i )
			{
                // Vertices start at the top, (0, radius) from the center, before the first
                // rotation is applied.
                mVertices[ i ].Position.X = mPosition.X + initialVec.X * radius;
                mVertices[ i ].Position.Y = mPosition.Y + initialVec.Y * radius;
                mVertices[ i ].Color = color;

                // Apply rotation matrix
                Vector2 oldInitial = initialVec;
				initialVec.X = cosTheta * oldInitial.X - sinTheta * oldInitial.Y;
				initialVec.Y = sinTheta * oldInitial.X + cosTheta * oldInitial.Y;
			}
		}

		public override void Translate( Vector2 vTranslation )
		{
			base.Translate( vTranslation );
			// The base call only moves the vertices, so the stored center has to be shifted here
			// as well.
			mPosition += vTranslation;
		}

		public override void Draw( GraphicsDevice device )
		{
            // -1 to pull the ring in until we are flush with the max line length.
			device.DrawUserPrimitives( PrimitiveType.LineStrip, mVertices, 0, SPHERE_FIDELITY - 1 );
		}
	}


    public class SolidCircle : Circle
    {
        public override Color Color
        {
            get 
            {
                // Reads a rim vertex, because vertex 0 is the center and keeps its own color.
                return mVertices[ 1 ].Color;
            }

            set
            {
			    // Starts at 1 so the center vertex keeps its own color, with alpha 0.
			    for ( int i = 1; i < SPHERE_FIDELITY; ++i )
			    {
				    mVertices[ i ].Color = value;
			    }
            }
        }

		public SolidCircle()
            : this( Vector2.Zero, 1.0f, Color.Silver )
		{
		}

        /// <summary>
        /// Runs the parameterless Circle constructor first, and its ring is then replaced by the
        /// arrays built here.
        /// </summary>
        public SolidCircle( Vector2 vPos, float radius, Color color )
		{
			mPosition = vPos;
            mRadius = radius;

            Vector2 initialVec = new Vector2( 0.0f, 1.0f );
            // 46 steps across the 47 rim vertices make vertex 47 coincide with vertex 1, closing
            // the fan.
            double theta = -2.0f * Math.PI / (float)( SPHERE_FIDELITY - 2 );
            float cosTheta = (float)Math.Cos( theta );
            float sinTheta = (float)Math.Sin( theta );

            mVertices = new VertexPositionColor[ SPHERE_FIDELITY ];
            mVertices[ 0 ].Position = new Vector3( mPosition, 0.0f );
            mVertices[ 0 ].Color.A = 0;
            for ( int i = 1; i < SPHERE_FIDELITY; ++i )
			{
                mVertices[ i ].Position.X = mPosition.X + initialVec.X * radius;
                mVertices[ i ].Position.Y = mPosition.Y + initialVec.Y * radius;
                mVertices[ i ].Color = color;

                // Apply rotation matrix
                Vector2 oldInitial = initialVec;
				initialVec.X = cosTheta * oldInitial.X - sinTheta * oldInitial.Y;
				initialVec.Y = sinTheta * oldInitial.X + cosTheta * oldInitial.Y;
			}
		}

        public override void Draw( GraphicsDevice device )
        {
			// A fan of 46 triangles uses all 48 vertices: the center plus 47 rim points.
			device.DrawUserPrimitives( PrimitiveType.TriangleFan, mVertices, 0, SPHERE_FIDELITY - 2 );
        }
    }
}
