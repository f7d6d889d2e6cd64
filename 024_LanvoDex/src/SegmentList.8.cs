/*
 * Holds a list of Segment objects and collapses near-duplicates in two ways. ResolveOverlaps
 * groups segments aligned within 3 units on the cross axis, then merges those that are close along
 * the run axis, using clearance taken from a second list. SplitItems repeatedly fuses adjacent
 * segments whose spans touch. Both first sort the list with SortVertically or SortByPosition,
 * which may call yui on a segment before the sort. AddItem tracks the range of hqx values and
 * forwards each accepted segment to an optional ItemHost, while the removal methods drop segments
 * that Segment.yuf reports as overlapping.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class SegmentList : Layout2
{
    /// <summary>
    /// Set only by the ItemHost constructor, so AddItem calls host only when one was supplied.
    /// </summary>
    private bool hasHost;
    private ItemHost host;
    /// <summary>
    /// The starting values are beyond any short range, so the first AddItem sets both to its hqx.
    /// For example, hqx 5 gives min 5 and max 5.
    /// </summary>
    private int maxPosition;
    private int minPosition;
    private ArrayList items;

    #region Constructor
    internal SegmentList()
    {
        maxPosition = -32768;
        minPosition = 32767;
        items = new ArrayList();
    }

    internal SegmentList(ItemHost itemHost)
    {
        maxPosition = -32768;
        minPosition = 32767;
        items = new ArrayList();
        host = itemHost;
        hasHost = true;
    }
    #endregion

    #region Indexer
    internal Segment this[int index]
    {
        get
        {
            return (Segment)items[index];
        }
        set
        {
            // Only indexes below Count get the ArgumentException here; a negative index reaches
            // ArrayList, which throws its own out-of-range exception.
            if (index < Count)
            {
                items[index] = value;
                return;
            }
            throw new ArgumentException(PdfNamedAction.b("=>h{qqKxsupv", 7));
        }
    }

    internal int Count
    {
        get
        {
            return items.Count;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Sorts both lists, then walks runs of neighbours. Their indexes collect in group, which
    /// MergeGroup consumes, and the indexes of absorbed segments are deleted at the end. For
    /// example, with horizontal set and yuk Y values 10, 11 and 20, the run {0,1} is found, index 2
    /// breaks the run, and index becomes 3, ending the loop.
    /// </summary>
    internal void ResolveOverlaps(bool horizontal, SegmentList other)
    {
        SortWith(horizontal, other);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        int index = 1;
        while (index < Count)
        {
            group.Clear();
            while (true)
            {
                Segment previous = this[index - 1];
                Segment current = this[index];
                bool aligned;
                if (horizontal)
                {
                    aligned = Math.Abs(previous.yuk().Y - current.yuk().Y) < 3f;
                }
                else
                {
                    aligned = Math.Abs(previous.yuk().X - current.yuk().X) < 3f;
                }
                // On an unaligned first pair, group stays empty and MergeGroup does nothing
                // because its loops never run.
                if (!aligned)
                {
                    break;
                }
                if (!group.Contains(index - 1))
                {
                    group.Add(index - 1);
                }
                if (!group.Contains(index))
                {
                    group.Add(index);
                }
                index++;
                // The inner loop stops at the end of the list; the outer index++ then pushes index
                // past Count, ending the outer loop.
                if (index == Count)
                {
                    break;
                }
            }
            MergeGroup(horizontal, this, other, group, removed);
            index++;
        }
        // Deletion waits until every run is merged, because removing earlier would shift the
        // indexes still held in group.
        removed.Sort(Ordering.hsb());
        for (int i = 0; i < removed.Count; i++)
        {
            items.RemoveAt((int)removed[i]);
        }
    }

    /// <summary>
    /// Orders the group by a key along the run axis: yuq X when horizontal, yup Y otherwise.
    /// Ordering.hsb(keys) supplies the visiting order as positions in group. Each merge writes the
    /// combined segment into the later slot and queues the earlier slot in removed, so a chain of
    /// merges builds up in the last member of the chain.
    /// </summary>
    private void MergeGroup(bool horizontal, SegmentList target, SegmentList others, ArrayList group, ArrayList removed)
    {
        float[] keys = new float[group.Count];
        if (horizontal)
        {
            for (int i = 0; i < group.Count; i++)
            {
                keys[i] = target[(int)group[i]].yuq().X;
            }
        }
        else
        {
            for (int i = 0; i < group.Count; i++)
            {
                keys[i] = target[(int)group[i]].yup().Y;
            }
        }
        int[] order = Ordering.hsb(keys);
        int position = 1;
        while (position < group.Count)
        {
            while (true)
            {
                Segment first = target[(int)group[order[position - 1]]];
                Segment second = target[(int)group[order[position]]];
                float gap;
                if (horizontal)
                {
                    // The gap is the smaller distance from second's yuk to either first's yuk or
                    // first's yum.
                    gap = Math.Min(Math.Abs(first.yuk().X - second.yuk().X), Math.Abs(first.yum().X - second.yuk().X));
                }
                else
                {
                    gap = Math.Min(Math.Abs(first.yuk().Y - second.yuk().Y), Math.Abs(first.yum().Y - second.yuk().Y));
                }
                // With a clearance of 1.5, the threshold is 3, so a gap of 2 merges and a gap of 3
                // does not.
                bool merge = Ordering.hsb(first.yul(), second.yul()) && gap < 2f * GetClearance(horizontal, first, second, others);
                if (!merge)
                {
                    break;
                }
                target[(int)group[order[position]]] = Segment.__n5feceb66ffc86f38d952786c(second, first);
                removed.Add((int)group[order[position - 1]]);
                position++;
                if (position == group.Count)
                {
                    break;
                }
            }
            position++;
        }
    }

    /// <summary>
    /// The two lists are always sorted on opposite keys: SortVertically for this list when
    /// horizontal, SortByPosition for the other.
    /// </summary>
    private void SortWith(bool horizontal, SegmentList other)
    {
        if (horizontal)
        {
            SortVertically();
            other.SortByPosition();
            return;
        }
        SortByPosition();
        other.SortVertically();
    }

    /// <summary>
    /// The result is the yuf of both segments plus the yuf of the first crossing segment whose yuk
    /// coordinate lies between the pair, widened by that crossing's own yuf. For example, yuf
    /// values of 1 and 1 plus a crossing of 0.5 give 2.5, and with no crossing the result is 2.
    /// </summary>
    private float GetClearance(bool horizontal, Segment first, Segment second, SegmentList others)
    {
        float extra = 0f;
        if (horizontal)
        {
            for (int i = 0; i < others.Count; i++)
            {
                Segment crossing = others[i];
                float x = crossing.yuk().X;
                if (x <= second.yuq().X + crossing.yuf() && x >= first.yur().X - crossing.yuf())
                {
                    extra = crossing.yuf();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < others.Count; i++)
            {
                Segment crossing = others[i];
                float y = crossing.yuk().Y;
                if (y <= first.yuj().Y + crossing.yuf() && y >= second.yup().Y - crossing.yuf())
                {
                    extra = crossing.yuf();
                    break;
                }
            }
        }
        return extra + first.yuf() + second.yuf();
    }

    /// <summary>
    /// Each pass walks the list from the end and folds upper into the slot of lower. Passes repeat
    /// until one makes no merge, so chains longer than two are absorbed over several passes.
    /// </summary>
    internal void SplitItems(bool horizontal)
    {
        if (horizontal)
        {
            SortVertically();
        }
        else
        {
            SortByPosition();
        }
        bool changed;
        do
        {
            ArrayList merged = new ArrayList();
            changed = false;
            // Indexes are recorded in descending order, so removing them in the same order keeps
            // the indexes not yet removed valid.
            for (int index = Count - 1; index >= 1; index--)
            {
                bool joined = false;
                Segment upper = this[index];
                Segment lower = this[index - 1];
                Segment combined = null;
                float offset = 0f;
                if (RangesTouch(horizontal, upper, lower, upper.yuf() + lower.yuf()))
                {
                    if (horizontal)
                    {
                        if (Ordering.hsb(upper.yul(), lower.yul()) && upper.yuk().Y - lower.yuk().Y <= (upper.yuf() + lower.yuf()) / 2f)
                        {
                            joined = true;
                            // When horizontal, offset is the full difference. For lower Y 10,
                            // upper Y 11 and yuf 2 each, 1 ≤ 2, so y is 10.5 and the width set
                            // below is 2 + 1 = 3.
                            offset = upper.yuk().Y - lower.yuk().Y;
                            float y = lower.yuk().Y + offset / 2f;
                            PointF start = new PointF(Math.Min(upper.yuq().X, lower.yuq().X), y);
                            combined = new Segment(start, new PointF(Math.Max(upper.yur().X, lower.yur().X), y));
                        }
                    }
                    else
                    {
                        if (Ordering.hsb(upper.yul(), lower.yul()) && upper.yuk().X - lower.yuk().X <= (upper.yuf() + lower.yuf()) / 2f)
                        {
                            joined = true;
                            // When vertical, offset is already halved, so the width set below adds
                            // only half the X difference.
                            offset = (upper.yuk().X - lower.yuk().X) / 2f;
                            float x = lower.yuk().X + offset;
                            PointF start = new PointF(x, Math.Min(upper.yup().Y, lower.yup().Y));
                            combined = new Segment(start, new PointF(x, Math.Max(upper.yuj().Y, lower.yuj().Y)));
                        }
                    }
                }
                if (joined)
                {
                    merged.Add(index);
                    combined.__n5feceb66ffc86f38d952786c((upper.yuf() + lower.yuf()) / 2f + offset);
                    combined.hqy(Math.Min(upper.hqx(), lower.hqx()));
                    combined.__n5feceb66ffc86f38d952786c(upper.yul());
                    // Writing into index-1 lets the next step of the loop compare the combined
                    // segment with its lower neighbour.
                    this[index - 1] = combined;
                    changed = true;
                }
            }
            for (int i = 0; i < merged.Count; i++)
            {
                items.RemoveAt((int)merged[i]);
            }
        }
        while (changed);
    }

    /// <summary>
    /// Widens first's span by tolerance on both sides and reports whether second's start or end
    /// falls inside. Only those two endpoints are tested, so a second span that extends past both
    /// widened ends returns false.
    /// </summary>
    private static bool RangesTouch(bool horizontal, Segment first, Segment second, float tolerance)
    {
        float low;
        float high;
        float start;
        float end;
        if (horizontal)
        {
            low = first.yuq().X - tolerance;
            high = first.yur().X + tolerance;
            start = second.yuq().X;
            end = second.yur().X;
        }
        else
        {
            low = first.yup().Y - tolerance;
            high = first.yuj().Y + tolerance;
            start = second.yup().Y;
            end = second.yuj().Y;
        }
        if (start >= low && start <= high)
        {
            return true;
        }
        return end >= low && end <= high;
    }

    /// <summary>
    /// Each segment draws itself, then its list index is written at its yuq X and yup Y, shifted by
    /// offset.
    /// </summary>
    internal override void Draw(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            Font font = new Font(PdfNamedAction.b("", 17), 3f);
            SolidBrush brush = new SolidBrush(Color.Black);
            float x = this[i].yuq().X - offset.X;
            graphics.DrawString(i.ToString(), font, brush, x, this[i].yup().Y - offset.Y);
        }
    }

    /// <summary>
    /// Before sorting with the Segment.yug comparer, calls yui on segments whose yuk comes after
    /// yum in X-then-Y order. Segments whose endpoints are equal are left as they are.
    /// </summary>
    internal void SortByPosition()
    {
        for (int i = 0; i < Count; i++)
        {
            PointF start = this[i].yuk();
            PointF end = this[i].yum();
            if (start.X > end.X)
            {
                this[i].yui();
            }
            else if (start.X == end.X && start.Y > end.Y)
            {
                this[i].yui();
            }
        }
        items.Sort(Segment.yug());
    }

    /// <summary>
    /// Mirrors SortByPosition with the Y coordinate compared first and the other comparer from
    /// Segment.
    /// </summary>
    internal void SortVertically()
    {
        for (int i = 0; i < Count; i++)
        {
            PointF start = this[i].yuk();
            PointF end = this[i].yum();
            if (start.Y > end.Y)
            {
                this[i].yui();
            }
            else if (start.Y == end.Y && start.X > end.X)
            {
                this[i].yui();
            }
        }
        items.Sort(Segment.__n5feceb66ffc86f38d952786c());
    }

    /// <summary>
    /// Silently ignores a segment that overlaps one already held, so neither the range nor the host
    /// sees it.
    /// </summary>
    internal void AddItem(Segment segment)
    {
        if (HasOverlapWith(segment))
        {
            return;
        }
        items.Add(segment);
        minPosition = Math.Min(minPosition, segment.hqx());
        maxPosition = Math.Max(maxPosition, segment.hqx());
        if (hasHost)
        {
            host.__n5feceb66ffc86f38d952786c(segment);
        }
    }

    internal bool HasOverlapWith(Segment segment)
    {
        for (int i = 0; i < Count; i++)
        {
            if (Segment.yuf(this[i], segment))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans from the end and removes at most one match, the one with the highest index.
    /// </summary>
    internal bool RemoveOverlapping(Segment segment)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            if (Segment.yuf(this[i], segment))
            {
                items.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes items from this list, not from other. Using |= keeps the loop going after a true
    /// result, so each of other's segments gets its removal attempt.
    /// </summary>
    internal bool IntersectsWith(SegmentList other)
    {
        bool result = false;
        for (int i = 0; i < other.Count; i++)
        {
            result |= RemoveOverlapping(other[i]);
        }
        return result;
    }
    #endregion
}
