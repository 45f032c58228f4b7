/*
 * A widget that draws a coloured rectangle over its bounds and, when focus handling reports a
 * final click on it, runs an optional callback. Hit testing is done in the widget's own unit
 * coordinates.
 */
using System;

namespace Framework.Widgets
{
    using Framework.Graphics;
    using Framework.Structures;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class Button : Widget
    {
        protected Rectangle mShape;
        public string Name;
        protected System.Action mOnClickFunc;
        /// <summary>
        /// Color reads and writes the rectangle's colour directly, so changing it after
        /// construction changes what is drawn.
        /// </summary>
        public Microsoft.Xna.Framework.Graphics.Color Color
        {
            get { return mShape.Color; }
            set { mShape.Color = value; }
        }

        public override float Layer { get { return Layers.Top; } }

        public Button()
        {
            mShape = new Rectangle();
            Name = "default_button";
            mOnClickFunc = null;
            Color = Microsoft.Xna.Framework.Graphics.Color.CadetBlue;
        }

        public Button(BoundingRect bounds, string title, System.Action clickFunc)
            : base(bounds)
        {
            mShape = new Rectangle(bounds);
            Name = title;
            mOnClickFunc = clickFunc;
            Color = Microsoft.Xna.Framework.Graphics.Color.DarkBlue;
        }

        protected override bool HasFocusInternal(Vector2 vInternalCursorPosition, FocusList vFocusObjects)
        {
            // The cursor is in internal coordinates where the button spans 0 to 1. Strict
            // comparisons leave the exact edges outside.
            if (0 < vInternalCursorPosition.X && vInternalCursorPosition.X < 1 &&
                0 < vInternalCursorPosition.Y && vInternalCursorPosition.Y < 1)
            {
                vFocusObjects.Add(this);
                return true;
            }
            return false;
        }

        public override void Focus(FocusArbiter focusContext)
        {
            base.Focus(focusContext);
            // base.Focus runs first. The callback fires only when both the Final and Click flags
            // are set for this button and a callback was given.
            if (focusContext.Has(this, FocusFlags.Final) && focusContext.Has(this, FocusFlags.Click) && mOnClickFunc != null)
            {
                mOnClickFunc();
            }
        }


        protected override void _Draw(GraphicsDevice device)
        {
            mShape.Draw(device);
        }
    }

}
