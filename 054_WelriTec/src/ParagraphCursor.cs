/*
 * Maps Footnotes.PositionMap entries, taken relative to pee().onr(), to file offsets.
 * GetAdjustment sets the current entry and the span end from ont(), then realigns run and element
 * tracking. ContainsOffset steps to the next entry once the scanned offset reaches EndOffset.
 */
using System;

[CLSCompliant(false)]
internal class ParagraphCursor : RangeCursorBase
{
    internal ParagraphCursor(ChunkReader context) : base(context)
    {
    }

    internal override int GetAdjustment(int index)
    {
        Index = index;
        int baseCp = Context.pee().onr();
        if (Anchor == 0)
        {
            Anchor = (int)Context.peh().ConvertCpToFileOffset((uint)baseCp);
            RangeEnd = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.pee().ont()));
        }
        RangeStart = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().Footnotes.PositionMap.dnf(Index)));
        EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().Footnotes.PositionMap.dnf(Index + 1)));
        Refresh();
        return RangeStart;
    }

    internal override bool ContainsOffset(long offset)
    {
        if (offset >= EndOffset)
        {
            // Only EndOffset moves here; RangeStart stays at the entry that GetAdjustment set.
            uint baseCp = (uint)Context.pee().onr();
            Index++;
            EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().Footnotes.PositionMap.dnf(Index + 1)));
            return true;
        }
        return false;
    }
}
