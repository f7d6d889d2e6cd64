/*
 * Holds an ordered list of Segment2 items tied to one PlotContext and produces draw orders for
 * them. GroupSegments and GroupSegmentsFor split the list into four buckets, primary or secondary
 * kind crossed with the flag on each segment's cell. They use the context's rfh and rfo settings
 * and the first primary cell to decide whether to regroup, then concatenate the buckets.
 * Regrouping reverses runs of equal aqbr inside the primary buckets through GroupByValue and
 * reverses each secondary bucket whole.
 */
using System;
using System.Collections;

internal partial class SegmentCollection : System.Collections.CollectionBase, ISegmentList
{
    /// <summary>
    /// Passed to every segment built in Create; assigned only in the constructor.
    /// </summary>
    private PlotContext context;

    internal SegmentCollection(PlotContext context)
    {
        this.context = context;
    }

    public Segment2 GetAt(int index)
    {
        return (Segment2)base.List[index];
    }

    public ISegment2 Create(int index)
    {
        // The index goes to the Segment2 constructor, not to the list position, so the new segment
        // is always appended at the end.
        Segment2 segment = new Segment2(this.context, this.context.rfl(), index);
        base.InnerList.Add(segment);
        return segment;
    }

    public int Add(Segment2 segment)
    {
        // Writes through InnerList, so CollectionBase's OnValidate and OnInsert hooks are not run;
        // Insert works the same way.
        return base.InnerList.Add(segment);
    }

    internal int ActiveCount()
    {
        // Counts segments whose __nef2d127de37b942baad06145 check is true; this and InactiveCount
        // test the same condition, so together they add up to Count.
        int count = 0;
        foreach (Segment2 segment in base.List)
        {
            if (segment.__nef2d127de37b942baad06145())
            {
                count++;
            }
        }
        return count;
    }

    internal int InactiveCount()
    {
        int count = 0;
        foreach (Segment2 segment in base.List)
        {
            if (!segment.__nef2d127de37b942baad06145())
            {
                count++;
            }
        }
        return count;
    }

    internal System.Collections.ArrayList GroupSegments(bool allowGrouping, bool useStacking)
    {
        // Each bucket keeps collection order, and segments of any other kind appear in no bucket.
        System.Collections.ArrayList primaryPlain = this.FilterByKind(CellKind2.Primary, false);
        System.Collections.ArrayList primaryFlagged = this.FilterByKind(CellKind2.Primary, true);
        System.Collections.ArrayList secondaryPlain = this.FilterByKind(CellKind2.Secondary, false);
        System.Collections.ArrayList secondaryFlagged = this.FilterByKind(CellKind2.Secondary, true);
        bool stacked = this.context.rfh().__n2c624232cdd221771294dfbb();
        bool secondaryStacked = this.context.rfo().__n2c624232cdd221771294dfbb();
        bool normalOrder = true;
        // If the first cell from rfm().adgm() is flagged, the flagged buckets are emitted before
        // the plain ones below.
        System.Collections.ArrayList cells = this.context.rfm().adgm();
        if (cells.Count > 0 && ((Cell3)cells[0]).__n4a44dc15364204a80fe80e90())
        {
            normalOrder = false;
        }

        // marked becomes true when the first segment of either primary bucket has a cell with aqby
        // or aqca set; only those two first segments are checked.
        bool marked = false;
        if (primaryPlain.Count > 0)
        {
            Cell3 cell = ((Segment2)primaryPlain[0]).__n5feceb66ffc86f38d952786c();
            if (cell.aqby() || cell.aqca())
            {
                marked = true;
            }
        }
        if (primaryFlagged.Count > 0)
        {
            Cell3 cell = ((Segment2)primaryFlagged[0]).__n5feceb66ffc86f38d952786c();
            if (cell.aqby() || cell.aqca())
            {
                marked = true;
            }
        }

        // Without stacking, regroup equals marked; with stacking, a marked cell uses
        // secondaryStacked and an unmarked one uses the inverse of stacked. Example: useStacking
        // true, marked false and stacked true give regroup false, so every bucket keeps collection
        // order.
        bool regroup;
        if (!useStacking)
        {
            regroup = marked;
        }
        else if (marked)
        {
            regroup = secondaryStacked;
        }
        else
        {
            regroup = !stacked;
        }

        // Primary buckets are reversed run by run, while the secondary buckets are reversed as a
        // whole.
        if (allowGrouping && regroup)
        {
            primaryPlain = this.GroupByValue(primaryPlain);
            primaryFlagged = this.GroupByValue(primaryFlagged);
            secondaryPlain.Reverse();
            secondaryFlagged.Reverse();
        }

        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // With buckets PP, PF, SP and SF, normal order gives PP PF SP SF, and the flagged-first
        // case gives PF PP SF SP.
        if (normalOrder)
        {
            result.AddRange(primaryPlain);
            result.AddRange(primaryFlagged);
            result.AddRange(secondaryPlain);
            result.AddRange(secondaryFlagged);
        }
        else
        {
            result.AddRange(primaryFlagged);
            result.AddRange(primaryPlain);
            result.AddRange(secondaryFlagged);
            result.AddRange(secondaryPlain);
        }
        return result;
    }

    internal System.Collections.ArrayList GroupSegmentsFor(bool allowGrouping, bool useStacking, Cell3 cell)
    {
        System.Collections.ArrayList primaryPlain = this.FilterByKind(CellKind2.Primary, false);
        System.Collections.ArrayList primaryFlagged = this.FilterByKind(CellKind2.Primary, true);
        System.Collections.ArrayList secondaryPlain = this.FilterByKind(CellKind2.Secondary, false);
        System.Collections.ArrayList secondaryFlagged = this.FilterByKind(CellKind2.Secondary, true);
        bool stacked = this.context.rfh().__n2c624232cdd221771294dfbb();
        bool secondaryStacked = this.context.rfo().__n2c624232cdd221771294dfbb();
        // The caller's cell is only a fallback for when there are no plain primary segments, so it
        // must be non-null then; unlike GroupSegments, the flagged primary bucket is never
        // consulted.
        if (primaryPlain.Count > 0)
        {
            cell = ((Segment2)primaryPlain[0]).__n5feceb66ffc86f38d952786c();
        }
        bool marked = cell.aqby() || cell.aqca();

        bool regroup;
        if (!useStacking)
        {
            regroup = marked;
        }
        else if (marked)
        {
            regroup = secondaryStacked;
        }
        else
        {
            regroup = !stacked;
        }

        if (allowGrouping && regroup)
        {
            primaryPlain = this.GroupByValue(primaryPlain);
            primaryFlagged = this.GroupByValue(primaryFlagged);
            secondaryPlain.Reverse();
            secondaryFlagged.Reverse();
        }

        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // Plain buckets always come before flagged ones here, because the rfm cell check from
        // GroupSegments is not applied.
        result.AddRange(primaryPlain);
        result.AddRange(primaryFlagged);
        result.AddRange(secondaryPlain);
        result.AddRange(secondaryFlagged);
        return result;
    }

    /// <summary>
    /// Splits the list into runs of adjacent segments whose cells have equal aqbr, reverses each
    /// run and keeps the runs in their order. Example: values A, A, B, A on s1 to s4 give runs
    /// [s1,s2], [s3], [s4] and the result s2, s1, s3, s4; the two A runs stay separate because only
    /// adjacent values join.
    /// </summary>
    private System.Collections.ArrayList GroupByValue(System.Collections.ArrayList segments)
    {
        System.Collections.ArrayList groups = new System.Collections.ArrayList();
        if (segments.Count <= 0)
        {
            // An empty input is returned as the same instance, not as a new list.
            return segments;
        }

        Cell3 current = ((Segment2)segments[0]).__n5feceb66ffc86f38d952786c();
        System.Collections.ArrayList firstGroup = new System.Collections.ArrayList();
        firstGroup.Add(segments[0]);
        groups.Add(firstGroup);
        for (int i = 1; i < segments.Count; i++)
        {
            Segment2 segment = (Segment2)segments[i];
            if (segment.__n5feceb66ffc86f38d952786c().aqbr() != current.aqbr())
            {
                current = segment.__n5feceb66ffc86f38d952786c();
                System.Collections.ArrayList group = new System.Collections.ArrayList();
                group.Add(segments[i]);
                groups.Add(group);
            }
            else
            {
                System.Collections.ArrayList lastGroup = (System.Collections.ArrayList)groups[groups.Count - 1];
                lastGroup.Add(segments[i]);
            }
        }

        System.Collections.ArrayList result = new System.Collections.ArrayList();
        for (int j = 0; j < groups.Count; j++)
        {
            System.Collections.ArrayList group = (System.Collections.ArrayList)groups[j];
            group.Reverse();
            result.AddRange(group);
        }
        return result;
    }

    private System.Collections.ArrayList FilterByKind(CellKind2 kind)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        for (int i = 0; i < this.Count; i++)
        {
            Segment2 segment = this.GetAt(i);
            if (segment.aunc() == kind)
            {
                result.Add(segment);
            }
        }
        return result;
    }

    /// <summary>
    /// Compares each segment's cell flag with the requested value, so calls with true and with
    /// false split one kind into two disjoint buckets.
    /// </summary>
    private System.Collections.ArrayList FilterByKind(CellKind2 kind, bool flagged)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        for (int i = 0; i < this.Count; i++)
        {
            Segment2 segment = this.GetAt(i);
            if (segment.aunc() == kind && segment.__n5feceb66ffc86f38d952786c().__n4a44dc15364204a80fe80e90() == flagged)
            {
                result.Add(segment);
            }
        }
        return result;
    }

    /// <summary>
    /// Scans in list order and returns the first segment whose side value matches, or null when
    /// none does.
    /// </summary>
    internal Segment2 FirstOfSide(int side)
    {
        foreach (Segment2 segment in base.InnerList)
        {
            if (segment.__n4e07408562bedb8b60ce05c1() == side)
            {
                return segment;
            }
        }
        return null;
    }

    public void Insert(int index, Segment2 segment)
    {
        base.InnerList.Insert(index, segment);
    }

    /// <summary>
    /// Returns true at the first secondary segment or the first primary segment whose cell has aqbw
    /// set; an empty list yields false.
    /// </summary>
    internal bool HasSegments()
    {
        if (base.List == null)
        {
            return false;
        }
        foreach (Segment2 segment in base.List)
        {
            if (segment.aunc() == CellKind2.Secondary)
            {
                return true;
            }
            if (segment.aunc() == CellKind2.Primary && segment.__n5feceb66ffc86f38d952786c().aqbw())
            {
                return true;
            }
        }
        return false;
    }
}
