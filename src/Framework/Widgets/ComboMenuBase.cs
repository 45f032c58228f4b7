/*
 * Builds a floating menu of stacked buttons. Callers add label and action pairs, then call Build,
 * which sizes the window from the item count and scale and lays out one button per item in equal
 * horizontal bands with alternating colours. The constructor only sets placeholder bounds, so
 * Build must run after the items are added.
 */
namespace Framework.Widgets
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Framework.Structures;
    using System.Collections.Generic;

    public class ComboMenuBase : FloatingWindowBase
    {
        private class Item
        {
            public string choice;
            public System.Action func;
            public static Item CreateItem(string choice, System.Action func)
            {
                return new Item() { choice = choice, func = func };
            }
        }

        const float kMenuOptionSizeY = 0.02f;
        const float kMenuOptionSizeX = 0.06f;

        private List<Item> mItems;
        private float mScale;

        private static BoundingRect CreateBoundingRect(Vector2 vPosition, int iNumEntries, float fScale)
        {
            // With no items, the method returns a 2×2 box centred on the position; the constructor
            // relies on this as the placeholder.
            if (iNumEntries == 0)
            {
                return new BoundingRect(vPosition - Vector2.One, vPosition + Vector2.One);
            }

            // The height grows with the item count and the width is fixed, with the top-left
            // corner at the position. For example, scale 1 with 5 items gives 0.06 wide by 0.1
            // tall.
            float p = ComboMenuBase.kMenuOptionSizeY * fScale * iNumEntries;

            Vector2 vMin = new Vector2(vPosition.X, vPosition.Y);
            Vector2 vMax = new Vector2(vPosition.X + ComboMenuBase.kMenuOptionSizeX * fScale, vPosition.Y + p);
            return new BoundingRect(vMin, vMax);
        }

        public ComboMenuBase(Vector2 vPosition, float fScale)
            : base(CreateBoundingRect(vPosition, 0, fScale))
        {
            mItems = new List<Item>();
            mScale = fScale;
        }

        public void AddItem(string choice, System.Action func)
        {
            mItems.Add(Item.CreateItem(choice, func));
        }

        public void Build()
        {
            Bounds = CreateBoundingRect(Position,  mItems.Count, mScale);

            // Bands end at q, 2q, and so on up to 1 - kBorderWidth. The first band starts at the
            // border, and each later band starts where the previous one ended.
            float q = (1 - kBorderWidth) / mItems.Count;
            BoundingRect vItemBounds = new BoundingRect(
                new Vector2(kBorderWidth, kBorderWidth),
                new Vector2(1 - kBorderWidth, q));

            // The flag toggles per item, so the first, third and every other odd item are black.
            // The rest keep the button's DarkBlue default.
            bool flag = false;
            foreach (Item item in mItems)
            {
                Button menuItem = new Button(vItemBounds, item.choice, item.func);
                flag = !flag;
                if (flag)
                {
                    menuItem.Color = Color.Black;
                }
                AddObject(menuItem);
                // This moves the reusable bounds down to the next band before the next button is
                // created.
                vItemBounds.Min.Y = vItemBounds.Max.Y;
                vItemBounds.Max.Y += q;
            }
        }

        protected override void InstallChildren()
        {
            base.InstallChildren();
            // The menu has no title, and its handlebar is cut to the top 0.1 of the window.
            this.Name = "";
            mHandlebar.Bounds.Max.Y = 0.1f;
        }
    }
}
