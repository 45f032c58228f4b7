/*
 * Bit flags for focus kinds; None is 1 rather than 0, and Max is the sign bit.
 */
using System;

namespace Framework.Widgets
{
    [Flags]
    public enum FocusFlags
    {
        None = 1,
        Final = 2,
        Camera = 4,
        Click = 8,
        ClickHold = 16,
        ClickModify = 32,
        ClickModifyHold = 64,
        Control = 128,
        Delete = 256,
        Max = int.MinValue,
    }
}
