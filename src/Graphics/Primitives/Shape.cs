/*
 * Base types for drawable shapes: an abstract Shape with position, color, draw and translate, plus
 * two abstract polygons that hold a vertex array and translate by shifting each vertex. Derived
 * classes must create mVertices in their constructors, before Translate is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Framework.Widgets
{
	public abstract class Shape
	{
		public abstract Vector2 Position
		{
			get;
			set;
		}

		public abstract Color Color
		{
			get;
			set;
		}

        public abstract void Draw( GraphicsDevice device );

		public abstract void Translate( Vector2 vTranslation );

        public virtual void Destroy()
        {
        }
	}

	public abstract class BasicPolygon : Shape
	{
		public override void Translate( Vector2 vTranslation )
		{
			// Only X and Y are shifted, so each vertex keeps its Z.
			for ( int i = 0; i < mVertices.Length; ++i )
			{
				mVertices[ i ].Position.X += vTranslation.X;
				mVertices[ i ].Position.Y += vTranslation.Y;
			}
		}

		protected VertexPositionColor[] mVertices;
	}

	public abstract class TexturedPolygon : Shape
	{
		public override void Translate( Vector2 vTranslation )
		{
			for ( int i = 0; i < mVertices.Length; ++i )
			{
				mVertices[ i ].Position.X += vTranslation.X;
				mVertices[ i ].Position.Y += vTranslation.Y;
			}
		}

		protected VertexPositionColorTexture[] mVertices;
	}
}
