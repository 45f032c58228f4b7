/*
 * Title-bar widget that turns a held click into per-frame drag offsets. The owning Window writes
 * mCursorPosition during its HasFocus. Focus then sets DisplacementRequest to the cursor movement
 * since the previous call, and the Window clamps that request, applies it and clears it in Update.
 */
namespace Framework.Widgets {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Framework.Structures;


    public class Handlebar : Widget {
        public string Name;
        protected Rectangle mShape;
        public Vector2 mCursorPosition;
        protected Vector2 mRelativePosition;
        protected bool mDragging;
        public Vector2 DisplacementRequest = Vector2.Zero;


        public override float Layer {
            // While a drag is active the bar goes to the maximum layer, so it stays above every
            // other widget.
            get { return mDragging ? Layers.Max : Layers.Top; }
        }


        public Handlebar(Widget parent) {
            Transform = Matrix.Identity;

            // A full-width strip, 0.03 high, at the origin of the parent's unit space.
            Bounds.Min = Vector2.Zero;
            Bounds.Max.X = 1.0f;
            Bounds.Max.Y = 0.03f;

            Name = "Default_Handlebar";

            mShape = new Rectangle(Bounds);
            mShape.Color = Color.Gray;
        }


        protected override bool HasFocusInternal(Vector2 vCursorPosition, FocusList vFocusObjects) {
            if (IsCursorInsideMe(vCursorPosition)) {
                vFocusObjects.Add(this);
                return true;
            }
            return false;
        }


        public override bool HasFocus(Vector2 vCursorPosition, FocusList vFocusObjects) {
            // Once a drag has started the bar keeps focus wherever the cursor is, so a fast move
            // that leaves its bounds does not end the drag.
            if (mDragging) {
                vFocusObjects.Add(this);
                return true;
            } else
                return base.HasFocus(vCursorPosition, vFocusObjects);
        }


        public override void Focus(FocusArbiter focusContext) {
            base.Focus(focusContext);

            if (focusContext.Has(this, FocusFlags.Final) && focusContext.Has(this, FocusFlags.ClickHold)) {
                if (mDragging == false) {
                    // The anchor is set to the current cursor, so the first frame of a drag
                    // requests zero movement.
                    mRelativePosition = mCursorPosition;
                    mDragging = true;
                }
            } else {
                mDragging = false;
            }

            if (mDragging) {
                // For example, a cursor moving from (0.50, 0.10) to (0.52, 0.11) requests (0.02,
                // 0.01).
                DisplacementRequest = mCursorPosition - mRelativePosition;
                mRelativePosition = mCursorPosition;
            }
        }


        protected override void _Draw(GraphicsDevice device) {
            mShape.Draw(device);
        }
    };

}
