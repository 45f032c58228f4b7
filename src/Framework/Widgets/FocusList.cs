/*
 * Collects the chain of objects under the cursor, keeping the winning object at index 0 as
 * FinalFocus, and tracks the highest layer reached while adding.
 */
using System;
using System.Collections.Generic;

namespace Framework.Widgets
{
    public class FocusList
    {
        public List<Object> List;
        float mLayerMax;
        float mLayerCurrent;

        public float LayerMax
        {
            get
            {
                return mLayerMax;
            }
            set
            {
                mLayerMax = value;
            }
        }

        public float Layer
        {
            get
            {
                return mLayerCurrent;
            }
            set
            {
                mLayerCurrent = value;
            }
        }

        public Object FinalFocus
        {
            get
            {
                if (List.Count > 0)
                    return List[0];
                else
                    return null;
            }
        }

        public FocusList()
        {
            List = new List<Object>();
        }

        public void Add(Object obj)
        {
            List.Add(obj);

            // Layer is set from outside; Add only ever raises LayerMax, never lowers it.
            if (Layer > LayerMax)
                LayerMax = Layer;
        }

        public void Append(FocusList focusList)
        {
            // A list whose LayerMax is at least this one's goes in front, so ties favour the
            // incoming list. For example, this list at 2 and an incoming list at 5 give the
            // incoming objects first and a LayerMax of 5.
            if (focusList.LayerMax >= this.LayerMax)
            {
                List<Object> newList = new List<Object>(focusList.List);
                newList.AddRange(this.List);
                this.List = newList;
                this.LayerMax = focusList.LayerMax;
            }
            else
            {
                this.List.AddRange(focusList.List);
            }
        }
    }
}
