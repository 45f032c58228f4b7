/*
 * A widget that hosts a scene viewed through a camera. Its children are added and removed through
 * pending lists that are applied only at the start of Update. Cursor focus converts the widget's
 * normalized cursor into world coordinates through the camera. Drawing temporarily puts the camera
 * view and a half-size offset into Transform, so the world origin appears at the widget's center.
 */
using System.Collections.Generic;
using Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Framework.Widgets
{
	public class World : Widget
	{
		public Camera Camera 
		{
			get { return mCamera; }
		}

		public override float Layer
		{
			get { return Layers.Middle; }
		}

		public override ObjectDelegate AddObjectFunc
		{
			get { return null; }
			set { }
		}

		public World()
		{
			mCamera = new Camera();
			mCamera.Scale = 1.0f;
		}

		public override void AddObject( Object o )
		{
			// Objects are first detached from any previous parent, then their add and unparent
			// callbacks are pointed at this world so later changes also go through the queues.
			o.Unparent();
			mPendingCreate.Add( o );
			o.AddObjectFunc = AddObject;
			o.UnparentFunc = RemoveObject;
		}

		public override void RemoveObject( Object o )
		{
			// An object still waiting to be added is simply dropped, so it is never added and then
			// removed within one frame.
			if ( mPendingCreate.Contains( o ) )
			{
				mPendingCreate.Remove( o );
			}
			else
			{
				mPendingDestroy.Add( o );
			}
		}

		public override void DestroyChildren()
		{
			if ( mChildren != null )
			{
                foreach ( var child in mChildren )
				{
					child.Destroy();
				}
				mChildren.Clear();
			}
			mPendingCreate.Clear();
			mPendingDestroy.Clear();
		}

		public override void Focus( FocusArbiter focusContext )
		{
			base.Focus( focusContext );
			focusContext.Has( this, FocusFlags.Camera );
		}

		public override void Update( float dt )
		{
			// Removals are applied before additions, so an object queued in both lists in the same
			// frame ends up as a child.
			foreach ( Object o in mPendingDestroy )
			{
				mChildren.Remove( o );
			}
			mPendingDestroy.Clear();

			foreach ( Object o in mPendingCreate )
			{
				mChildren.Add( o );
			}
			mPendingCreate.Clear();

			base.Update( dt );
		}

		protected override bool HasFocusInternal( Vector2 vInternalCursorPosition, FocusList vFocusObjects )
		{
			Vector2 vOffset = new Vector2( ( Bounds.Max.X - Bounds.Min.X ) * 0.5f, ( Bounds.Max.Y - Bounds.Min.Y ) * 0.5f );
			Vector2 vWorldCursorPosition = new Vector2( vInternalCursorPosition.X * ( Bounds.Max.X - Bounds.Min.X ),
			                                            vInternalCursorPosition.Y * ( Bounds.Max.Y - Bounds.Min.Y ) );
			// Scales to the widget's size, makes the center the origin, then undoes the view
			// matrix; e.g. an 800 by 600 bound at (0.5, 0.5) gives (0,0), which maps to the camera
			// position.
			mCursorPosition = Vector2.Transform( vWorldCursorPosition - vOffset, Matrix.Invert( mCamera.ViewMatrix ) );

			bool b = base.HasFocusInternal( mCursorPosition, vFocusObjects );

			// The world takes focus itself only when no child claimed it and the cursor is inside
			// its bounds.
			if ( !b && IsCursorInsideMe( vInternalCursorPosition ) )
			{
				vFocusObjects.Add( this );
				return true;
			}

			return b;
		}

		public override void Draw( IRender renderContext )
		{
			Matrix t = Transform;
			Vector3 offset = new Vector3( ( Bounds.Max.X - Bounds.Min.X ) / 2f, ( Bounds.Max.Y - Bounds.Min.Y ) / 2f, 0 );
		
			// The offset moves the view's origin to the widget's center; the saved Transform is
			// put back after the base draw.
			Transform = Camera.ViewMatrix
					* Matrix.CreateTranslation( offset )
					* Transform;

			base.Draw( renderContext );

			Transform = t;
		}

		/// <summary>
		/// Draws nothing of its own; only the children are rendered.
		/// </summary>
		protected override void _Draw( Microsoft.Xna.Framework.Graphics.GraphicsDevice device )
		{
		}

		protected Vector2 mCursorPosition;

		protected Camera mCamera;

		protected List< Object > mPendingCreate = new List< Object >();
		protected List< Object > mPendingDestroy = new List< Object >();
	}
}
