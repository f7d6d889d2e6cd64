/*
 * Holds an ordered list of CellRange4 runs, each covering positions agpn up to agpn + agpm, and a
 * list of CellMergeInfo lines read through a forward-only cursor. Lookups scan the runs in list
 * order and take the first run covering a position. SplitRun cuts runs so that a requested range
 * begins at a run of its own. Draw passes the import context and a position to every run in order.
 */
using System;
using System.Collections;

internal class TextLayout
{
    internal const double BaseWidth = 64.8;
    internal const double BaseHeight = 13.68;
    internal WorkbookContext Context;
    private ImportContext importContext;
    internal ArrayList Runs;
    internal ArrayList Lines;
    internal int LineIndex;
    internal double Zoom;

    internal TextLayout(ImportContext importContext, WorkbookContext context)
    {
        this.Context = context;
        this.importContext = importContext;
        this.Lines = new ArrayList();
        this.LineIndex = 0;
        this.Runs = new ArrayList();
    }

    internal void Draw(int position)
    {
        for (int i = 0; i < this.Runs.Count; i++)
        {
            CellRange4 run = (CellRange4) this.Runs[i];
            run.agpv(this.importContext, position);
        }
    }

    /// <summary>
    /// Returns agpt of the first run covering position, or 15 when none does.
    /// </summary>
    internal int GetIndentAt(int position)
    {
        for (int i = 0; i < this.Runs.Count; i++)
        {
            CellRange4 run = (CellRange4) this.Runs[i];
            if ((position >= run.agpn) && (position < run.agpn + run.agpm))
            {
                return run.agpt;
            }
        }
        return 15;
    }

    /// <summary>
    /// Same search as GetIndentAt but returns agpr, again falling back to 15.
    /// </summary>
    internal int GetSpacingAt(int position)
    {
        for (int i = 0; i < this.Runs.Count; i++)
        {
            CellRange4 run = (CellRange4) this.Runs[i];
            if ((position >= run.agpn) && (position < run.agpn + run.agpm))
            {
                return run.agpr;
            }
        }
        return 15;
    }

    /// <summary>
    /// Returns null when no run covers position.
    /// </summary>
    internal CellRange4 FindRunAt(int position)
    {
        for (int i = 0; i < this.Runs.Count; i++)
        {
            CellRange4 run = (CellRange4) this.Runs[i];
            if ((position >= run.agpn) && (position < run.agpn + run.agpm))
            {
                return run;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a run beginning exactly at start, splitting the covering run as needed. When no run
    /// covers start, a new run of the given length is appended at the end of the list rather than
    /// sorted in.
    /// </summary>
    internal CellRange4 SplitRun(int start, int length)
    {
        for (int i = 0; i < this.Runs.Count; i++)
        {
            CellRange4 run = (CellRange4) this.Runs[i];
            if ((start >= run.agpn) && (start < run.agpn + run.agpm))
            {
                // The run begins before start, so it is cut to end at start, and item, built from
                // run through agpv, begins at start. For run 0+10, start 3, length 4: run becomes
                // 0+3, item 3+4 (end and newEnd swap to 7 and 10), and tail 7+3.
                if (run.agpn != start)
                {
                    int end = run.agpn + run.agpm;
                    int newEnd = start + length;
                    run.agpm = start - run.agpn;
                    CellRange4 item = new CellRange4();
                    item.agpv(run);
                    item.agpn = start;
                    this.Runs.Insert(i + 1, item);
                    if (end == newEnd)
                    {
                        item.agpm = newEnd - item.agpn;
                        return item;
                    }
                    // The smaller end closes item and the larger closes tail. With start 3 and
                    // length 10 on run 0+10, tail becomes 10+3, past the old run's end.
                    if (end > newEnd)
                    {
                        int swap = end;
                        end = newEnd;
                        newEnd = swap;
                    }
                    item.agpm = end - item.agpn;
                    CellRange4 tail = new CellRange4();
                    tail.agpv(run);
                    tail.agpn = end;
                    tail.agpm = newEnd - end;
                    this.Runs.Insert(i + 2, tail);
                    return item;
                }
                // The run already begins at start; only a longer run is cut to length, with the
                // remainder inserted right after it.
                if (run.agpm > length)
                {
                    int end = run.agpn + run.agpm;
                    run.agpm = length;
                    CellRange4 rest = new CellRange4();
                    rest.agpv(run);
                    rest.agpn = start + length;
                    rest.agpm = end - rest.agpn;
                    this.Runs.Insert(i + 1, rest);
                }
                return run;
            }
        }
        CellRange4 added = new CellRange4();
        added.agpn = start;
        added.agpm = length;
        this.Runs.Add(added);
        return added;
    }

    /// <summary>
    /// LineIndex only moves forward and is never reset here, so positions must be asked for in
    /// non-decreasing order. A position before the current line's alpb gives null without moving
    /// the cursor. Lines wholly before position are skipped for good.
    /// </summary>
    internal CellMergeInfo FindLineAt(int position)
    {
        while (this.LineIndex < this.Lines.Count)
        {
            CellMergeInfo line = (CellMergeInfo) this.Lines[this.LineIndex];
            if (position < line.alpb)
            {
                return null;
            }
            if (position < line.alpb + line.alpc)
            {
                return line;
            }
            this.LineIndex++;
        }
        return null;
    }
}
