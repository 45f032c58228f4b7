/*
 * Short-backed object state bit flags; Max is 255, the low eight bits.
 */
using System;

namespace Framework.Widgets
{
    [Flags]
    public enum ObjectFlags : short
    {
        Mint = 1,
        Destroyed = 2,
        Hidden = 4,
        NoInternalDraw = 8,
        Max = 255,
    }
}
