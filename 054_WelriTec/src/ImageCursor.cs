/*
 * Positions a cursor on one entry of ShapeTable's character offsets, within the span that starts
 * at the sum of pee()'s onr, ont, onz, onv, oob and omy. The entry's end is kept as a file offset
 * in EndOffset. GetAdjustment sets up the range and realigns run and element tracking.
 * ContainsOffset then steps Index forward each time the scanned offset reaches EndOffset.
 */
using System;

[CLSCompliant(false)]
internal class ImageCursor : RangeCursorBase
{
    internal ImageCursor(ChunkReader context) : base(context)
    {
    }

    internal override int GetAdjustment(int index)
    {
        Index = index;
        int baseCp = Context.pee().onr() + Context.pee().ont() + Context.pee().onz() + Context.pee().onv() + Context.pee().oob() + Context.pee().omy();
        if (Anchor == 0)
        {
            Anchor = (int)Context.peh().ConvertCpToFileOffset((uint)baseCp);
            RangeEnd = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.pee().ooe()));
        }
        RangeStart = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().ShapeTable.ResolveCharacterOffset(true, Index)));
        EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().ShapeTable.ResolveCharacterOffset(true, Index + 1)));
        Refresh();
        return RangeStart;
    }

    internal override bool ContainsOffset(long offset)
    {
        Context.pee().omd();
        // Returns true only when the offset has reached the current entry's end, after first
        // moving EndOffset to the next entry's end.
        if (offset < EndOffset)
        {
            return false;
        }
        uint baseCp = (uint)(Context.pee().onr() + Context.pee().ont() + Context.pee().onz() + Context.pee().onv() + Context.pee().oob());
        baseCp += (uint)Context.pee().omy();
        Index++;
        EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().ShapeTable.ResolveCharacterOffset(true, Index + 1)));
        return true;
    }
}
