/*
 * Window base class that, when its children are installed, adds a draggable handlebar and a
 * bordered background surface.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Framework.Structures;

namespace Framework.Widgets {
    public abstract class FloatingWindowBase : Window {
        protected Surface mBorder;
        protected static float kBorderWidth = 0.02f;


        public FloatingWindowBase(BoundingRect bounds)
            : base(bounds) {
        }


        protected override void InstallChildren() {
            base.InstallChildren();

            mHandlebar = new Handlebar(this);
            AddObject(mHandlebar);

            BoundingRect backgroundBounds = default(BoundingRect);

            Surface innerSurface = null;

            // CreateSurface returns the outer surface with the inner surface already attached as
            // its child, so only the outer one is added here.
            mBorder = Surface.CreateSurface(backgroundBounds, kBorderWidth, out innerSurface);
            AddObject(mBorder);
        }
    };
}
