/*
 * A floating window that shows one texture on a quad spanning its unit area. Draw puts the texture
 * on the render context before calling the base Draw. _Draw draws the base window and then the
 * quad.
 */
namespace Framework.Widgets
{
    using Framework.Graphics;
    using Framework.Structures;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class TexturePane : FloatingWindowBase
    {
        TexturedQuad shape;
        Texture2D texture;

        public TexturePane(BoundingRect bounds, Texture2D texture) : base(bounds)
        {
            shape = new TexturedQuad(Vector2.Zero, Vector2.One);
            // White leaves the texture's colours unchanged when they are tinted.
            shape.Color = Color.White;
            this.texture = texture;
        }

        protected override void _Draw(GraphicsDevice device)
        {
            base._Draw(device);
            shape.Draw(device);
        }

        public override void Draw(IRender renderContext)
        {
            renderContext.Texture = texture;
            base.Draw(renderContext);
        }
    }
}
