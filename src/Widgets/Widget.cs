/*
 * Base class for screen-space UI objects whose extent is a Bounds rectangle and whose placement is
 * a Transform matrix. The cursor is mapped into coordinates normalized to the bounds before
 * HasFocusInternal runs. Drawing applies Transform on top of the render context's world matrix and
 * restores it afterwards. Initialization is deferred to the first Update, where InstallChildren
 * runs before Initialize.
 */
using Framework.Structures;
using Framework.Graphics;
using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework;


namespace Framework.Widgets
{
	public abstract class Widget : Object
	{
		public Vector2 Position
		{
			get
			{
				// The center of Bounds; the setter moves both corners by the same offset, so the
				// size is unchanged.
				return ( Bounds.Min + Bounds.Max ) * 0.5f;
			}

			set
			{
                Vector2 diff = value - Position;

				Bounds.Min += diff;
				Bounds.Max += diff;
			}
		}

		public virtual Matrix Transform
		{
			get { return mTransform; }
			set { mTransform = value; }
		}

		public override float Layer
		{
			get { return Layers.Next; }
		}

		public override ObjectDelegate AddObjectFunc
		{
			get { return null; }
			set { mAddObjectFunc = value; }
		}

		public Widget()
		{
			Bounds = new BoundingRect( Vector2.Zero, Vector2.One );
			Transform = Matrix.Identity;
			mChildren = new List< Object >();
			mbInitialized = false;
		}
		
		public Widget( BoundingRect bounds )
			: this()
		{
			// Copies the given rectangle into a new BoundingRect instead of keeping the caller's
			// reference.
			Bounds = new BoundingRect( bounds );
		}

		internal void InitBase()
		{
			InstallChildren();
			Initialize();
		}
		
		protected bool IsCursorInsideMe( Vector2 vInternalMousePosition )
		{
			// Strict comparisons in normalized coordinates, so a cursor exactly on an edge counts
			// as outside.
			if ( vInternalMousePosition.X > 0.0f 
			  && vInternalMousePosition.X < 1.0f 
			  && vInternalMousePosition.Y > 0.0f 
			  && vInternalMousePosition.Y < 1.0f )
			{
				return true;
			}

			return false;
		}

		protected virtual void Initialize() {}

		protected virtual void InstallChildren() {}

		public override bool HasFocus( Vector2 vCursorPosition, FocusList vFocusObjects )
		{
            // Derive the dimensions of our bound box in world space.
            // Using these and the unprojected 2d mouse coords,
            // derive the internal widget mouse position.
			Matrix m1 = Matrix.Identity;
			Matrix m2 = Matrix.Identity;
			// The bound corners are put in translation matrices so that Transform can carry them
			// into world space.
			m1.Translation = new Vector3( Bounds.Min.X, Bounds.Min.Y, 0.0f );
			m2.Translation = new Vector3( Bounds.Max.X, Bounds.Max.Y, 0.0f );
			Matrix worldMin = Matrix.Multiply( m1, Transform );
			Matrix worldMax = Matrix.Multiply( m2, Transform );
			Vector2 vInternalCursorPosition = new Vector2( vCursorPosition.X - worldMin.Translation.X, vCursorPosition.Y - worldMin.Translation.Y );
			// Normalizes so the min corner maps to 0 and the max corner to 1, e.g. bounds
			// (0,0)-(2,4) with identity Transform and cursor (1,1) give (0.5, 0.25).
			vInternalCursorPosition.X = vInternalCursorPosition.X / ( worldMax.Translation.X - worldMin.Translation.X );
			vInternalCursorPosition.Y = vInternalCursorPosition.Y / ( worldMax.Translation.Y - worldMin.Translation.Y );
			
			return HasFocusInternal( vInternalCursorPosition, vFocusObjects );
		}

		public override void Draw( IRender renderContext )
		{
			Matrix previousTransform = renderContext.WorldMatrix;

			// Install our new transform
			renderContext.WorldMatrix = Transform * renderContext.WorldMatrix;

			// Make base draw calls
			base.Draw( renderContext );

			// Restore previous transform
			renderContext.WorldMatrix = previousTransform;
		}

		public override void Update( float dt )
		{
			base.Update( dt );

			// Runs once, after the first base update rather than in the constructor.
			if ( !mbInitialized )
			{
				InitBase();
				mbInitialized = true;
			}
		}

		protected Matrix mTransform;

		public BoundingRect Bounds;

		internal bool mbInitialized;
	}
}
