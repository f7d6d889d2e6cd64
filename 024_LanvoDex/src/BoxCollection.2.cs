/*
 * Groups and merges boxes that line up along one axis, using a second collection of boxes to set
 * the merge distance, and draws numbered labels for them. LayOutRows sorts both collections,
 * splits this one into runs of neighbours whose perpendicular coordinate differs by less than 3,
 * lets MergeRun fold close boxes of each run together, and only then removes the absorbed entries.
 * Pack repeats pairwise merging until a full pass changes nothing. Append keeps a running minimum
 * and maximum of each added box's hpi() value and passes new boxes to the attached document when
 * one is set.
 */
using System;
using System.Drawing;
using System.Collections;

internal class BoxCollection : LayoutBase
{
    internal BoxCollection()
    {
        // The two limits start at the opposite ends of the short range, so the first Append sets
        // both to that box's hpi(); a first value of 5 gives aein = min(32767, 5) = 5 and aeim =
        // max(-32768, 5) = 5.
        aeim = (int)short.MinValue;
        aein = 0X7FFF;
        items = new ArrayList();
    }

    internal BoxCollection(Document2 document) : this()
    {
        aeil = document;
        aeik = true;
    }

    internal Box this[int index]
    {
        get
        {
            return (Box)items[index];
        }
        set
        {
            // Only an index at or past the end is rejected here; a negative index is passed
            // through to ArrayList.
            if (index < CountItems)
            {
                items[index] = value;
            }
            else
            {
                throw new ArgumentException("Runtime error: index was out of range");
            }
        }
    }

    internal void LayOutRows(bool horizontal, BoxCollection others)
    {
        // Both collections must be sorted first, because runs are found only between neighbours in
        // sort order and Gap takes the first matching box of others in its order.
        SortBoth(horizontal, others);

        var lines = new ArrayList();

        var mergingCulprits = new ArrayList();
        var i = 1;

        // Each pass collects one run of consecutive aligned indices into lines; MergeRun also
        // receives an empty list when a pair does not align, and then does nothing.
        while (i < CountItems)
        {
            lines.Clear();
            bool aligned;
            do
            {
                var previous = this[i - 1];
                var current = this[i];

                if (horizontal)
                {
                    // The tolerance is checked only between neighbours, so it can chain: Y values
                    // 0, 2 and 4 form one run although the ends differ by 4. Values 10, 11.5 and
                    // 20 give the run {0, 1}, because 1.5 < 3 and 8.5 is not.
                    aligned = Math.Abs(previous.ktf().Y - current.ktf().Y) < 3f;
                }
                else
                {
                    aligned = Math.Abs(previous.ktf().X - current.ktf().X) < 3f;
                }

                if (aligned)
                {
                    if (!lines.Contains(i - 1))
                    {
                        lines.Add(i - 1);
                    }
                    if (!lines.Contains(i))
                    {
                        lines.Add(i);
                    }
                    i = i + 1;
                    if (i == CountItems)
                    {
                        break;
                    }
                }
            }
            while (aligned);

            MergeRun(horizontal, this, others, lines, mergingCulprits);
            i = i + 1;
        }

        // This is so that the update to the deleted lines table
        // executes in the correct order
        mergingCulprits.Sort(MathUtil.zow());
        var j = 0;

        while (j < mergingCulprits.Count)
        {
            items.RemoveAt((int)mergingCulprits[j]);
            j = j + 1;
        }
    }

    private void MergeRun(bool horizontal, BoxCollection source, BoxCollection others, ArrayList lines, ArrayList removed)
    {
        // The keys are taken from ktl().X for horizontal runs and ktk().Y for vertical ones;
        // orderList holds positions into lines, not indices into source.
        var keys = new float[lines.Count];

        if (horizontal)
        {
            for (var index = 0; index < lines.Count; index++)
            {
                keys[index] = source[(int)lines[index]].ktl().X;
            }
        }
        else
        {
            for (var index = 0; index < lines.Count; index++)
            {
                keys[index] = source[(int)lines[index]].ktk().Y;
            }
        }

        // Order the lines for checking of adjacency.
        var orderList = MathUtil.zow(keys);

        var orderListIndex = 1;
        while (orderListIndex < lines.Count)
        {
            bool merge;
            do
            {
                var previous = source[(int)lines[orderList[orderListIndex - 1]]];
                var current = source[(int)lines[orderList[orderListIndex]]];

                float distance;
                if (horizontal)
                {
                    // The distance is the smaller of the gaps from the current box's ktf() to the
                    // previous box's ktf() and kth().
                    distance = Math.Min(Math.Abs(previous.ktf().X - current.ktf().X), Math.Abs(previous.kth().X - current.ktf().X));
                }
                else
                {
                    distance = Math.Min(Math.Abs(previous.ktf().Y - current.ktf().Y), Math.Abs(previous.kth().Y - current.ktf().Y));
                }

                // Gap adds both boxes' kta() to the kta() of the first matching box in others;
                // with no match and kta values of 1 and 1.5 the threshold is 2 × 2.5 = 5.
                merge = MathUtil.zow(previous.ktg(), current.ktg())
                    && distance < 2f * Gap(horizontal, previous, current, others);

                if (merge)
                {
                    // The merged box is stored in the current slot, so it becomes the previous box
                    // of the next comparison and a chain of merges accumulates into the last box;
                    // the absorbed slot is only recorded here, so indices stay valid until
                    // LayOutRows removes them.
                    source[(int)lines[orderList[orderListIndex]]] = Box.__n5feceb66ffc86f38d952786c(current, previous);
                    removed.Add((int)lines[orderList[orderListIndex - 1]]);
                    orderListIndex = orderListIndex + 1;
                    if (orderListIndex == lines.Count)
                    {
                        break;
                    }
                }
            }
            while (merge);

            orderListIndex = orderListIndex + 1;
        }
    }

    private void SortBoth(bool horizontal, BoxCollection others)
    {
        if (horizontal)
        {
            SortByLeft();
            others.SortByTop();
        }
        else
        {
            this.SortByTop();
            others.SortByLeft();
        }
    }

    private float Gap(bool horizontal, Box first, Box second, BoxCollection others)
    {
        var gap = 0f;

        if (horizontal)
        {
            // Only the first box in others that falls inside the span of the two boxes, widened by
            // its own kta(), counts; the loop stops there.
            for (var index = 0; index < others.CountItems; index++)
            {
                var other = others[index];
                if (other.ktf().X <= second.ktl().X + other.kta()
                    && other.ktf().X >= first.ktm().X - other.kta())
                {
                    gap = other.kta();
                    break;
                }
            }
        }
        else
        {
            for (var index = 0; index < others.CountItems; index++)
            {
                var other = others[index];
                if (other.ktf().Y <= first.kte().Y + other.kta()
                    && other.ktf().Y >= second.ktk().Y - other.kta())
                {
                    gap = other.kta();
                    break;
                }
            }
        }
        return gap + first.kta() + second.kta();
    }

    internal void Pack(bool horizontal)
    {
        if (horizontal)
        {
            SortByLeft();
        }
        else
        {
            this.SortByTop();
        }

        bool changed;
        // A pass can create new adjacent pairs, so passes repeat until one makes no merge.
        do
        {
            var merged = new ArrayList();
            changed = false;

            // Indices are visited from last to first, so merged is filled in descending order and
            // the later RemoveAt calls do not shift entries still waiting to be removed.
            for (var index = CountItems - 1; index >= 1; index--)
            {
                var combine = false;
                var current = this[index];
                var previous = this[index - 1];
                Box joined = null;
                var offset = 0f;

                if (Overlaps(horizontal, current, previous, current.kta() + previous.kta())
                    && MathUtil.zow(current.ktg(), previous.ktg()))
                {
                    if (horizontal)
                    {
                        // Example: kta values 2 and 2 give a limit of 2; Y values 10 and 11 give
                        // offset 1, a joined line at y = 10.5 spanning the outer left and right
                        // ends, and a width argument of 2 + 1 = 3.
                        if (current.ktf().Y - previous.ktf().Y <= (current.kta() + previous.kta()) / 2f)
                        {
                            combine = true;
                            offset = current.ktf().Y - previous.ktf().Y;
                            var y = previous.ktf().Y + offset / 2f;
                            joined = new Box(
                                new PointF(Math.Min(current.ktl().X, previous.ktl().X), y),
                                new PointF(Math.Max(current.ktm().X, previous.ktm().X), y));
                        }
                    }
                    else
                    {
                        if (current.ktf().X - previous.ktf().X <= (current.kta() + previous.kta()) / 2f)
                        {
                            combine = true;
                            // Here the offset is halved before use: X values 10 and 11 give offset
                            // 0.5, x = 10.5 and a width argument of 2 + 0.5 = 2.5 when kta is 2
                            // each.
                            offset = (current.ktf().X - previous.ktf().X) / 2f;
                            var x = previous.ktf().X + offset;
                            joined = new Box(
                                new PointF(x, Math.Min(current.ktk().Y, previous.ktk().Y)),
                                new PointF(x, Math.Max(current.kte().Y, previous.kte().Y)));
                        }
                    }
                }

                if (combine)
                {
                    merged.Add(index);
                    joined.__n5feceb66ffc86f38d952786c((current.kta() + previous.kta()) / 2f + offset);
                    joined.hpj(Math.Min(current.hpi(), previous.hpi()));
                    joined.__n5feceb66ffc86f38d952786c(current.ktg());
                    // Writing the joined box to index - 1 makes it the current box for the next,
                    // lower index, so one pass can fold several boxes together.
                    this[index - 1] = joined;
                    changed = true;
                }
            }

            for (var index = 0; index < merged.Count; index++)
            {
                items.RemoveAt((int)merged[index]);
            }
        }
        while (changed);
    }

    private static bool Overlaps(bool horizontal, Box first, Box second, Single margin)
    {
        Single low, high, start, end;

        if (horizontal)
        {
            low = first.ktl().X - margin;
            high = first.ktm().X + margin;

            start = second.ktl().X;
            end = second.ktm().X;
        }
        else
        {
            low = first.ktk().Y - margin;
            high = first.kte().Y + margin;

            start = second.ktk().Y;
            end = second.kte().Y;
        }

        // Only the endpoints of second are tested against first's range widened by margin: with
        // first at 10..20 and margin 2 the range is 8..22, so a second box at 21..30 counts.
        if (start >= low && start <= high)
        {
            return true;
        }
        return end >= low && end <= high;
    }

    internal override void DrawLabels(Graphics graphics, PointF offset)
    {
        var index = 0;

        while (index < CountItems)
        {
            this[index].__n5feceb66ffc86f38d952786c(graphics, offset);
            // Each label is the box's current index in the list, drawn at its ktl().X and ktk().Y
            // shifted by offset.
            graphics.DrawString(
                         index.ToString(),
                         new Font("Microsoft Sans Serif", 3.0f),
                    new SolidBrush(Color.Black),
                    this[index].ktl().X - offset.X,
                    this[index].ktk().Y - offset.Y);
            index = index + 1;
        }
    }

    internal void SortByTop()
    {
        var entityIndex = 0;
        while (entityIndex < CountItems)
        {
            var box = this[entityIndex];
            // Before sorting, ktd() is called on each box whose ktf() point has the larger X, or
            // the same X and the larger Y, than kth().
            if (box.ktf().X > box.kth().X)
            {
                box.ktd();
            }
            else if (box.ktf().X == box.kth().X && box.ktf().Y > box.kth().Y)
            {
                box.ktd();
            }
            entityIndex = entityIndex + 1;
        }

        items.Sort(Box.ktb());
    }

    internal void SortByLeft()
    {
        var entityIndex = 0;
        while (entityIndex < CountItems)
        {
            var box = this[entityIndex];
            // Mirrors SortByTop with the axes swapped: Y is compared first and X breaks ties
            // before the Box comparer sorts the list.
            if (box.ktf().Y > box.kth().Y)
            {
                box.ktd();
            }
            else if (box.ktf().Y == box.kth().Y && box.ktf().X > box.kth().X)
            {
                box.ktd();
            }
            entityIndex = entityIndex + 1;
        }

        items.Sort(Box.__n5feceb66ffc86f38d952786c());
    }

    internal void Append(Box box)
    {
        // A box for which Box.kta reports a match against any existing item is dropped without
        // notice, and the limits are not updated.
        if (IntersectsAny(box))
        {
            return;
        }

        items.Add(box);

        aein = Math.Min(aein, box.hpi());
        aeim = Math.Max(aeim, box.hpi());

        if (aeik)
        {
            aeil.__n5feceb66ffc86f38d952786c(box);
        }
    }

    internal Boolean IntersectsAny(Box box)
    {
        for (var index = 0; index < CountItems; index++)
        {
            if (Box.kta(this[index], box))
            {
                return true;
            }
        }

        return false;
    }

    internal Boolean RemoveOverlapping(Box box)
    {
        // The scan runs from the end and stops at the first match, so only the highest-index
        // matching box is removed per call.
        for (var index = CountItems - 1;
         index >= 0;
         index += -1)
        {
            if (Box.kta(this[index], box))
            {
                items.RemoveAt(index);
                return true;
            }
        }

        return false;
    }

    internal Boolean RemoveItemsOf(BoxCollection other)
    {
        Boolean removed = false;
        Int32 index;
        for (index = 0; index < other.CountItems; index++)
        {
            // Each box of other removes at most one item here, so two items matching the same box
            // leave one behind; the |= keeps the result true once any removal happened.
            removed |= this.RemoveOverlapping(other[index]);
        }

        return removed;
    }

    internal Int32 CountItems
    {
        get
        {
            return items.Count;
        }
    }

    private ArrayList items;
}
