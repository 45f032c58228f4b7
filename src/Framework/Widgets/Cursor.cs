/*
 * Draws a small red-tipped triangle that follows the mouse pointer and sits on the topmost layer.
 * Update reads the mouse each frame and moves the triangle there.
 */
using Microsoft.Xna.Framework.Input;
using Framework;
using Microsoft.Xna.Framework;
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Framework.Widgets
{
    public class Cursor : Object
    {
        protected VertexPositionColor[] mVertices;

		public override float Layer
		{
			get
			{
				return Layers.Max;
			}
		}

        public Vector2 Position
        {
            get
            {
                // The pointer position is the tip vertex.
                return new Vector2(mVertices[0].Position.X, mVertices[0].Position.Y);
            }
            set
            {
                // The tip sits at the pointer, with the other corners at (x+10, y+10) and (x,
                // y+15), e.g. (100, 50) gives (110, 60) and (100, 65).
                mVertices[0].Position.X = value.X;
                mVertices[0].Position.Y = value.Y;
                mVertices[0].Position.Z = 0;

                mVertices[1].Position.X = value.X + 10;
                mVertices[1].Position.Y = value.Y + 10;
                mVertices[1].Position.Z = 0;

                mVertices[2].Position.X = value.X;
                mVertices[2].Position.Y = value.Y + 15;
				mVertices[2].Position.Z = 0;
            }
        }

        public Cursor()
            : base()
        {

            mVertices = new VertexPositionColor[3];

            mVertices[0].Color = Color.Red;
            mVertices[1].Color = Color.Maroon;
            mVertices[2].Color = Color.Maroon;

        }

        public override void Update(float dt)
        {
            base.Update(dt);

            MouseState mouseState = Mouse.GetState();
            Position = new Vector2(mouseState.X, mouseState.Y);
        }

        protected override void _Draw(GraphicsDevice device)
        {
            // One triangle from the three vertices.
            device.DrawUserPrimitives(PrimitiveType.TriangleList, mVertices, 0, 1);
        }
    }
}
