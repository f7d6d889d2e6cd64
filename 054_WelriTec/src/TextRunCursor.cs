/*
 * Maps Comments.PositionList entries, offset by the sum of pee().onr(), ont() and onv(), to file
 * offsets, with the span ending onz() past that sum. GetAdjustment sets the current entry and
 * realigns run and element tracking. ContainsOffset returns true and moves EndOffset to the next
 * entry's end each time the scanned offset reaches the current one.
 */
using System;

[CLSCompliant(false)]
internal class TextRunCursor : RangeCursorBase
{
    internal TextRunCursor(ChunkReader context) : base(context)
    {
    }

    internal override int GetAdjustment(int index)
    {
        Index = index;
        int baseCp = Context.pee().onr() + Context.pee().ont() + Context.pee().onv();
        if (Anchor == 0)
        {
            Anchor = (int)Context.peh().ConvertCpToFileOffset((uint)baseCp);
            RangeEnd = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.pee().onz()));
        }
        RangeStart = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().Comments.PositionList[Index]));
        EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().Comments.PositionList[Index + 1]));
        Refresh();
        return RangeStart;
    }

    internal override bool ContainsOffset(long offset)
    {
        if (offset >= EndOffset)
        {
            uint baseCp = (uint)(Context.pee().onr() + Context.pee().ont() + Context.pee().onv());
            Index++;
            EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().Comments.PositionList[Index + 1]));
            return true;
        }
        return false;
    }
}
