/*
 * Holds one static camera, a position and zoom, and builds the view matrix from it; Transport
 * applies a Transportation to it, multiplying zoom by the scale and adding the offset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity
{
    class CosmosCamera
    {
        public static Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public static float Zoom
        {
            get { return zoom; }
            set { zoom = value; }
        }

        public static float Radius { get { return Zoom * (float)Math.Sqrt(2); } }
        static Vector2 position = new Vector2(0, 0);
        static float zoom = 1;

        public static Matrix GetMatrix()
        {
            PresentationParameters p = MainGame.Instance.GraphicsDevice.PresentationParameters;
            // Moves Position to the origin, shrinks by both zoom factors, then stretches Y by
            // width/height, 1.78 on a 1280×720 back buffer.
            return Matrix.CreateTranslation(new Vector3(-Position, 0)) * // Translation
                    Matrix.CreateScale(1 / Tweak.HackZoomFactor) *
                    Matrix.CreateScale(1/Zoom,1/Zoom,1) *
                    Matrix.CreateScale(1, (float)p.BackBufferWidth/p.BackBufferHeight, 1);// to get aspect ratio correctly working
        }

        public static void Transport(Transportation t)
        {
            Zoom *= t.Scale;
            Position += t.DPosition;
        }
    }
}
