/*
 * Subtotal bits from 2 to 0x800 that combine by OR, for example sum with count is 0x82; bit 1 and
 * 0 are unnamed.
 */
using System;

namespace MellaRio
{
    [Flags]
    public enum PivotSubtotalTypes2007
    {
        average = 8,
        count = 0x80,
        countNums = 4,
        max = 0x10,
        min = 0x20,
        product = 0x40,
        stdDev = 0x100,
        stdDevp = 0x200,
        sum = 2,
        var = 0x400,
        varp = 0x800
    }
}
