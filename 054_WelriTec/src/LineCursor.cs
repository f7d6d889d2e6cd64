/*
 * Maps Endnotes.PositionMap entries, offset by the sum of pee().onr(), ont(), onv() and onz(), to
 * file offsets. GetAdjustment sets the range for the given entry and the span end from oob().
 * ContainsOffset moves to the next entry whenever the scanned offset reaches EndOffset.
 */
using System;

[CLSCompliant(false)]
internal class LineCursor : RangeCursorBase
{
    internal LineCursor(ChunkReader context) : base(context)
    {
    }

    internal override int GetAdjustment(int index)
    {
        Index = index;
        int baseCp = Context.pee().onr() + Context.pee().ont() + Context.pee().onv() + Context.pee().onz();
        if (Anchor == 0)
        {
            Anchor = (int)Context.peh().ConvertCpToFileOffset((uint)baseCp);
            RangeEnd = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.pee().oob()));
        }
        // Entry Index runs from dnf(Index) to dnf(Index + 1), so index 3 uses map values 3 and 4.
        RangeStart = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().Endnotes.PositionMap.dnf(Index)));
        EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().Endnotes.PositionMap.dnf(Index + 1)));
        Refresh();
        return RangeStart;
    }

    internal override bool ContainsOffset(long offset)
    {
        if (offset >= EndOffset)
        {
            uint baseCp = (uint)(Context.pee().onr() + Context.pee().ont() + Context.pee().onv() + Context.pee().onz());
            Index++;
            EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().Endnotes.PositionMap.dnf(Index + 1)));
            return true;
        }
        return false;
    }
}
