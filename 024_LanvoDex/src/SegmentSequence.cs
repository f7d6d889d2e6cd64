/*
 * Keeps a list of Segment items, tracks the lowest and highest hia value added, and can forward
 * each new segment to an OwnerSink. SortVertically and SortHorizontally first call wzc on segments
 * whose wze and wzg ends are out of order, then sort the list. SplitIntoGroups and MergeAdjacent
 * depend on that sorted order: they combine neighbouring aligned segments and delete the absorbed
 * entries afterwards. SplitIntoGroups also sorts a second crossing sequence, whose wyz widths
 * widen the allowed merge gap.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class SegmentSequence : ElementBase
{
    internal SegmentSequence()
    {
        // Max starts at the low end and min at the high end, so the first AddSegment sets both
        // from its hia value; while the list is empty the bounds stay inverted.
        maxPosition = -32768;
        minPosition = 32767;
        items = new System.Collections.ArrayList();
    }

    /// <summary>
    /// Same start state as the parameterless constructor, but hasOwner makes AddSegment forward
    /// each new segment to sink.
    /// </summary>
    internal SegmentSequence(OwnerSink sink)
    {
        maxPosition = -32768;
        minPosition = 32767;
        items = new System.Collections.ArrayList();
        owner = sink;
        hasOwner = true;
    }

    internal int Count
    {
        get { return items.Count; }
    }

    /// <summary>
    /// The setter only replaces existing slots: an index at or past Count throws ArgumentException
    /// instead of appending.
    /// </summary>
    internal Segment this[int index]
    {
        get
        {
            return (Segment)items[index];
        }
        set
        {
            if (index < Count)
            {
                items[index] = (object)value;
                return;
            }
            throw new System.ArgumentException(PdfNamedAction.b("CALJA@MK;HI<NP\\al)8MM)", 1));
        }
    }

    /// <summary>
    /// Walks the sorted list and gathers runs of consecutive items whose wze Y (vertical) or X
    /// differ by less than 3, then hands each run to MergeGroup. Example: wze Y values 10, 11.5, 20
    /// give the run {0,1}; index then becomes 3 and the loop ends.
    /// </summary>
    internal void SplitIntoGroups(bool vertical, SegmentSequence crossing)
    {
        SortBoth(vertical, crossing);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        int index = 1;
        while (index < Count)
        {
            group.Clear();
            do
            {
                Segment previous = this[index - 1];
                Segment current = this[index];
                bool aligned;
                if (vertical)
                {
                    PointF start = previous.wze();
                    aligned = Math.Abs(start.Y - current.wze().Y) < 3f;
                }
                else
                {
                    PointF start = previous.wze();
                    aligned = Math.Abs(start.X - current.wze().X) < 3f;
                }
                if (!aligned)
                {
                    break;
                }
                // Each aligned pair adds its left index, which the previous pair already added as
                // its right index, so the checks keep the run free of duplicates.
                if (!group.Contains((object)(index - 1)))
                {
                    group.Add((object)(index - 1));
                }
                if (!group.Contains((object)index))
                {
                    group.Add((object)index);
                }
                index++;
            }
            while (index != Count);
            // When the first pair of a pass is not aligned, group is empty here and MergeGroup
            // does nothing.
            MergeGroup(vertical, this, crossing, group, removed);
            index++;
        }
        // Removal waits until every run is processed, so the indexes stored by MergeGroup still
        // point at the right items while merging goes on.
        removed.Sort(ArrayUtil.hje());
        for (int i = 0; i < removed.Count; i++)
        {
            items.RemoveAt((int)removed[i]);
        }
    }

    /// <summary>
    /// Orders the run by wzk X (vertical) or wzj Y, then walks neighbours in that order. A pair
    /// whose wzf values pass ArrayUtil.hje and whose gap is small enough is combined into the
    /// second one's slot, and the first one's index is queued in removed.
    /// </summary>
    private void MergeGroup(bool vertical, SegmentSequence source, SegmentSequence crossing, ArrayList group, ArrayList removed)
    {
        float[] positions = new float[group.Count];
        if (vertical)
        {
            for (int i = 0; i < group.Count; i++)
            {
                positions[i] = source[(int)group[i]].wzk().X;
            }
        }
        else
        {
            for (int i = 0; i < group.Count; i++)
            {
                positions[i] = source[(int)group[i]].wzj().Y;
            }
        }
        // The returned values are read as positions within group, so the chain below visits run
        // members in the sequence hje gives.
        int[] order = ArrayUtil.hje(positions);
        int pos = 1;
        while (pos < group.Count)
        {
            do
            {
                Segment first = source[(int)group[order[pos - 1]]];
                Segment second = source[(int)group[order[pos]]];
                // gap is the smaller distance from second's wze coordinate to first's wze or wzg
                // coordinate, measured on X when vertical and on Y otherwise.
                float gap;
                if (vertical)
                {
                    PointF start = first.wze();
                    float startGap = Math.Abs(start.X - second.wze().X);
                    PointF end = first.wzg();
                    gap = Math.Min(startGap, Math.Abs(end.X - second.wze().X));
                }
                else
                {
                    PointF start = first.wze();
                    float startGap = Math.Abs(start.Y - second.wze().Y);
                    PointF end = first.wzg();
                    gap = Math.Min(startGap, Math.Abs(end.Y - second.wze().Y));
                }
                bool merge;
                if (!ArrayUtil.hje(first.wzf(), second.wzf()))
                {
                    merge = false;
                }
                else
                {
                    // Example: crossing width 1 and both wyz 0.5 give a GetCrossingWidth of 2 and
                    // a limit of 4, so a gap of 3.5 merges and a gap of 4 does not.
                    merge = gap < 2f * GetCrossingWidth(vertical, first, second, crossing);
                }
                if (!merge)
                {
                    break;
                }
                // Because the combined segment takes second's slot, it becomes first in the next
                // step, so a whole chain folds into its last member.
                source[(int)group[order[pos]]] = Segment.__n5feceb66ffc86f38d952786c(second, first);
                removed.Add((object)(int)group[order[pos - 1]]);
                pos++;
            }
            while (pos != group.Count);
            // After a refused pair, the next chain starts with that pair's second member.
            pos++;
        }
    }

    /// <summary>
    /// Sorts both lists across each other's direction, so GetCrossingWidth takes the first matching
    /// crossing segment in that sorted order.
    /// </summary>
    private void SortBoth(bool vertical, SegmentSequence crossing)
    {
        if (vertical)
        {
            SortHorizontally();
            crossing.SortVertically();
            return;
        }
        this.SortVertically();
        crossing.SortHorizontally();
    }

    /// <summary>
    /// Finds the first crossing segment whose wze coordinate lies between first's wzl (or wzd) end
    /// and second's wzk (or wzj) end, with its own wyz as slack on both sides. Adds that segment's
    /// wyz to the two segments' wyz; without a match only the two wyz count.
    /// </summary>
    private float GetCrossingWidth(bool vertical, Segment first, Segment second, SegmentSequence crossing)
    {
        float width = 0f;
        if (vertical)
        {
            for (int i = 0; i < crossing.Count; i++)
            {
                Segment segment = crossing[i];
                PointF start = segment.wze();
                if (start.X <= second.wzk().X + segment.wyz() && segment.wze().X >= first.wzl().X - segment.wyz())
                {
                    width = segment.wyz();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < crossing.Count; i++)
            {
                Segment segment = crossing[i];
                PointF start = segment.wze();
                if (start.Y <= first.wzd().Y + segment.wyz() && segment.wze().Y >= second.wzj().Y - segment.wyz())
                {
                    width = segment.wyz();
                    break;
                }
            }
        }
        // Example: no crossing match, with first wyz 0.4 and second wyz 0.6, returns 1.0.
        return width + first.wyz() + second.wyz();
    }

    /// <summary>
    /// Repeats passes over the sorted list until a pass merges nothing. Each pass combines
    /// neighbours that overlap along their run, match on wzf, and lie within half their summed wyz
    /// of each other across the run.
    /// </summary>
    internal void MergeAdjacent(bool vertical)
    {
        if (vertical)
        {
            SortHorizontally();
        }
        else
        {
            this.SortVertically();
        }
        bool merged;
        do
        {
            ArrayList mergedIndexes = new ArrayList();
            merged = false;
            // Going downward, the combined segment written to index-1 is read as current on the
            // next step, so one pass can fold several segments together.
            for (int index = Count - 1; index >= 1; index--)
            {
                bool canMerge = false;
                Segment current = this[index];
                Segment previous = this[index - 1];
                Segment combined = null;
                float gap = 0f;
                if (Overlaps(vertical, current, previous, current.wyz() + previous.wyz()))
                {
                    if (vertical)
                    {
                        // Example: both wyz 2 give a limit of 2; wze Y values 10 and 11.5 merge
                        // with gap 1.5 on a line at y 10.75.
                        if (ArrayUtil.hje(current.wzf(), previous.wzf()) && current.wze().Y - previous.wze().Y <= (current.wyz() + previous.wyz()) / 2f)
                        {
                            canMerge = true;
                            gap = current.wze().Y - previous.wze().Y;
                            float y = previous.wze().Y + gap / 2f;
                            PointF start = new PointF(Math.Min(current.wzk().X, previous.wzk().X), y);
                            combined = new Segment(start, new PointF(Math.Max(current.wzl().X, previous.wzl().X), y));
                        }
                    }
                    else
                    {
                        if (ArrayUtil.hje(current.wzf(), previous.wzf()) && current.wze().X - previous.wze().X <= (current.wyz() + previous.wyz()) / 2f)
                        {
                            canMerge = true;
                            gap = (current.wze().X - previous.wze().X) / 2f;
                            float x = previous.wze().X + gap;
                            PointF start = new PointF(x, Math.Min(current.wzj().Y, previous.wzj().Y));
                            combined = new Segment(start, new PointF(x, Math.Max(current.wzd().Y, previous.wzd().Y)));
                        }
                    }
                }
                if (canMerge)
                {
                    mergedIndexes.Add((object)index);
                    // The new wyz is the mean of both wyz plus gap; for the vertical example above
                    // that is 2 + 1.5 = 3.5.
                    combined.__n5feceb66ffc86f38d952786c((current.wyz() + previous.wyz()) / 2f + gap);
                    // The combined segment keeps the smaller hia and current's wzf.
                    combined.hib(Math.Min(current.hia(), previous.hia()));
                    combined.__n5feceb66ffc86f38d952786c(current.wzf());
                    this[index - 1] = combined;
                    merged = true;
                }
            }
            // Indexes were queued from high to low, so each RemoveAt leaves the lower indexes
            // still waiting to be removed pointing at the same items.
            for (int i = 0; i < mergedIndexes.Count; i++)
            {
                items.RemoveAt((int)mergedIndexes[i]);
            }
        }
        while (merged);
    }

    /// <summary>
    /// True when either end of second on the axis (wzk/wzl X when vertical, wzj/wzd Y otherwise)
    /// lies in first's span, widened by tolerance on each side. Example: first 0..10 with tolerance
    /// 1 gives -1..11; second 11..20 overlaps and 12..20 does not.
    /// </summary>
    private static bool Overlaps(bool vertical, Segment first, Segment second, float tolerance)
    {
        float low;
        float high;
        float secondStart;
        float secondEnd;
        if (vertical)
        {
            low = first.wzk().X - tolerance;
            high = first.wzl().X + tolerance;
            secondStart = second.wzk().X;
            secondEnd = second.wzl().X;
        }
        else
        {
            low = first.wzj().Y - tolerance;
            high = first.wzd().Y + tolerance;
            secondStart = second.wzj().Y;
            secondEnd = second.wzd().Y;
        }
        if (secondStart >= low && secondStart <= high)
        {
            return true;
        }
        if (secondEnd >= low)
        {
            return secondEnd <= high;
        }
        return false;
    }

    /// <summary>
    /// Draws each segment through its own method, then writes its index at the wzk X and wzj Y,
    /// shifted back by offset, in a 3-point font. A new font and brush are made for each segment.
    /// </summary>
    internal override void DrawLabels(Graphics graphics, PointF offset)
    {
        for (int index = 0; index < Count; index++)
        {
            this[index].__n5feceb66ffc86f38d952786c(graphics, offset);
            string label = index.ToString();
            Font font = new Font(PdfNamedAction.b("", 1), 3f);
            SolidBrush brush = new SolidBrush(Color.Black);
            float x = this[index].wzk().X - offset.X;
            PointF top = this[index].wzj();
            graphics.DrawString(label, font, (Brush)brush, x, top.Y - offset.Y);
        }
    }

    /// <summary>
    /// Calls wzc when wze has the larger X than wzg, or the same X with the larger Y, so every
    /// segment faces the same way before the wza comparer sorts the list.
    /// </summary>
    internal void SortVertically()
    {
        for (int index = 0; index < Count; index++)
        {
            PointF start = this[index].wze();
            if (start.X > this[index].wzg().X)
            {
                this[index].wzc();
            }
            else if (this[index].wze().X == this[index].wzg().X && this[index].wze().Y > this[index].wzg().Y)
            {
                this[index].wzc();
            }
        }
        items.Sort(Segment.wza());
    }

    /// <summary>
    /// Mirror of SortVertically: Y decides which way a segment faces, and X breaks ties.
    /// </summary>
    internal void SortHorizontally()
    {
        for (int index = 0; index < Count; index++)
        {
            PointF start = this[index].wze();
            if (start.Y > this[index].wzg().Y)
            {
                this[index].wzc();
            }
            else if (this[index].wze().Y == this[index].wzg().Y && this[index].wze().X > this[index].wzg().X)
            {
                this[index].wzc();
            }
        }
        items.Sort(Segment.__n5feceb66ffc86f38d952786c());
    }

    /// <summary>
    /// Duplicates, as judged by Segment.wyz, are ignored: they change neither the list, the hia
    /// bounds nor the owner.
    /// </summary>
    internal void AddSegment(Segment segment)
    {
        if (this.ContainsSegment(segment))
        {
            return;
        }
        items.Add((object)segment);
        minPosition = Math.Min(minPosition, segment.hia());
        maxPosition = Math.Max(maxPosition, segment.hia());
        if (hasOwner)
        {
            owner.__n5feceb66ffc86f38d952786c(segment);
        }
    }

    internal bool ContainsSegment(Segment segment)
    {
        for (int index = 0; index < Count; index++)
        {
            if (Segment.wyz(this[index], segment))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans from the end, so only the last matching entry is removed.
    /// </summary>
    internal bool RemoveSegment(Segment segment)
    {
        for (int index = Count - 1; index >= 0; index--)
        {
            if (Segment.wyz(this[index], segment))
            {
                items.RemoveAt(index);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes from this sequence one match for each segment of other, leaving other as it is, and
    /// returns true when at least one removal happened.
    /// </summary>
    internal bool ContainsAll(SegmentSequence other)
    {
        bool removedAny = false;
        for (int index = 0; index < other.Count; index++)
        {
            removedAny |= RemoveSegment(other[index]);
        }
        return removedAny;
    }
}
