/*
 * Hands out focus contexts, which are FocusFlags bits, to the first object that asks for them. An
 * arbiter starts with Final and Camera granted, and the bool constructor can grant more. Has lets
 * the first object that asks for a granted context claim it, and later askers are refused.
 * FocusRegister is one recorded claim, pairing an object with the exact context it won.
 */
using System;
using System.Collections.Generic;

namespace Framework.Widgets
{
    public class FocusRegister
    {
        public Object Object;
        public FocusFlags Context;

        FocusRegister() { }

        public FocusRegister(Object obj, FocusFlags context)
        {
            Object = obj;
            Context = context;
        }
    }

    public class FocusArbiter
    {
        FocusFlags mFlags;
        List<FocusRegister> mRegistry;

        public FocusArbiter()
        {
            mFlags |= FocusFlags.Final;
            mFlags |= FocusFlags.Camera;
            mRegistry = new List<FocusRegister>();
        }

        public FocusArbiter(bool bClick, bool bClickHold, bool bClickModify, bool bClickModifyHold, bool bControl, bool bDelete)
            : this()
        {
            if (bClick)
                Grant(FocusFlags.Click);

            if (bClickHold)
                Grant(FocusFlags.ClickHold);

            if (bClickModify)
                Grant(FocusFlags.ClickModify);

            if (bClickModifyHold)
                Grant(FocusFlags.ClickModifyHold);

            if (bControl)
                Grant(FocusFlags.Control);

            if (bDelete)
                Grant(FocusFlags.Delete);
        }

        /// <summary>
        /// Example: with Click granted, Has(a, Click) clears Click and records a, so Has(b, Click)
        /// returns false. Has(a, Click) asked again returns true through the registry. A registry
        /// match needs the same context value, not just overlapping bits.
        /// </summary>
        public bool Has(Object focusObject, FocusFlags context)
        {
            foreach (FocusRegister register in mRegistry)
            {
                if (register.Object == focusObject && register.Context == context)
                    return true;
            }

            if ((mFlags & context) == context)
            {
                mFlags &= ~context;
                mRegistry.Add(new FocusRegister(focusObject, context));
                return true;
            }

            return false; 
        }

        public void Grant(FocusFlags context)
        {
            mFlags |= context;
        }
    }
}
