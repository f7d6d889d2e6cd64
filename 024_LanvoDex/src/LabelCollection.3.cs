/*
 * Keeps a list of BoundingBox items in an ArrayList, sorts them along X or Y, merges neighbouring
 * boxes that lie close together, and adds or removes boxes with equality checks. ResolveOverlaps
 * sorts this collection and a second one on opposite axes, then cuts this one into runs of aligned
 * boxes. It merges within each run, using spacing taken partly from the second collection, and
 * deletes absorbed entries only at the end. ArrangeLevels folds adjacent pairs into combined
 * boxes, pass after pass, until a pass changes nothing. Throughout, the vertical flag picks which
 * coordinate is compared.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Actions;

internal class LabelCollection : LayoutElement2
{
    /// <summary>
    /// Set only by the constructor that receives a sink, so AddItem never touches sink when it is
    /// null.
    /// </summary>
    private bool hasSink;
    private IBoxSink sink;
    /// <summary>
    /// maxLevel and minLevel start at opposite extremes, so the first added box's hof() replaces
    /// both through Math.Max and Math.Min.
    /// </summary>
    private int maxLevel;
    private int minLevel;
    private ArrayList items;

    internal LabelCollection()
    {
        maxLevel = short.MinValue;
        minLevel = short.MaxValue;
        items = new ArrayList();
    }
    internal LabelCollection(IBoxSink boxSink)
    {
        maxLevel = short.MinValue;
        minLevel = short.MaxValue;
        items = new ArrayList();
        sink = boxSink;
        hasSink = true;
    }
    internal BoundingBox this[int index]
    {
        get
        {
            return (BoundingBox)items[index];
        }
        set
        {
            // Only indexes at or past Count are caught here; a negative index reaches the
            // ArrayList, which throws ArgumentOutOfRangeException. Assigning through the indexer
            // does not update the level range or notify the sink.
            if (index >= Count) throw new ArgumentException(PdfNamedAction.b("\u0869\u08e5\u0959\u0821\u089b\u083d\u0843\u086f\u0917\u096b\u0975\u0969\u096b\u0901\u08e9\u0969", 2));
            items[index] = value;
        }
    }
    internal void ResolveOverlaps(bool vertical, LabelCollection other)
    {
        SortPair(vertical, other);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        // Each outer pass grows one run of consecutive boxes whose xmf() coordinate differs from
        // the previous box by less than 3. For example, vertical with Y values 10, 11.5, 12, 20
        // gives differences 1.5 and 0.5, so the run is {0,1,2}; 20 minus 12 is 8, which ends it.
        int i = 1;
        while (i < Count)
        {
            group.Clear();
            while (true)
            {
                BoundingBox previous = this[i - 1];
                BoundingBox current = this[i];
                bool aligned;
                if (vertical)
                    aligned = Math.Abs(previous.xmf().Y - current.xmf().Y) < 3f;
                else
                    aligned = Math.Abs(previous.xmf().X - current.xmf().X) < 3f;
                if (!aligned)
                    break;
                // The Contains checks stop the shared index from entering twice, because index i-1
                // was already added as i in the previous step.
                if (!group.Contains(i - 1))
                    group.Add(i - 1);
                if (!group.Contains(i))
                    group.Add(i);
                i++;
                if (i == Count)
                    break;
            }
            // Reached even when the first pair was not aligned; an empty group makes MergeGroup's
            // loops run zero times.
            MergeGroup(vertical, this, other, group, removed);
            i++;
        }
        // Removal waits until every group is merged, so the indices stored in groups still name
        // the same boxes during merging.
        removed.Sort(OrderingHelper.hpj());
        for (int j = 0; j < removed.Count; j++)
        {
            items.RemoveAt((int)removed[j]);
        }
    }
    private void MergeGroup(bool vertical, LabelCollection target, LabelCollection other, ArrayList group, ArrayList removed)
    {
        // positions holds one coordinate per group member, and order indexes into group, not
        // directly into target.
        float[] positions = new float[group.Count];
        if (vertical)
        {
            for (int k = 0; k < group.Count; k++)
                positions[k] = target[(int)group[k]].xml().X;
        }
        else
        {
            for (int k = 0; k < group.Count; k++)
                positions[k] = target[(int)group[k]].xmk().Y;
        }
        int[] order = OrderingHelper.hpj(positions);
        int n = 1;
        while (n < group.Count)
        {
            while (true)
            {
                BoundingBox first = target[(int)group[order[n - 1]]];
                BoundingBox second = target[(int)group[order[n]]];
                float distance;
                if (vertical)
                    distance = Math.Min(Math.Abs(first.xmf().X - second.xmf().X), Math.Abs(first.xmh().X - second.xmf().X));
                else
                    distance = Math.Min(Math.Abs(first.xmf().Y - second.xmf().Y), Math.Abs(first.xmh().Y - second.xmf().Y));
                // For example, if both boxes have xma() of 1 and GetGap finds no box in other, the
                // gap is 2, so boxes closer than 4 merge.
                bool merge = OrderingHelper.hpj(first.xmg(), second.xmg()) && distance < 2f * GetGap(vertical, first, second, other);
                if (!merge)
                    break;
                // The merged box replaces the second, so it becomes first in the next comparison
                // and lets a chain of close boxes collapse into one; the first's index is queued
                // for deletion.
                target[(int)group[order[n]]] = BoundingBox.__n5feceb66ffc86f38d952786c(second, first);
                removed.Add((int)group[order[n - 1]]);
                n++;
                if (n == group.Count)
                    break;
            }
            n++;
        }
    }
    private void SortPair(bool vertical, LabelCollection other)
    {
        if (vertical)
        {
            SortByY();
            other.SortByX();
            return;
        }
        SortByX();
        other.SortByY();
    }
    private float GetGap(bool vertical, BoundingBox first, BoundingBox second, LabelCollection other)
    {
        float gap = 0f;
        if (vertical)
        {
            for (int k = 0; k < other.Count; k++)
            {
                BoundingBox box = other[k];
                // Takes the xma() of the first box in other whose xmf() falls between the two
                // boxes, widened by that box's own xma(). The match depends on the order SortPair
                // gave other.
                if (box.xmf().X <= second.xml().X + box.xma() && box.xmf().X >= first.xmm().X - box.xma())
                {
                    gap = box.xma();
                    break;
                }
            }
        }
        else
        {
            for (int k = 0; k < other.Count; k++)
            {
                BoundingBox box = other[k];
                if (box.xmf().Y <= first.xme().Y + box.xma() && box.xmf().Y >= second.xmk().Y - box.xma())
                {
                    gap = box.xma();
                    break;
                }
            }
        }
        // With no matching box in other, gap stays 0 and only the two boxes' own xma() values
        // count.
        return gap + first.xma() + second.xma();
    }
    internal void ArrangeLevels(bool vertical)
    {
        if (vertical)
            SortByY();
        else
            SortByX();
        bool changed;
        do
        {
            ArrayList merged = new ArrayList();
            changed = false;
            // Walking backward puts indices into merged in descending order, so each RemoveAt
            // leaves the smaller indices still queued valid. A combined box written to c-1 is
            // compared again with c-2 in the same pass.
            for (int c = Count - 1; c >= 1; c--)
            {
                bool combine = false;
                BoundingBox current = this[c];
                BoundingBox previous = this[c - 1];
                BoundingBox combined = null;
                float offset = 0f;
                if (RangesOverlap(vertical, current, previous, current.xma() + previous.xma()))
                {
                    if (vertical)
                    {
                        // Worked example: previous Y 10, current Y 12, both xma() 3. The
                        // difference 2 is at most (3+3)/2, so offset is 2 and the new line sits at
                        // Y 11, spanning the widest X extent of the pair. The value passed below
                        // is 3 + 2 = 5.
                        if (OrderingHelper.hpj(current.xmg(), previous.xmg()) && current.xmf().Y - previous.xmf().Y <= (current.xma() + previous.xma()) / 2f)
                        {
                            combine = true;
                            offset = current.xmf().Y - previous.xmf().Y;
                            float y = previous.xmf().Y + offset / 2f;
                            combined = new BoundingBox(new PointF(Math.Min(current.xml().X, previous.xml().X), y), new PointF(Math.Max(current.xmm().X, previous.xmm().X), y));
                        }
                    }
                    else
                    {
                        if (OrderingHelper.hpj(current.xmg(), previous.xmg()) && current.xmf().X - previous.xmf().X <= (current.xma() + previous.xma()) / 2f)
                        {
                            combine = true;
                            // Here offset is half the X difference, and the combined box is a
                            // vertical line at the midpoint covering both boxes' Y extent.
                            offset = (current.xmf().X - previous.xmf().X) / 2f;
                            float x = previous.xmf().X + offset;
                            combined = new BoundingBox(new PointF(x, Math.Min(current.xmk().Y, previous.xmk().Y)), new PointF(x, Math.Max(current.xme().Y, previous.xme().Y)));
                        }
                    }
                }
                if (combine)
                {
                    merged.Add(c);
                    combined.__n5feceb66ffc86f38d952786c((current.xma() + previous.xma()) / 2f + offset);
                    // The combined box takes the lower hof() of the pair and the current box's
                    // xmg().
                    combined.hog(Math.Min(current.hof(), previous.hof()));
                    combined.__n5feceb66ffc86f38d952786c(current.xmg());
                    this[c - 1] = combined;
                    changed = true;
                }
            }
            for (int m = 0; m < merged.Count; m++)
            {
                items.RemoveAt((int)merged[m]);
            }
        }
        while (changed);
    }
    private static bool RangesOverlap(bool vertical, BoundingBox first, BoundingBox second, float margin)
    {
        float low, high, start, end;
        if (vertical)
        {
            low = first.xml().X - margin;
            high = first.xmm().X + margin;
            start = second.xml().X;
            end = second.xmm().X;
        }
        else
        {
            low = first.xmk().Y - margin;
            high = first.xme().Y + margin;
            start = second.xmk().Y;
            end = second.xme().Y;
        }
        // Only second's endpoints are tested against first's range widened by margin on each side.
        // For example, first spans 10 to 20 with margin 4, giving 6 to 24, and second starting at
        // 22 counts as overlapping.
        if (start >= low && start <= high)
            return true;
        if (end >= low)
            return end <= high;
        return false;
    }
    internal override void DrawLabels(Graphics graphics, PointF origin)
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, origin);
            // Each box's index is written as text at its xml().X and xmk().Y, shifted by origin.
            graphics.DrawString(i.ToString(), new Font(PdfNamedAction.b("", 16), 3f), new SolidBrush(Color.Black), this[i].xml().X - origin.X, this[i].xmk().Y - origin.Y);
        }
    }
    internal void SortByX()
    {
        for (int i = 0; i < Count; i++)
        {
            // Calls xmd() on boxes whose xmf() has the greater X, or equal X and greater Y, before
            // sorting with the xmb() comparer.
            if (this[i].xmf().X > this[i].xmh().X)
                this[i].xmd();
            else if (this[i].xmf().X == this[i].xmh().X && this[i].xmf().Y > this[i].xmh().Y)
                this[i].xmd();
        }
        items.Sort(BoundingBox.xmb());
    }
    internal void SortByY()
    {
        for (int i = 0; i < Count; i++)
        {
            // Same pass as SortByX with axes swapped: Y is compared first, and X breaks ties.
            if (this[i].xmf().Y > this[i].xmh().Y)
                this[i].xmd();
            else if (this[i].xmf().Y == this[i].xmh().Y && this[i].xmf().X > this[i].xmh().X)
                this[i].xmd();
        }
        items.Sort(BoundingBox.__n5feceb66ffc86f38d952786c());
    }
    internal void AddItem(BoundingBox box)
    {
        // Duplicates are judged by BoundingBox.xma, so an equal box is silently ignored and the
        // sink is not notified.
        if (ContainsItem(box))
            return;
        items.Add(box);
        minLevel = Math.Min(minLevel, box.hof());
        maxLevel = Math.Max(maxLevel, box.hof());
        if (hasSink)
            sink.__n5feceb66ffc86f38d952786c(box);
    }
    internal bool ContainsItem(BoundingBox box)
    {
        for (int i = 0; i < Count; i++)
        {
            if (BoundingBox.xma(this[i], box))
                return true;
        }
        return false;
    }
    internal bool RemoveItem(BoundingBox box)
    {
        // Scans from the end and removes only the last matching box.
        for (int i = Count - 1; i >= 0; i--)
        {
            if (BoundingBox.xma(this[i], box))
            {
                items.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
    internal bool Intersects(LabelCollection other)
    {
        bool removedAny = false;
        for (int i = 0; i < other.Count; i++)
        {
            // Uses |= rather than ||, so every box in other is tried even after one removal
            // succeeds.
            removedAny |= RemoveItem(other[i]);
        }
        return removedAny;
    }
    internal int Count
    {
        get
        {
            return items.Count;
        }
    }
}
