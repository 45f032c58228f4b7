/*
 * Stands in for the renderer in tests. It notes which texture each draw used and still passes the
 * draw on to the game's real graphics device.
 */
using System.Collections.Generic;
using Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity.Tests
{
    /// <summary>A render context that records the texture of each draw and hands it to the device.</summary>
    class RecordingRender : IRender
    {
        public List<Texture> Textures = new List<Texture>();
        /// <summary>
        /// Holds the texture last set, until the next Draw reads it.
        /// </summary>
        Texture texture;

        public Viewport Viewport { get; set; }
        /// <summary>
        /// Viewport and MaxViewport are the same here, and every viewport counts as valid.
        /// </summary>
        public Viewport MaxViewport { get { return Viewport; } }
        public Matrix WorldMatrix { get; set; }
        public Matrix ProjectionMatrix { get; set; }
        public Texture Texture { set { texture = value; } }
        public float Layer { get; set; }
        public float Alpha { get; set; }
        public bool ValidViewport(Viewport viewport) { return true; }
        public void SetRenderMode(eRenderMode mode) { }
        public void Begin() { }
        public void End() { }

        /// <summary>
        /// Records whatever texture was set last, which may be null or repeated across draws. It
        /// then calls drawFunc with the game's device, so the drawing still happens.
        /// </summary>
        public void Draw(DrawDelegate drawFunc)
        {
            Textures.Add(texture);
            drawFunc(MainGame.Instance.GraphicsDevice);
        }
    }
}
