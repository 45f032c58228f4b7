/*
 * Base of a widget tree in which each object keeps an optional child list and passes Update, Draw
 * and focus tests down to it. AddObject points a child's UnparentFunc at the parent's
 * RemoveObject, so Unparent and Destroy detach the child from that parent. AddObjectFunc can
 * redirect adds to another target. HasFocusBase adds the object's Layer to a running layer and
 * calls the overridable HasFocus, and Draw adds Layer to the render context and restores it
 * afterwards. Subclasses supply their own drawing through _Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Framework.Graphics;

namespace Framework.Widgets
{
    public abstract class Object
    {
        protected List<Object> mChildren;
        /// <summary>
        /// When set, AddObject forwards new objects to this delegate instead of keeping them as
        /// children.
        /// </summary>
        protected ObjectDelegate mAddObjectFunc;
        protected ObjectDelegate mUnparentFunc;
        protected ObjectFlags mFlags;

        public delegate void ObjectDelegate(Object obj);

        public virtual float Layer { get { return 0; } }

        public virtual
        ObjectDelegate AddObjectFunc
        {
            get { return mAddObjectFunc; }
            set { mAddObjectFunc = value; }
        }

        public ObjectDelegate UnparentFunc
        {
            get { return mUnparentFunc; }
            set { mUnparentFunc = value; }
        }

        public bool IsDestroyed
        {
            get { return (mFlags & ObjectFlags.Destroyed) == ObjectFlags.Destroyed; }
        }

        public bool IsHidden
        {
            get { return (mFlags & ObjectFlags.Hidden) == ObjectFlags.Hidden; }
        }

        protected void ObjectInit()
        {
            mChildren = null;
            mAddObjectFunc = null;
            mUnparentFunc = null;
            mFlags = 0;
        }

        public void Unparent()
        {
            if (UnparentFunc != null)
                UnparentFunc(this);
        }

        /// <summary>
        /// Adds obj as a local child even when a redirect is set, by clearing the field for the
        /// AddObject call. It then restores the redirect and hands it to obj, so objects later
        /// added to obj go to the same target.
        /// </summary>
        protected void AddObjectInternal(Object obj)
        {
            ObjectDelegate transfer = null;
            if (mAddObjectFunc != null)
            {
                transfer = mAddObjectFunc;
                mAddObjectFunc = null;
            }

            AddObject(obj);
            mAddObjectFunc = transfer;
            obj.AddObjectFunc = mAddObjectFunc;
        }

        public void Hide()
        {
            mFlags |= ObjectFlags.Hidden;
        }

        public void Show()
        {
            mFlags &= ~ObjectFlags.Hidden;
        }

        public void SetFlag(ObjectFlags flag)
        {
            mFlags |= flag;
        }

        public void ResetFlag(ObjectFlags flag)
        {
            mFlags &= ~flag;
        }

        public virtual void Destroy()
        {
            // The flag is set before the children are destroyed, so a repeated Destroy does
            // nothing.
            if (!IsDestroyed)
            {
                mFlags |= ObjectFlags.Destroyed;
                DestroyChildren();

                if (mUnparentFunc != null)
                    mUnparentFunc(this);
            }
        }

        public virtual
        void AddObject(Object obj)
        {
            // Detaching first keeps an object from sitting in two child lists at once.
            obj.Unparent();

            if (AddObjectFunc != null)
            {
                AddObjectFunc(obj);
            }
            else
            {
                if (mChildren == null)
                    mChildren = new List<Object>();

                mChildren.Add(obj);

                obj.UnparentFunc = RemoveObject;
            }
        }

        public virtual
        void RemoveObject(Object obj)
        {
            if (mChildren != null)
            {
                mChildren.Remove(obj);
                obj.UnparentFunc = null;
            }
        }

        public virtual void RemoveChildren()
        {
            //Note: does not destroy children

            if (mChildren != null)
                mChildren.Clear();
        }

        public virtual void DestroyChildren()
        {
            if (mChildren != null)
            {
                // Each child's Destroy calls its UnparentFunc, the parent's RemoveObject, which
                // removes it from mChildren; the loop relies on that to end.
                while (mChildren.Count > 0)
                {
                    mChildren[0].Destroy();
                }

                mChildren.Clear();
            }
        }

        public virtual void TransferChildren(Object newParent)
        {
            if (mChildren != null)
            {
                // AddObject unparents the child from this list before adding it to newParent, and
                // that is what shortens the list here.
                while (mChildren.Count > 0)
                {
                    newParent.AddObject(mChildren[0]);
                }
            }
        }

        public virtual void Update(float dt)
        {
            if (mChildren != null)
            {
                foreach (Object obj in mChildren)
                {
                    obj.Update(dt);
                }
            }
        }

        protected virtual
        bool HasFocusInternal(Vector2 vInternalCursorPosition, FocusList vFocusObjects)
        {
            if (mChildren != null)
            {
                FocusList bestOption = null;
                foreach (Object obj in mChildren)
                {
                    // Each child is tested against a fresh list whose Layer starts at 0, so
                    // children compete on their own layer values.
                    FocusList childFocus = new FocusList();

                    if (obj.HasFocusBase(vInternalCursorPosition, childFocus))
                    {
                        // Only a strictly greater LayerMax wins, so among equal values the first
                        // child in order is kept.
                        if (bestOption == null || bestOption.LayerMax < childFocus.LayerMax)
                            bestOption = childFocus;
                    }
                }

                // Example: with the caller's LayerMax at 2 and the best child chain at 3, this
                // object is added to the caller's list. Append then puts the child chain in front
                // of it, so the deepest object becomes FinalFocus.
                if (bestOption != null && bestOption.LayerMax >= vFocusObjects.LayerMax)
                {
                    vFocusObjects.Add(this);
                    vFocusObjects.Append(bestOption);
                    return true;
                }
            }

            return false;
        }

        public virtual
        bool HasFocus(Vector2 vInternalCursorPosition, FocusList vFocusObjects)
        {
            return false;
        }

        public virtual
        bool HasFocusBase(Vector2 vInternalCursorPosition, FocusList vFocusObjects)
        {
            // A negative running layer refuses focus without calling HasFocus.
            if (vFocusObjects.Layer < 0)
                return false;

            float sibling = vFocusObjects.Layer;
            // Example: a running layer of 1 and a Layer of 2 give HasFocus a layer of 3. The old
            // value is restored afterwards, so siblings start from the parent's layer.
            vFocusObjects.Layer = Layer + vFocusObjects.Layer;

            bool bHasFocus = HasFocus(vInternalCursorPosition, vFocusObjects);

            vFocusObjects.Layer = sibling;
            return bHasFocus;
        }

        public virtual
        void OnFocus()
        {
        }

        public virtual
        void Focus(FocusArbiter focusContext)
        {
        }

        public virtual
        void OnFocusLost()
        {
        }

        public virtual
        void Draw(IRender renderContext)
        {
            Matrix oldWorldMatrix = renderContext.WorldMatrix;
            float layer = renderContext.Layer;
            renderContext.Layer += Layer;

            // NoInternalDraw skips only this object's own _Draw; its children are still drawn.
            if ((mFlags & ObjectFlags.NoInternalDraw) == 0)
                renderContext.Draw(_Draw);

            DrawChildren(renderContext);

            // Restoring both values keeps one object's layer and transform from leaking into its
            // siblings.
            renderContext.Layer = layer;
            renderContext.WorldMatrix = oldWorldMatrix;
        }

        public virtual
        void DrawChildren(IRender renderContext)
        {
            if (mChildren != null)
            {
                foreach (Object obj in mChildren)
                {
                    obj.Draw(renderContext);
                }
            }
        }

        public virtual
        void DrawInfo()
        {
            
        }

        protected abstract void _Draw(GraphicsDevice device);
    }
}
