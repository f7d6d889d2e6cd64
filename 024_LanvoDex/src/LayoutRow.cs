/*
 * Keeps an ordered list of Box items and combines neighbouring boxes along one axis. Layout sorts
 * the row, then repeatedly fuses adjacent overlapping boxes until a full pass makes no change.
 * AlignEntries sorts this row along one axis and a reference row along the other. It then fuses
 * boxes within runs of aligned entries, using spacing taken from the reference row. Both methods
 * remove merged-away slots only after their merge loops, so indices stay valid while they run.
 * AddItem tracks the smallest and largest hjr() seen and can forward each new item to a host.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LayoutRow : LayoutBase
{
    internal LayoutRow()
    {
        // adco and adcp start at opposite extremes, so the first AddItem replaces both with that
        // item's hjr().
        this.adco = -32768;
        this.adcp = 0x7fff;
        this.adcq = new ArrayList();
    }

    internal LayoutRow(ItemHost host)
    {
        this.adco = -32768;
        this.adcp = 0x7fff;
        this.adcq = new ArrayList();
        this.adcn = host;
        // Only this constructor sets adcm, which makes AddItem forward new items to the host.
        this.adcm = true;
    }

    internal Box this[int index]
    {
        // The 'as' cast yields null if a slot holds something other than a Box.
        get => (this.adcq[index] as Box);
        set
        {
            // Only indices past the end are checked here; a negative index is left to ArrayList,
            // which throws ArgumentOutOfRangeException.
            if (index >= this.Count)
            {
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("UUU0u#m", 0x10));
            }
            this.adcq[index] = value;
        }
    }

    internal int Count =>
        this.adcq.Count;

    internal void AlignEntries(bool vertical, LayoutRow reference)
    {
        // Sorting first makes aligned boxes adjacent, so each run can be found by comparing
        // neighbours only.
        this.SortPair(vertical, reference);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        int index = 1;
        while (index < this.Count)
        {
            group.Clear();
            // Extends the current run while each neighbour's xhp() is within 3 units on the
            // compared coordinate. For example, Y values 10, 11.5 and 13 form one run, and 20 ends
            // it.
            do
            {
                Box previous = this[index - 1];
                Box current = this[index];
                bool aligned;
                if (vertical)
                {
                    aligned = Math.Abs((float) (previous.xhp().Y - current.xhp().Y)) < 3f;
                }
                else
                {
                    aligned = Math.Abs((float) (previous.xhp().X - current.xhp().X)) < 3f;
                }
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
            }
            while (index != this.Count);
            // Called even when the run is empty; MergeEntries then does nothing.
            this.MergeEntries(vertical, this, reference, group, removed);
            index++;
        }
        // Indices are collected across all runs and removed only at the end, so indices used by
        // later runs still point at the same boxes.
        removed.Sort(SortHelper.hkv());
        int num = 0;
        while (num < removed.Count)
        {
            this.adcq.RemoveAt((int) removed[num]);
            num++;
        }
    }

    /// <summary>
    /// Orders the run's boxes by their far coordinate, using xhv().X or xhu().Y. It then walks
    /// consecutive pairs in that order. A merged box is written into the later slot, so it becomes
    /// 'previous' for the next pair and merges can chain. The earlier slot's index is queued in
    /// removed.
    /// </summary>
    private void MergeEntries(bool vertical, LayoutRow source, LayoutRow reference, ArrayList indices, ArrayList removed)
    {
        float[] endValues = new float[indices.Count];
        for (int i = 0; i < indices.Count; i++)
        {
            if (vertical)
            {
                endValues[i] = source[(int) indices[i]].xhv().X;
            }
            else
            {
                endValues[i] = source[(int) indices[i]].xhu().Y;
            }
        }
        int[] order = SortHelper.hkv(endValues);
        for (int index = 1; index < indices.Count; index++)
        {
            Box previous = source[(int) indices[order[index - 1]]];
            Box current = source[(int) indices[order[index]]];
            float distance;
            if (vertical)
            {
                // The distance is the smaller of two gaps to current's xhp(): one measured from
                // previous's xhp() and one from previous's xhr().
                distance = Math.Min(Math.Abs((float) (previous.xhp().X - current.xhp().X)), Math.Abs((float) (previous.xhr().X - current.xhp().X)));
            }
            else
            {
                distance = Math.Min(Math.Abs((float) (previous.xhp().Y - current.xhp().Y)), Math.Abs((float) (previous.xhr().Y - current.xhp().Y)));
            }
            // A pair merges only if the two boxes' xhq() values pass SortHelper.hkv and the
            // distance is under twice GetGap. For example, a gap of 4.5 allows a distance up to 9.
            bool merge = SortHelper.hkv(previous.xhq(), current.xhq()) && (distance < (2f * this.GetGap(vertical, previous, current, reference)));
            if (merge)
            {
                source[(int) indices[order[index]]] = Box.__n5feceb66ffc86f38d952786c(current, previous);
                removed.Add((int) indices[order[index - 1]]);
            }
        }
    }

    private void SortPair(bool vertical, LayoutRow other)
    {
        if (vertical)
        {
            this.SortVertically();
            other.SortHorizontally();
        }
        else
        {
            this.SortHorizontally();
            other.SortVertically();
        }
    }

    /// <summary>
    /// Finds the first reference box whose xhp() lies between the two boxes' facing edges, with the
    /// range widened by that box's own xhk(). Its xhk() becomes the base gap, or 0 if none matches.
    /// The result adds both boxes' xhk(). For example, 2 + 1 + 1.5 gives 4.5.
    /// </summary>
    private float GetGap(bool vertical, Box first, Box second, LayoutRow reference)
    {
        float gap = 0f;
        if (vertical)
        {
            for (int i = 0; i < reference.Count; i++)
            {
                Box box = reference[i];
                if ((box.xhp().X <= (second.xhv().X + box.xhk())) && (box.xhp().X >= (first.xhw().X - box.xhk())))
                {
                    gap = box.xhk();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < reference.Count; i++)
            {
                Box box = reference[i];
                if ((box.xhp().Y <= (first.xho().Y + box.xhk())) && (box.xhp().Y >= (second.xhu().Y - box.xhk())))
                {
                    gap = box.xhk();
                    break;
                }
            }
        }
        return gap + first.xhk() + second.xhk();
    }

    internal void Layout(bool vertical)
    {
        if (vertical)
        {
            this.SortVertically();
        }
        else
        {
            this.SortHorizontally();
        }
        bool merged;
        do
        {
            ArrayList list = new ArrayList();
            merged = false;
            // Walks from the end so that merged boxes land in the lower slot and can merge again
            // with the next lower neighbour in the same pass.
            for (int index = this.Count - 1; index >= 1; index--)
            {
                Box current = this[index];
                Box previous = this[index - 1];
                Box combined = null;
                float offset = 0f;
                if (!Overlaps(vertical, current, previous, current.xhk() + previous.xhk()) || !SortHelper.hkv(current.xhq(), previous.xhq()))
                {
                    continue;
                }
                // With both xhk() values at 2, halfWidth is 2. Vertically, Y values 8 and 10
                // differ by 2 ≤ 2, so offset is 2, the merged line sits at y 9, and the new box
                // gets 2 + 2 = 4.
                float halfWidth = (current.xhk() + previous.xhk()) / 2f;
                if (vertical)
                {
                    if ((current.xhp().Y - previous.xhp().Y) <= halfWidth)
                    {
                        offset = current.xhp().Y - previous.xhp().Y;
                        float y = previous.xhp().Y + (offset / 2f);
                        PointF start = new PointF(Math.Min(current.xhv().X, previous.xhv().X), y);
                        PointF end = new PointF(Math.Max(current.xhw().X, previous.xhw().X), y);
                        combined = new Box(start, end);
                    }
                }
                else
                {
                    if ((current.xhp().X - previous.xhp().X) <= halfWidth)
                    {
                        // Horizontally, offset is already halved, so the X gap 8 to 10 gives
                        // offset 1, x 9 and a value of 3.
                        offset = (current.xhp().X - previous.xhp().X) / 2f;
                        float x = previous.xhp().X + offset;
                        PointF start = new PointF(x, Math.Min(current.xhu().Y, previous.xhu().Y));
                        PointF end = new PointF(x, Math.Max(current.xho().Y, previous.xho().Y));
                        combined = new Box(start, end);
                    }
                }
                if (combined != null)
                {
                    list.Add(index);
                    combined.__n5feceb66ffc86f38d952786c(halfWidth + offset);
                    combined.hjs(Math.Min(current.hjr(), previous.hjr()));
                    combined.__n5feceb66ffc86f38d952786c(current.xhq());
                    this[index - 1] = combined;
                    merged = true;
                }
            }
            int num2 = 0;
            // The list was filled in descending index order, so removing its entries in order
            // never shifts an index still waiting to be removed.
            while (num2 < list.Count)
            {
                this.adcq.RemoveAt((int) list[num2]);
                num2++;
            }
        }
        while (merged);
    }

    /// <summary>
    /// Widens first's span by tolerance on both sides. It returns true when either endpoint of
    /// second's span falls inside that widened span.
    /// </summary>
    private static bool Overlaps(bool vertical, Box first, Box second, float tolerance)
    {
        float min;
        float max;
        float start;
        float end;
        if (vertical)
        {
            min = first.xhv().X - tolerance;
            max = first.xhw().X + tolerance;
            start = second.xhv().X;
            end = second.xhw().X;
        }
        else
        {
            min = first.xhu().Y - tolerance;
            max = first.xho().Y + tolerance;
            start = second.xhu().Y;
            end = second.xho().Y;
        }
        if ((start >= min) && (start <= max))
        {
            return true;
        }
        return (end >= min) && (end <= max);
    }

    internal override void Draw(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < this.Count; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            PointF xhv = this[i].xhv();
            float x = xhv.X - offset.X;
            PointF xhu = this[i].xhu();
            // Labels each box with its position in the list at its xhv().X and xhu().Y, shifted by
            // the same offset used for drawing the box.
            graphics.DrawString(i.ToString(), new Font(LanvoDex.Actions.PdfNamedAction.b("HHHH]Js", 0xc), (float) 3f), new SolidBrush(Color.Black), (float) x, (float) (xhu.Y - offset.Y));
        }
    }

    internal void SortHorizontally()
    {
        // Any box whose xhp() is past its xhr() on X, or on the same X with a larger Y, gets xhn()
        // before the row is sorted with Box.xhl().
        for (int i = 0; i < this.Count; i++)
        {
            PointF start = this[i].xhp();
            if (start.X > this[i].xhr().X)
            {
                this[i].xhn();
                continue;
            }
            start = this[i].xhp();
            if ((start.X == this[i].xhr().X) && (this[i].xhp().Y > this[i].xhr().Y))
            {
                this[i].xhn();
            }
        }
        this.adcq.Sort(Box.xhl());
    }

    internal void SortVertically()
    {
        // This is the same step with the axes swapped: Y is compared first and X breaks ties, then
        // the row is sorted with the comparer from Box.__n5feceb66ffc86f38d952786c().
        for (int i = 0; i < this.Count; i++)
        {
            PointF start = this[i].xhp();
            if (start.Y > this[i].xhr().Y)
            {
                this[i].xhn();
                continue;
            }
            start = this[i].xhp();
            if ((start.Y == this[i].xhr().Y) && (this[i].xhp().X > this[i].xhr().X))
            {
                this[i].xhn();
            }
        }
        this.adcq.Sort(Box.__n5feceb66ffc86f38d952786c());
    }

    internal void AddItem(Box item)
    {
        // Duplicates are judged with Box.xhk, so a box that compares equal to an existing entry is
        // ignored and does not affect the hjr() range or the host.
        if (this.Contains(item))
        {
            return;
        }
        this.adcq.Add(item);
        this.adcp = Math.Min(this.adcp, item.hjr());
        this.adco = Math.Max(this.adco, item.hjr());
        if (this.adcm)
        {
            this.adcn.__n5feceb66ffc86f38d952786c(item);
        }
    }

    internal bool Contains(Box item)
    {
        bool flag = false;
        for (int index = 0; index < this.Count; index++)
        {
            if (Box.xhk(this[index], item))
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    internal bool RemoveAll(LayoutRow other)
    {
        bool flag = false;
        int index = 0;
        while (true)
        {
            if (index >= other.Count)
            {
                break;
            }
            // Each box in other removes at most one matching entry here. The result is true if
            // anything was removed.
            flag |= this.Remove(other[index]);
            index++;
        }
        return flag;
    }

    internal bool Remove(Box item)
    {
        bool flag = false;
        // Searches from the end and removes only the last matching entry, returning false when
        // none matches.
        int index = this.Count - 1;
        while (true)
        {
            if (index < 0)
            {
                break;
            }
            if (!Box.xhk(this[index], item))
            {
                index--;
                continue;
            }
            this.adcq.RemoveAt(index);
            flag = true;
            break;
        }
        return flag;
    }
}
