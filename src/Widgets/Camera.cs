/*
 * Holds a 2D camera position and zoom and lazily builds a view matrix from them. Every setter
 * marks the cached matrix dirty, and the next ViewMatrix read rebuilds it once.
 */
using Microsoft.Xna.Framework;


namespace Framework.Widgets
{
	public class Camera
	{
		public Vector2 Position
		{
			get { return mPosition ; }
			set { mPosition = value; mIsViewMatrixDirty = true; }
		}

		public Vector2 Up
		{
			get { return mUp; }
			set { mUp = value; mIsViewMatrixDirty = true; }
		}

		public float Scale
		{
			get { return mScale; }
			set { mScale = value; mIsViewMatrixDirty = true; }
		}

		public Matrix ViewMatrix
		{
			get
			{
				if ( mIsViewMatrixDirty )
				{
					// Translation by the camera position, inverted so that the camera point maps
					// to the origin, then scaled.
					Matrix m = Matrix.CreateTranslation( Utils.MakeVector3( Position ) );
					m = Matrix.Invert( m );
					mCachedViewMatrix = m * Utils.CreateScaleMatrix( Scale );
					mIsViewMatrixDirty = false;
				}

				return mCachedViewMatrix;
			}
		}

		public Camera()
		{
			mPosition = new Vector2( 0, 0 );
			mUp = new Vector2( 0, 1 );
			mScale = 1.0f;

			mIsViewMatrixDirty = true;
		}

		private Vector2 mPosition;
		private Vector2 mUp;
		private float mScale;

		private Matrix mCachedViewMatrix;
		private bool mIsViewMatrixDirty;
	}
}
