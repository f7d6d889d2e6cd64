/*
 * Pairs a cell range with a cell count computed from its bounds and a remaining counter that
 * starts at that count.
 */
using System;

internal partial class RangeCursor
{
    internal CellRange7 Range;
    internal int Remaining;
    internal readonly int Total;

    internal RangeCursor(CellRange7 range)
    {
        Range = range;
        Total = (range.StartColumn - range.StartRow + 1) * (range.EndColumn - range.EndRow + 1);
        Remaining = Total;
    }
}
