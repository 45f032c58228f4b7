/*
 * Rendering contract: viewport, world and projection matrices, texture, layer and alpha state,
 * plus Begin, Draw and End, where Draw hands the graphics device to a caller-supplied callback.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Framework.Graphics
{
    /// <summary>
    /// Callback given the graphics device so the caller issues its own draw calls.
    /// </summary>
    public delegate void DrawDelegate(GraphicsDevice device);

    public interface IRender
    {
        Viewport Viewport { get; set; }
        Viewport MaxViewport { get; }
        Matrix WorldMatrix { get; set; }
        Matrix ProjectionMatrix { get; set; }
        Texture Texture { set; }
        float Layer { get; set; }
        float Alpha { get; set; }
        bool ValidViewport(Viewport viewport);
        void SetRenderMode(eRenderMode mode);
        void Begin();
        void Draw(DrawDelegate drawFunc);
        void End();
    }

    public enum eRenderMode
    {
        Standard = 0,
        Textured = 1,
        Invalid = 2,
    }
}
