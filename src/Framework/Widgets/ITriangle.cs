/*
 * Interface for a colored triangle with a position and three settable vertices, drawn on a
 * graphics device and explicitly destroyed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Framework.Widgets
{
    public interface ITriangle
    {
        Vector2 Position { get; set; }
        Color Color { get; set; }
        Vector2 VertexLeft { get; set; }
        Vector2 VertexTop { get; set; }
        Vector2 VertexRight { get; set; }
        void Draw(GraphicsDevice device);
        void Destroy();
    }
}
