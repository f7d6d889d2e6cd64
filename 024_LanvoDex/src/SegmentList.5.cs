/*
 * Holds Segment objects in the ArrayList agcp, tracks the lowest and highest hwe() of added
 * segments in agco and agcn, and, when built with a Container, forwards each newly added segment
 * to it. SpreadOverlaps and BalanceLevel are merge passes: both first sort through SortPrimary or
 * SortSecondary, then combine neighbouring segments that lie close on the cross axis.
 * SpreadOverlaps gathers runs of aligned segments, merges within each run through MergeGroup with
 * a tolerance from GetMergeDistance, and deletes absorbed entries afterwards. BalanceLevel repeats
 * adjacent-pair merges until a pass changes nothing.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class SegmentList : LayoutBase
{
    internal SegmentList()
    {
        // Starting agcn at short.MinValue and agco at 32767 means the first AddSegment sets both
        // to that segment's hwe(); a first hwe() of 5 makes each 5.
        this.agcn = short.MinValue;
        this.agco = 32767;
        this.agcp = new ArrayList();
    }

    /// <summary>
    /// agcl is set to true only here, so only lists built with a Container forward accepted
    /// segments to agcm in AddSegment.
    /// </summary>
    internal SegmentList(Container container)
    {
        this.agcn = short.MinValue;
        this.agco = 32767;
        this.agcp = new ArrayList();
        this.agcm = container;
        this.agcl = true;
    }

    internal Segment this[int index]
    {
        get
        {
            return (Segment)this.agcp[index];
        }
        // The setter only replaces an existing slot: an index equal to or beyond ItemCount throws
        // ArgumentException instead of appending.
        set
        {
            if (index < this.ItemCount)
            {
                this.agcp[index] = value;
                return;
            }

            throw new ArgumentException("");
        }
    }

    internal int ItemCount
    {
        get
        {
            return this.agcp.Count;
        }
    }

    /// <summary>
    /// Walks the sorted list, collecting runs of consecutive segments whose znx() Y (horizontal) or
    /// X differs by under 3 from the predecessor's, and hands each run to MergeGroup. For znx().Y
    /// values 10, 12 and 20 the run is {0, 1}, because 20 minus 12 is 8.
    /// </summary>
    internal void SpreadOverlaps(bool horizontal, SegmentList other)
    {
        this.SortForDirection(horizontal, other);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        int index = 1;
        while (index < this.ItemCount)
        {
            group.Clear();
            // Each segment is compared only with its direct predecessor, so runs chain: Y values
            // 10, 12.5 and 15 form one run although 10 and 15 differ by 5.
            while (true)
            {
                Segment previous = this[index - 1];
                Segment current = this[index];
                bool aligned;
                if (horizontal)
                {
                    aligned = Math.Abs(previous.znx().Y - current.znx().Y) < 3f;
                }
                else
                {
                    aligned = Math.Abs(previous.znx().X - current.znx().X) < 3f;
                }

                if (!aligned)
                {
                    break;
                }

                // The Contains checks stop an index being stored twice, since it is current in one
                // step and previous in the next.
                if (!group.Contains(index - 1))
                {
                    group.Add(index - 1);
                }

                if (!group.Contains(index))
                {
                    group.Add(index);
                }

                index++;
                if (index == this.ItemCount)
                {
                    break;
                }
            }

            // When the first pair fails alignment the group is empty, and MergeGroup's loops do
            // nothing.
            this.MergeGroup(horizontal, this, other, group, removed);
            index++;
        }

        // Removal waits until every group is merged, so the indices held in each group stay valid
        // while MergeGroup reads and writes the list.
        removed.Sort(GeometryHelper.hxi());
        for (int i = 0; i < removed.Count; i++)
        {
            this.agcp.RemoveAt((int)removed[i]);
        }
    }

    /// <summary>
    /// Orders the group by zod().X or zoc().Y using the index order from GeometryHelper.hxi(keys),
    /// then compares each member with the next one. On a merge the next slot gets the combined
    /// segment, so that result becomes first in the following comparison and chains build up.
    /// </summary>
    private void MergeGroup(bool horizontal, SegmentList target, SegmentList other, ArrayList group, ArrayList removed)
    {
        float[] keys = new float[group.Count];
        if (horizontal)
        {
            for (int i = 0; i < group.Count; i++)
            {
                keys[i] = target[(int)group[i]].zod().X;
            }
        }
        else
        {
            for (int i = 0; i < group.Count; i++)
            {
                keys[i] = target[(int)group[i]].zoc().Y;
            }
        }

        int[] order = GeometryHelper.hxi(keys);
        for (int i = 1; i < group.Count; i++)
        {
            Segment first = target[(int)group[order[i - 1]]];
            Segment second = target[(int)group[order[i]]];
            float distance;
            if (horizontal)
            {
                // The distance is the smaller of the gap between both znx() points and the gap
                // between first's znz() and second's znx().
                distance = Math.Min(Math.Abs(first.znx().X - second.znx().X), Math.Abs(first.znz().X - second.znx().X));
            }
            else
            {
                distance = Math.Min(Math.Abs(first.znx().Y - second.znx().Y), Math.Abs(first.znz().Y - second.znx().Y));
            }

            bool merge = GeometryHelper.hxi(first.zny(), second.zny())
                && distance < 2f * this.GetMergeDistance(horizontal, first, second, other);
            if (merge)
            {
                target[(int)group[order[i]]] = Segment.__n5feceb66ffc86f38d952786c(second, first);
                // Only the absorbed predecessor's index is recorded; its slot is not cleared here.
                removed.Add((int)group[order[i - 1]]);
            }
        }
    }

    /// <summary>
    /// The two lists always end up sorted by opposite methods: horizontal sorts this with
    /// SortSecondary and other with SortPrimary, vertical the reverse.
    /// </summary>
    private void SortForDirection(bool horizontal, SegmentList other)
    {
        if (horizontal)
        {
            this.SortSecondary();
            other.SortPrimary();
            return;
        }

        this.SortPrimary();
        other.SortSecondary();
    }

    /// <summary>
    /// Returns both segments' zns() plus the zns() of the first segment in other whose znx() falls
    /// between the pair's bounds, widened by that segment's zns(); with no such segment the extra
    /// is 0. zns() of 1 and 2 plus a crossing zns() of 1.5 gives 4.5, so MergeGroup accepts
    /// distances under 9.
    /// </summary>
    private float GetMergeDistance(bool horizontal, Segment first, Segment second, SegmentList other)
    {
        float extra = 0f;
        if (horizontal)
        {
            for (int i = 0; i < other.ItemCount; i++)
            {
                Segment crossing = other[i];
                if (crossing.znx().X <= second.zod().X + crossing.zns()
                    && crossing.znx().X >= first.zoe().X - crossing.zns())
                {
                    extra = crossing.zns();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < other.ItemCount; i++)
            {
                Segment crossing = other[i];
                if (crossing.znx().Y <= first.znw().Y + crossing.zns()
                    && crossing.znx().Y >= second.zoc().Y - crossing.zns())
                {
                    extra = crossing.zns();
                    break;
                }
            }
        }

        return extra + first.zns() + second.zns();
    }

    internal void BalanceLevel(bool horizontal)
    {
        if (horizontal)
        {
            this.SortSecondary();
        }
        else
        {
            this.SortPrimary();
        }

        bool changed;
        do
        {
            ArrayList merged = new ArrayList();
            changed = false;
            // Scanning from the end lets a combined segment stored at index - 1 be compared again
            // with index - 2 in the same pass.
            for (int index = this.ItemCount - 1; index >= 1; index--)
            {
                bool found = false;
                Segment current = this[index];
                Segment previous = this[index - 1];
                Segment combined = null;
                float offset = 0f;
                if (RangesOverlap(horizontal, current, previous, current.zns() + previous.zns()))
                {
                    if (horizontal)
                    {
                        if (GeometryHelper.hxi(current.zny(), previous.zny())
                            && current.znx().Y - previous.znx().Y <= (current.zns() + previous.zns()) / 2f)
                        {
                            found = true;
                            // Here offset keeps the full gap: Y values 10 and 12 give offset 2 and
                            // a combined line at y 11.
                            offset = current.znx().Y - previous.znx().Y;
                            float y = previous.znx().Y + offset / 2f;
                            combined = new Segment(
                                new PointF(Math.Min(current.zod().X, previous.zod().X), y),
                                new PointF(Math.Max(current.zoe().X, previous.zoe().X), y));
                        }
                    }
                    else
                    {
                        if (GeometryHelper.hxi(current.zny(), previous.zny())
                            && current.znx().X - previous.znx().X <= (current.zns() + previous.zns()) / 2f)
                        {
                            found = true;
                            // Here offset is already halved: X values 10 and 12 give offset 1 and
                            // x 11.
                            offset = (current.znx().X - previous.znx().X) / 2f;
                            float x = previous.znx().X + offset;
                            combined = new Segment(
                                new PointF(x, Math.Min(current.zoc().Y, previous.zoc().Y)),
                                new PointF(x, Math.Max(current.znw().Y, previous.znw().Y)));
                        }
                    }
                }

                if (found)
                {
                    merged.Add(index);
                    // The combined segment takes the mean zns() plus offset, the lower hwe() and
                    // current's zny(); zns() of 2 and 4 with horizontal offset 2 gives 5.
                    combined.__n5feceb66ffc86f38d952786c((current.zns() + previous.zns()) / 2f + offset);
                    combined.hwf(Math.Min(current.hwe(), previous.hwe()));
                    combined.__n5feceb66ffc86f38d952786c(current.zny());
                    this[index - 1] = combined;
                    changed = true;
                }
            }

            // The indices were recorded in descending order, so removing in list order never
            // shifts an index still waiting to be removed.
            for (int i = 0; i < merged.Count; i++)
            {
                this.agcp.RemoveAt((int)merged[i]);
            }
        }
        while (changed);
    }

    /// <summary>
    /// True when either end of second's range lies inside first's range widened by tolerance on
    /// both sides. A second range enclosing the whole widened range gives false: first 0..10 with
    /// tolerance 1 against second -5..20.
    /// </summary>
    private static bool RangesOverlap(bool horizontal, Segment first, Segment second, float tolerance)
    {
        float low;
        float high;
        float start;
        float end;
        if (horizontal)
        {
            low = first.zod().X - tolerance;
            high = first.zoe().X + tolerance;
            start = second.zod().X;
            end = second.zoe().X;
        }
        else
        {
            low = first.zoc().Y - tolerance;
            high = first.znw().Y + tolerance;
            start = second.zoc().Y;
            end = second.znw().Y;
        }

        if (start >= low && start <= high)
        {
            return true;
        }

        return end >= low && end <= high;
    }

    /// <summary>
    /// Draws each segment through its own method, then writes its list index in 3-point Verdana at
    /// zod().X and zoc().Y minus offset.
    /// </summary>
    internal override void DrawLabels(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < this.ItemCount; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            graphics.DrawString(
                i.ToString(),
                new Font("Verdana", 3f),
                new SolidBrush(Color.Black),
                this[i].zod().X - offset.X,
                this[i].zoc().Y - offset.Y);
        }
    }

    /// <summary>
    /// Calls znv() on a segment when znx().X exceeds znz().X, or the X values tie and znx().Y is
    /// greater, then sorts with the comparer from Segment.znt().
    /// </summary>
    internal void SortPrimary()
    {
        for (int i = 0; i < this.ItemCount; i++)
        {
            if (this[i].znx().X > this[i].znz().X)
            {
                this[i].znv();
            }
            else if (this[i].znx().X == this[i].znz().X && this[i].znx().Y > this[i].znz().Y)
            {
                this[i].znv();
            }
        }

        this.agcp.Sort(Segment.znt());
    }

    /// <summary>
    /// Same as SortPrimary with Y tested before X, sorting with the comparer from
    /// Segment.__n5feceb66ffc86f38d952786c().
    /// </summary>
    internal void SortSecondary()
    {
        for (int i = 0; i < this.ItemCount; i++)
        {
            if (this[i].znx().Y > this[i].znz().Y)
            {
                this[i].znv();
            }
            else if (this[i].znx().Y == this[i].znz().Y && this[i].znx().X > this[i].znz().X)
            {
                this[i].znv();
            }
        }

        this.agcp.Sort(Segment.__n5feceb66ffc86f38d952786c());
    }

    /// <summary>
    /// A segment matching one already held under Segment.zns is ignored and leaves agco, agcn and
    /// the container untouched.
    /// </summary>
    internal void AddSegment(Segment segment)
    {
        if (this.ContainsSegment(segment))
        {
            return;
        }

        this.agcp.Add(segment);
        this.agco = Math.Min(this.agco, segment.hwe());
        this.agcn = Math.Max(this.agcn, segment.hwe());
        if (!this.agcl)
        {
            return;
        }

        this.agcm.__n5feceb66ffc86f38d952786c(segment);
    }

    internal bool ContainsSegment(Segment segment)
    {
        for (int i = 0; i < this.ItemCount; i++)
        {
            if (Segment.zns(this[i], segment))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Scans from the end and removes only the last matching entry, returning true when one was
    /// removed.
    /// </summary>
    internal bool RemoveSegment(Segment segment)
    {
        for (int i = this.ItemCount - 1; i >= 0; i--)
        {
            if (Segment.zns(this[i], segment))
            {
                this.agcp.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes from this list, for each entry of other, one matching segment, so this list changes;
    /// returns true when at least one removal happened.
    /// </summary>
    internal bool HasOverlapWith(SegmentList other)
    {
        bool result = false;
        for (int i = 0; i < other.ItemCount; i++)
        {
            result |= this.RemoveSegment(other[i]);
        }

        return result;
    }
}
