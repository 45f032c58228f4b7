/*
 * Solid-colour rectangle widget that never takes focus and always sits on the bottom layer.
 * CreateSurface builds a bordered pair: a silver outer surface and a black inner one inset by the
 * border width.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Framework.Structures;

namespace Framework.Widgets {
    public class Surface : Widget {
        protected Rectangle mShape;

        public static Surface CreateSurface(BoundingRect parentBounds, float fBorderWidth, out Surface innerSurface) {
            Surface background = new Surface(parentBounds, Color.Silver);

            // For example, parent bounds (0,0)-(1,1) with border 0.02 give an inner area from
            // (0.02,0.02) to (0.98,0.98).
            Vector2 innerMin = new Vector2(parentBounds.Min.X + fBorderWidth, parentBounds.Min.Y + fBorderWidth);
            Vector2 innerMax = new Vector2(parentBounds.Max.X - fBorderWidth, parentBounds.Max.Y - fBorderWidth);

            // The inner bounds start at the origin with size (0.96, 0.96), and the translation
            // below moves them to innerMin.
            BoundingRect innerBounds = new BoundingRect(
                Vector2.Zero,
                innerMax - innerMin);
            innerSurface = new Surface(innerBounds, Color.Black);
            innerSurface.Transform = Matrix.CreateTranslation(Utils.MakeVector3(innerMin));
            background.AddObject(innerSurface);
            return background;
        }

        public Surface(BoundingRect bounds, Color color)
            : base(bounds) {
            mShape = new Rectangle(bounds);
            mShape.Color = color;
        }

        protected override void _Draw(GraphicsDevice device) {
            mShape.Draw(device);
        }

        public override bool HasFocus(Vector2 vCursorPosition, FocusList vFocusObjects) {
            // Surfaces never report focus, so clicks pass to other widgets.
            return false;
        }
        public override float Layer {
            get { return Layers.Bottom; }
        }
    };
}
