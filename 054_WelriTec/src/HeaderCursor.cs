/*
 * Tracks one story inside the span that starts at the sum of pee().onr() and ont(). The story is
 * picked from SectionTable.SectionOffsets() by header level and index, and its ends are converted
 * to file offsets. GetAdjustment positions the cursor. TryAdvanceStory then moves to the following
 * entry once the scanned offset reaches EndOffset, and IsBreakAt reports whether the last such
 * call advanced.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class HeaderCursor : RangeCursorBase
{
    private int headerLevel;
    private bool hasNextStory;

    internal HeaderCursor(ChunkReader context) : base(context)
    {
    }

    internal int GetHeaderLevel()
    {
        return headerLevel;
    }

    internal void SetHeaderLevel(int value)
    {
        headerLevel = value;
    }

    internal override int GetAdjustment(int index)
    {
        // With headerLevel 1 and index 2 this gives 6 + 6 + 2 = 14, so the story spans
        // SectionOffsets()[14] to SectionOffsets()[15].
        Index = 6 + headerLevel * 6 + index;
        int baseCp = Context.pee().onr() + Context.pee().ont();
        // An Anchor of zero means it is not yet set, so the span start and RangeEnd are computed
        // once and then kept.
        if (Anchor == 0)
        {
            Anchor = (int)Context.peh().ConvertCpToFileOffset((uint)baseCp);
            RangeEnd = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.pee().onv()));
        }
        RangeStart = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().SectionTable.SectionOffsets()[Index]));
        EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().SectionTable.SectionOffsets()[Index + 1]));
        Refresh();
        return RangeStart;
    }

    internal void AdvanceStory()
    {
        Index++;
        int baseCp = Context.pee().onr() + Context.pee().ont();
        EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().SectionTable.SectionOffsets()[Index + 1]));
    }

    internal bool TryAdvanceStory(long offset, HeaderType type)
    {
        // Reaching the end with a type before FirstPageFooter moves on; reaching it otherwise sets
        // EndOffset to -1.
        hasNextStory = offset >= EndOffset && type < HeaderType.FirstPageFooter;
        if (hasNextStory)
        {
            type++;
            AdvanceStory();
        }
        else if (offset >= EndOffset)
        {
            EndOffset = -1;
        }
        return hasNextStory;
    }

    internal override bool IsBreakAt(long offset)
    {
        return hasNextStory;
    }
}
