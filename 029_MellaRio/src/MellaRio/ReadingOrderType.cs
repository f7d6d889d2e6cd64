/*
 * Flag-style reading order: Context 0, LeftToRight 1, RightToLeft 2; their OR, 3, is unnamed.
 */
using System;
namespace MellaRio
{
    [Flags]
    public enum ReadingOrderType
    {
        Context = 0,
        LeftToRight = 1,
        RightToLeft = 2
    }
}
