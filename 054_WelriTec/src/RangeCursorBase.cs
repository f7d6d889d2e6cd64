/*
 * Walks a document by file offset while keeping two positions in step: a run position over pei()
 * pages, bounded by edp(), and an element position over peg() pages, bounded by GetOffsets().
 * NextRightEdge and NextLeftEdge hold the ends of the current run and element. GetNextBoundary
 * returns the nearest of these and the next TextPositions break, so a caller can jump straight to
 * the next change. Initialize seeds both edges from entry 0 of table 0 and is needed before
 * seeking. Subclasses override GetAdjustment, ContainsOffset and IsBreakAt to confine the walk to
 * a sub-range.
 */
using System;
using System.Collections.Generic;

[CLSCompliant(false)]
internal abstract class RangeCursorBase
{
    /// <summary>
    /// Zero until a subclass's GetAdjustment sets it; subclasses test for zero so that the span
    /// start and RangeEnd are computed only once.
    /// </summary>
    protected int Anchor;
    protected int EndOffset;
    protected int Index;
    /// <summary>
    /// Offset at which the current element ends; -1 once AdvanceElement runs out of tables.
    /// </summary>
    protected long NextLeftEdge;
    /// <summary>
    /// Offset at which the current run ends; -1 once AdvanceRun runs out of tables.
    /// </summary>
    protected long NextRightEdge;
    /// <summary>
    /// Next TextPositions boundary; it is recomputed only after the scanned offset reaches it.
    /// </summary>
    protected long NextPageBreak;
    protected int RangeStart;
    protected int RangeEnd;
    protected ChunkReader Context;
    protected ChunkBlock[] Pieces;
    private int position;
    /// <summary>
    /// runTableIndex and runIndex select the pei() page and the entry in it; elementTableIndex and
    /// elementIndex do the same for peg().
    /// </summary>
    private int runTableIndex;
    private int elementTableIndex;
    private int runIndex;
    private int elementIndex;

    internal RangeCursorBase(ChunkReader context)
    {
        Context = context;
    }

    internal int GetAnchor()
    {
        return Anchor;
    }

    internal int GetEndOffset()
    {
        return EndOffset;
    }

    public long GetNextRightEdge()
    {
        return NextRightEdge;
    }

    internal int GetIndex()
    {
        return Index;
    }

    internal void SetIndex(int value)
    {
        Index = value;
    }

    internal int GetRangeStart()
    {
        return RangeStart;
    }

    internal void SetRangeStart(int value)
    {
        RangeStart = value;
    }

    internal int GetRangeEnd()
    {
        return RangeEnd;
    }

    internal void SetRangeEnd(int value)
    {
        RangeEnd = value;
    }

    internal PropertySet2 GetCurrentEntry()
    {
        return Context.peg(elementTableIndex).GetSectors()[elementIndex];
    }

    internal ParagraphRecord GetCurrentRun()
    {
        return Context.pei(runTableIndex).edr()[runIndex];
    }

    internal int GetPosition()
    {
        return position;
    }

    internal void SetPosition(int value)
    {
        position = value;
    }

    protected WordBinaryDocument GetLayout()
    {
        return Context.peh();
    }

    protected bool IsWithinRange()
    {
        // Entry runIndex spans edp()[runIndex] to edp()[runIndex + 1], and both ends count as
        // inside.
        uint start = GetSectionRecord().edp()[runIndex];
        uint end = GetSectionRecord().edp()[runIndex + 1];
        if (RangeStart < start)
        {
            return false;
        }
        if (RangeStart > end)
        {
            return false;
        }
        return true;
    }

    protected bool IsWithinElementRange()
    {
        uint start = GetSectorTable().GetOffsets()[elementIndex];
        uint end = GetSectorTable().GetOffsets()[elementIndex + 1];
        if (RangeStart < start)
        {
            return false;
        }
        if (RangeStart > end)
        {
            return false;
        }
        return true;
    }

    private CharacterPropertyPage GetSectorTable()
    {
        return Context.peg(elementTableIndex);
    }

    private ParagraphPropertyPage GetSectionRecord()
    {
        return Context.pei(runTableIndex);
    }

    internal virtual void Initialize()
    {
        // Sets the range to the converted span from 0 to pee().onr(), then takes the first run and
        // element ends from index 1 of table 0.
        RangeStart = (int)GetLayout().ConvertCpToFileOffset(0u);
        RangeEnd = (int)GetLayout().ConvertCpToFileOffset((uint)Context.pee().onr());
        NextRightEdge = (int)Context.pei(0).edp()[1];
        NextLeftEdge = (int)Context.peg(0).GetOffsets()[1];
    }

    internal bool AdvanceElement()
    {
        CharacterPropertyPage table = GetSectorTable();
        // Moves within the current page first. From its last entry it moves to entry 0 of the next
        // page, bounded by FootnotePlc.ItemCount(). With no page left it sets -1 and returns
        // false. Example: with 3 entries, elementIndex 2 is the last, so the next step switches
        // pages.
        if (elementIndex < table.GetSectorCount() - 1)
        {
            elementIndex++;
        }
        else if (elementTableIndex + 1 <= Context.peh().FootnotePlc.ItemCount() - 1)
        {
            elementTableIndex++;
            elementIndex = 0;
            table = GetSectorTable();
        }
        else
        {
            NextLeftEdge = -1L;
            return false;
        }
        NextLeftEdge = (int)table.GetOffsets()[elementIndex + 1];
        return true;
    }

    internal bool AdvanceRun()
    {
        ParagraphPropertyPage record = GetSectionRecord();
        // Same stepping as AdvanceElement, using eds() for the entry count and
        // EndnotePlc.ItemCount() for the page limit.
        if (runIndex < record.eds() - 1)
        {
            runIndex++;
        }
        else if (runTableIndex + 1 <= Context.peh().EndnotePlc.ItemCount() - 1)
        {
            runTableIndex++;
            runIndex = 0;
            record = GetSectionRecord();
        }
        else
        {
            NextRightEdge = -1L;
            return false;
        }
        NextRightEdge = (int)record.edp()[runIndex + 1];
        return true;
    }

    internal virtual long GetNextBoundary(long offset)
    {
        // The scan runs only once the offset reaches the cached break. It finds the TextPositions
        // span holding the offset: with positions 0, 100 and 250 and offset 120, the span is 100
        // to 250, so 250 is cached. If no span holds the offset, the old value stays.
        if (NextPageBreak <= offset)
        {
            List<uint> positions = GetLayout().TextPositions;
            int last = positions.Count - 1;
            for (int i = 0; i < last; i++)
            {
                uint start = positions[i];
                uint end = positions[i + 1];
                if (start <= offset && offset < end)
                {
                    NextPageBreak = (int)end;
                    break;
                }
            }
        }
        // An exhausted edge of -1 is below any offset, so it becomes the result.
        return Math.Min(Math.Min(NextLeftEdge, NextRightEdge), NextPageBreak);
    }

    internal bool SeekElement(long offset)
    {
        // Advances at most one element per call, and only once the offset has reached the current
        // edge.
        if (offset >= NextLeftEdge)
        {
            return AdvanceElement();
        }
        return false;
    }

    internal bool SeekRun(long offset)
    {
        if (offset >= NextRightEdge)
        {
            return AdvanceRun();
        }
        return false;
    }

    internal bool IsBeforeRangeStart(long offset)
    {
        return offset < RangeStart;
    }

    internal bool IsAtOrAfterRangeEnd(long offset)
    {
        return offset >= RangeEnd;
    }

    /// <summary>
    /// Default for cursors without a sub-range: every offset counts as contained.
    /// </summary>
    internal virtual bool ContainsOffset(long offset)
    {
        return true;
    }

    internal virtual int GetAdjustment(int index)
    {
        return 0;
    }

    internal virtual bool IsBreakAt(long offset)
    {
        return false;
    }

    protected void Refresh()
    {
        // If RangeStart lies outside the current run, runs are advanced until their edge passes
        // it. This only moves forward, so a RangeStart before the current run leaves the position
        // as it is.
        if (!IsWithinRange())
        {
            while (RangeStart >= NextRightEdge)
            {
                if (!AdvanceRun())
                {
                    // Breaking rather than returning still lets the element realignment below run.
                    break;
                }
            }
        }
        if (!IsWithinElementRange())
        {
            while (RangeStart >= NextLeftEdge)
            {
                if (!AdvanceElement())
                {
                    return;
                }
            }
        }
    }
}
