/*
 * Keeps an indexed list of Segment objects and merges nearby ones along one axis. Add rejects
 * segments that Segment.udi already matches, widens the eib..eia range with each ehw(), and
 * forwards the segment to the host when one was given. Layout sorts this list on one axis and a
 * second list on the other, groups runs whose udn() coordinates lie within 3 units, and joins
 * close neighbours inside each run. The gap allowed for a join grows with the udi() widths of the
 * two segments and of one crossing segment from the second list. Partition instead keeps joining
 * adjacent overlapping segments into midpoint segments until a full pass joins none.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class SegmentList : BaseShape
{
    internal SegmentList()
    {
        // eia and eib start at opposite extremes so that the first Add sets both to that segment's
        // ehw(), after which they hold the largest and smallest ehw() seen.
        eia = -32768;
        eib = 32767;
        eic = new ArrayList();

    }

    internal SegmentList(Host host)
        : this()
    {
        ehz = host;
        // With ehy set, Add passes every newly accepted segment to ehz; the parameterless
        // constructor leaves that off.
        ehy = true;
    }

    internal Segment this[int index]
    {
        get
        {
            return (Segment)eic[index];
        }
        set
        {
            // The setter only replaces existing slots; an index at or past Count throws instead of
            // appending, so new entries must go through Add.
            if (index < Count)
            {
                eic[index] = value;
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }

    internal void Layout(bool horizontal, SegmentList others)
    {
        // Sorting first is what lets the scan below compare only adjacent entries: for horizontal
        // work this list is ordered by Y and the other list by X.
        this.SortPair(horizontal, others);

        ArrayList list = new ArrayList();
        ArrayList list2 = new ArrayList();

        int i = 1;
        // Each outer pass collects one run of consecutive segments whose udn() coordinate (Y for
        // horizontal, X otherwise) differs from its predecessor's by less than 3; the index where
        // the run breaks starts the next run, so runs never share an index.
        while (i < Count)
        {
            list.Clear();
            bool close;
            do
            {
                Segment previous = this[i - 1];
                Segment current = this[i];

                if (horizontal)
                {
                    PointF point = previous.udn();
                    close = Math.Abs(point.Y - current.udn().Y) < 3f;
                }
                else
                {
                    PointF point2 = previous.udn();
                    close = Math.Abs(point2.X - current.udn().X) < 3f;
                }

                if (!close)
                {
                    break;
                }

                if (!list.Contains(i - 1))
                {
                    list.Add(i - 1);
                }
                if (!list.Contains(i))
                {
                    list.Add(i);
                }
                i++;
            }
            while (i != Count);

            // A run that ends immediately leaves list empty, and MergeGroup then does nothing.
            this.MergeGroup(horizontal, this, others, list, list2);
            i++;
        }

        list2.Sort(SegmentOrder.afmj());

        // Removing by index shifts every later entry down, so the indices must come out of the
        // comparer in an order that keeps each one still pointing at its intended segment.
        for (int j = 0; j < list2.Count; j++)
        {
            eic.RemoveAt((int)list2[j]);
        }
    }

    private void MergeGroup(bool horizontal, SegmentList source, SegmentList others, ArrayList group, ArrayList removed)
    {
        float[] array = new float[group.Count];
        if (horizontal)
        {
            for (int i = 0; i < group.Count; i++)
            {
                array[i] = source[(int)group[i]].udt().X;
            }
        }
        else
        {
            for (int j = 0; j < group.Count; j++)
            {
                array[j] = source[(int)group[j]].uds().Y;
            }
        }

        // Within a run the segments are visited in the order returned for their start coordinates
        // (udt().X or uds().Y), not in list order.
        int[] order = SegmentOrder.afmj(array);

        int k = 1;
        while (k < group.Count)
        {
            bool join;
            do
            {
                Segment first = source[(int)group[order[k - 1]]];
                Segment second = source[(int)group[order[k]]];

                float gap;
                if (horizontal)
                {
                    // The gap is the smaller of start-to-start and udp-to-start distance; e.g.
                    // first udn X 0, udp X 10, second udn X 12 gives min(12, 2) = 2.
                    gap = Math.Min(Math.Abs(first.udn().X - second.udn().X),
                                   Math.Abs(first.udp().X - second.udn().X));
                }
                else
                {
                    gap = Math.Min(Math.Abs(first.udn().Y - second.udn().Y),
                                   Math.Abs(first.udp().Y - second.udn().Y));
                }

                join = SegmentOrder.afmj(first.udo(), second.udo()) &&
                       gap < 2f * this.GetTolerance(horizontal, first, second, others);

                if (!join)
                {
                    break;
                }

                // The combined segment overwrites the second slot, so it becomes the first of the
                // next pair and a chain of joins keeps growing one segment while each absorbed
                // index goes to removed.
                source[(int)group[order[k]]] = Segment.__n5feceb66ffc86f38d952786c(second, first);
                removed.Add((int)group[order[k - 1]]);
                k++;
            }
            while (k != group.Count);

            k++;
        }
    }

    private void SortPair(bool horizontal, SegmentList others)
    {
        if (horizontal)
        {
            this.SortByY();
            others.SortByX();
        }
        else
        {
            this.SortByX();
            others.SortByY();
        }
    }

    /// <summary>
    /// Adds both segments' udi() to the udi() of the first segment in others whose udn() lies
    /// within the span between them widened by its own udi(); with no such segment that term is 0,
    /// e.g. 1 + 1 + 0 = 2, making MergeGroup's threshold 4.
    /// </summary>
    private float GetTolerance(bool horizontal, Segment first, Segment second, SegmentList others)
    {
        float width = 0f;
        if (horizontal)
        {
            for (int i = 0; i < others.Count; i++)
            {
                Segment other = others[i];
                if (other.udn().X <= second.udt().X + other.udi() &&
                    other.udn().X >= first.udu().X - other.udi())
                {
                    width = other.udi();
                    break;
                }
            }
        }
        else
        {
            for (int j = 0; j < others.Count; j++)
            {
                Segment other = others[j];
                if (other.udn().Y <= first.udm().Y + other.udi() &&
                    other.udn().Y >= second.uds().Y - other.udi())
                {
                    width = other.udi();
                    break;
                }
            }
        }
        return width + first.udi() + second.udi();
    }

    internal void Partition(bool horizontal)
    {
        if (horizontal)
        {
            SortByY();
        }
        else
        {
            this.SortByX();
        }

        bool merged;
        do
        {
            ArrayList arrayList = new ArrayList();
            merged = false;

            // Walking from the end down means each recorded index is larger than those recorded
            // after it, so the RemoveAt loop below deletes from the back and never shifts an index
            // still waiting to be removed.
            for (int index = Count - 1; index >= 1; index--)
            {
                bool found = false;
                Segment current = this[index];
                Segment previous = this[index - 1];
                Segment joined = null;
                float offset = 0f;

                // The margin is the two widths added; the joined segment then sits midway between
                // the two on the cross axis and spans the outer extents of both along the axis.
                if (Overlaps(horizontal, current, previous, current.udi() + previous.udi()))
                {
                    if (horizontal)
                    {
                        if (SegmentOrder.afmj(current.udo(), previous.udo()) &&
                            current.udn().Y - previous.udn().Y <= (current.udi() + previous.udi()) / 2f)
                        {
                            found = true;
                            offset = current.udn().Y - previous.udn().Y;
                            float y = previous.udn().Y + offset / 2f;
                            joined = new Segment(new PointF(Math.Min(current.udt().X, previous.udt().X), y),
                                                 new PointF(Math.Max(current.udu().X, previous.udu().X), y));
                        }
                    }
                    else
                    {
                        if (SegmentOrder.afmj(current.udo(), previous.udo()) &&
                            current.udn().X - previous.udn().X <= (current.udi() + previous.udi()) / 2f)
                        {
                            found = true;
                            offset = (current.udn().X - previous.udn().X) / 2f;
                            float x = previous.udn().X + offset;
                            joined = new Segment(new PointF(x, Math.Min(current.uds().Y, previous.uds().Y)),
                                                 new PointF(x, Math.Max(current.udm().Y, previous.udm().Y)));
                        }
                    }
                }

                if (found)
                {
                    arrayList.Add(index);
                    joined.__n5feceb66ffc86f38d952786c((current.udi() + previous.udi()) / 2f + offset);
                    joined.ehx(Math.Min(current.ehw(), previous.ehw()));
                    joined.__n5feceb66ffc86f38d952786c(current.udo());
                    // The joined segment replaces previous in place, so on the next step it is
                    // compared with the entry before it and a chain collapses leftwards within one
                    // pass.
                    this[index - 1] = joined;

                    merged = true;
                }
            }

            for (int i = 0; i < arrayList.Count; i++)
            {
                this.eic.RemoveAt((int)arrayList[i]);
            }
        }
        while (merged);
    }

    private static bool Overlaps(bool horizontal, Segment first, Segment second, float margin)
    {
        float low;
        float high;
        float start;
        float end;

        if (horizontal)
        {
            low = first.udt().X - margin;
            high = first.udu().X + margin;
            start = second.udt().X;
            end = second.udu().X;
        }
        else
        {
            low = first.uds().Y - margin;
            high = first.udm().Y + margin;
            start = second.uds().Y;
            end = second.udm().Y;
        }

        // Only the ends of second are tested against first's widened range, so a second segment
        // that covers that whole range with both ends outside it, e.g. 0..10 against 4..7, does
        // not count as overlapping.
        if (start >= low && start <= high)
        {
            return true;
        }

        return end >= low && end <= high;
    }

    internal override void DrawLabels(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            // Each segment's list index is printed beside it at its udt().X and uds().Y, shifted
            // by the same offset used to draw it.
            graphics.DrawString(i.ToString(), new Font("", 3), new SolidBrush(Color.Black), this[i].udt().X - offset.X, this[i].uds().Y - offset.Y);
        }
    }

    internal void SortByX()
    {
        int i = 0;

        while (i < this.Count)
        {
            // Before sorting, every segment whose udn() lies after udp() in X, or ties in X and
            // lies after it in Y, is passed to udl() so the comparer sees one consistent
            // orientation.
            if (this[i].udn().X > this[i].udp().X)
            {
                this[i].udl();
            }
            else if (this[i].udn().X == this[i].udp().X)
            {
                if (this[i].udn().Y > this[i].udp().Y)
                {
                    this[i].udl();
                }
            }
            i++;
        }
        this.eic.Sort(Segment.udj());
    }

    internal void SortByY()
    {
        int i = 0;

        while (i < this.Count)
        {
            // Same normalisation as SortByX with the axes swapped: Y decides first and X only on a
            // tie.
            if (this[i].udn().Y > this[i].udp().Y)
            {
                this[i].udl();
            }
            else if (this[i].udn().Y == this[i].udp().Y)
            {
                if (this[i].udn().X > this[i].udp().X)
                {
                    this[i].udl();
                }
            }
            i++;
        }
        this.eic.Sort(Segment.__n5feceb66ffc86f38d952786c());
    }

    internal void Add(Segment segment)
    {
        if (!this.Contains(segment))
        {
            this.eic.Add(segment);
            eib = Math.Min(eib, segment.ehw());
            eia = Math.Max(eia, segment.ehw());

            if (ehy)
            {
                ehz.__n5feceb66ffc86f38d952786c(segment);
            }
        }
    }

    internal bool Contains(Segment segment)
    {
        bool found = false;
        for (int i = 0; i < Count; i++)
        {
            if (Segment.udi(this[i], segment))
            {
                found = true;
                break;
            }
        }
        return found;
    }

    internal bool Remove(Segment segment)
    {
        bool removed = false;
        // Scanning from the end removes only the last matching entry; further matches stay in the
        // list.
        for (int i = this.Count - 1; i >= 0; i--)
        {
            if (Segment.udi(this[i], segment))
            {
                this.eic.RemoveAt(i);
                removed = true;
                break;
            }
        }
        return removed;
    }

    /// <summary>
    /// Despite the name, this removes from this list one match for each segment of other and
    /// reports whether at least one removal happened.
    /// </summary>
    internal bool ContainsAny(SegmentList other)
    {
        bool removed = false;
        for (int i = 0; i < other.Count; i++)
        {
            removed |= this.Remove(other[i]);
        }
        return removed;
    }

    internal int Count
    {
        get
        {
            return eic.Count;
        }
    }

}
