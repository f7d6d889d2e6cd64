using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Keeps a list of Segment objects in wap and tracks the lowest and highest fcb() values of added
/// segments in wao and wan. BuildSegments joins neighbours in one list, and AlignPages merges
/// aligned runs using a second list for tolerances.
/// </summary>
internal class SegmentList : ElementBase
{
    internal SegmentList()
    {
        // wan starts at the lowest and wao at the highest short value, so the first AddSegment
        // sets both to that segment's fcb(). For example, adding segments with fcb() 4 and then 9
        // leaves wao at 4 and wan at 9.
        wan = -32768;
        wao = 32767;
        wap = new ArrayList();
    }

    /// <summary>
    /// Only this constructor sets wal, so only lists built with a host pass added segments on to
    /// wam. With the default constructor, wam stays unset and is never called.
    /// </summary>
    internal SegmentList(PageHost host)
    {
        wan = -32768;
        wao = 32767;
        wap = new ArrayList();
        wam = host;
        wal = true;
    }

    internal Segment this[int index]
    {
        get
        {
            return (Segment)wap[index];
        }
        // The setter only replaces an existing slot; an index at or past PageCount throws instead
        // of appending.
        set
        {
            if (index < PageCount)
            {
                wap[index] = value;
                return;
            }

            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
    }

    internal int PageCount
    {
        get
        {
            return wap.Count;
        }
    }

    /// <summary>
    /// Neighbours in the sorted list join a group while their rfp() Y values (or X values when
    /// vertical) differ by less than 3. The check is pairwise, so Y values 10, 12 and 14 form one
    /// group even though 10 and 14 differ by 4. Indices to drop are collected first and removed
    /// only after every group has been handled.
    /// </summary>
    internal void AlignPages(bool horizontal, SegmentList other)
    {
        SortForAlignment(horizontal, other);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        int index = 1;
        while (index < PageCount)
        {
            group.Clear();
            while (true)
            {
                Segment previous = this[index - 1];
                Segment current = this[index];
                bool aligned;
                if (horizontal)
                {
                    aligned = Math.Abs(previous.rfp().Y - current.rfp().Y) < 3f;
                }
                else
                {
                    aligned = Math.Abs(previous.rfp().X - current.rfp().X) < 3f;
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
                // Hitting the end leaves index at PageCount, and the increment below then ends the
                // outer loop.
                if (index == PageCount)
                {
                    break;
                }
            }

            // An empty group, from a first pair that was not aligned, does nothing there because
            // its pair loop never runs.
            MergeAlignedGroup(horizontal, this, other, group, removed);
            index++;
        }

        removed.Sort(SegmentComparer.fdf());
        for (int i = 0; i < removed.Count; i++)
        {
            wap.RemoveAt((int)removed[i]);
        }
    }

    /// <summary>
    /// Segments are visited in the order given by the index array from SegmentComparer.fdf over
    /// their start positions. When a pair merges, the result takes the later slot, so it becomes
    /// the first segment of the next pair and runs of three or more collapse into one.
    /// </summary>
    private void MergeAlignedGroup(bool horizontal, SegmentList list, SegmentList other, ArrayList group, ArrayList removed)
    {
        float[] positions = new float[group.Count];
        if (horizontal)
        {
            for (int i = 0; i < group.Count; i++)
            {
                positions[i] = list[(int)group[i]].rfv().X;
            }
        }
        else
        {
            for (int i = 0; i < group.Count; i++)
            {
                positions[i] = list[(int)group[i]].rfu().Y;
            }
        }

        int[] order = SegmentComparer.fdf(positions);
        for (int k = 1; k < group.Count; k++)
        {
            Segment first = list[(int)group[order[k - 1]]];
            Segment second = list[(int)group[order[k]]];
            float gap;
            if (horizontal)
            {
                // The gap is the smaller distance from either endpoint of the first segment to the
                // start of the second.
                gap = Math.Min(Math.Abs(first.rfp().X - second.rfp().X), Math.Abs(first.rfr().X - second.rfp().X));
            }
            else
            {
                gap = Math.Min(Math.Abs(first.rfp().Y - second.rfp().Y), Math.Abs(first.rfr().Y - second.rfp().Y));
            }

            bool merge = SegmentComparer.fdf(first.rfq(), second.rfq()) && gap < 2f * FindTolerance(horizontal, first, second, other);
            if (merge)
            {
                list[(int)group[order[k]]] = Segment.__n5feceb66ffc86f38d952786c(second, first);
                // Only the index is recorded; the slot is still read by later pairs of this group
                // until AlignPages removes it.
                removed.Add((int)group[order[k - 1]]);
            }
        }
    }

    /// <summary>
    /// The other list is put in the opposite order, which decides which of its segments
    /// FindTolerance meets first.
    /// </summary>
    private void SortForAlignment(bool horizontal, SegmentList other)
    {
        if (horizontal)
        {
            SortVertical();
            other.SortHorizontal();
            return;
        }

        SortHorizontal();
        other.SortVertical();
    }

    /// <summary>
    /// Uses the rfk() of the first segment in other whose rfp() lies between the two segments,
    /// widened by that candidate's own rfk(). The result adds both segments' rfk(); for example, 1
    /// + 1 + 0.5 gives 2.5, so MergeAlignedGroup merges gaps under 5. With no candidate, only the
    /// two segments' values count.
    /// </summary>
    private float FindTolerance(bool horizontal, Segment first, Segment second, SegmentList other)
    {
        float tolerance = 0f;
        if (horizontal)
        {
            for (int i = 0; i < other.PageCount; i++)
            {
                Segment candidate = other[i];
                if (candidate.rfp().X <= second.rfv().X + candidate.rfk() && candidate.rfp().X >= first.rfw().X - candidate.rfk())
                {
                    tolerance = candidate.rfk();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < other.PageCount; i++)
            {
                Segment candidate = other[i];
                if (candidate.rfp().Y <= first.rfo().Y + candidate.rfk() && candidate.rfp().Y >= second.rfu().Y - candidate.rfk())
                {
                    tolerance = candidate.rfk();
                    break;
                }
            }
        }

        return tolerance + first.rfk() + second.rfk();
    }

    internal void BuildSegments(bool horizontal)
    {
        if (horizontal)
        {
            SortVertical();
        }
        else
        {
            SortHorizontal();
        }

        bool changed;
        do
        {
            ArrayList removed = new ArrayList();
            changed = false;
            // Walking downward puts the indices in removed in descending order, so each RemoveAt
            // below leaves the indices still to be removed valid. A joined segment replaces index
            // - 1 and is compared with index - 2 in the next step.
            for (int index = PageCount - 1; index >= 1; index--)
            {
                bool joined = false;
                Segment current = this[index];
                Segment previous = this[index - 1];
                Segment combined = null;
                float offset = 0f;
                if (Overlaps(horizontal, current, previous, current.rfk() + previous.rfk())
                    && SegmentComparer.fdf(current.rfq(), previous.rfq()))
                {
                    // For example, rfk() values of 2 and 2 give a limit of 2. Previous Y 10 and
                    // current Y 11 then join at y 10.5, and the value passed at the first set call
                    // becomes 2 + 1 = 3.
                    float limit = (current.rfk() + previous.rfk()) / 2f;
                    if (horizontal)
                    {
                        if (current.rfp().Y - previous.rfp().Y <= limit)
                        {
                            joined = true;
                            offset = current.rfp().Y - previous.rfp().Y;
                            float y = previous.rfp().Y + offset / 2f;
                            combined = new Segment(
                                new PointF(Math.Min(current.rfv().X, previous.rfv().X), y),
                                new PointF(Math.Max(current.rfw().X, previous.rfw().X), y));
                        }
                    }
                    else
                    {
                        if (current.rfp().X - previous.rfp().X <= limit)
                        {
                            joined = true;
                            offset = (current.rfp().X - previous.rfp().X) / 2f;
                            float x = previous.rfp().X + offset;
                            combined = new Segment(
                                new PointF(x, Math.Min(current.rfu().Y, previous.rfu().Y)),
                                new PointF(x, Math.Max(current.rfo().Y, previous.rfo().Y)));
                        }
                    }
                }

                if (joined)
                {
                    removed.Add(index);
                    combined.__n5feceb66ffc86f38d952786c((current.rfk() + previous.rfk()) / 2f + offset);
                    combined.fcc(Math.Min(current.fcb(), previous.fcb()));
                    combined.__n5feceb66ffc86f38d952786c(current.rfq());
                    this[index - 1] = combined;
                    changed = true;
                }
            }

            for (int i = 0; i < removed.Count; i++)
            {
                wap.RemoveAt((int)removed[i]);
            }
        }
        while (changed);
    }

    /// <summary>
    /// Only the second segment's endpoints are tested against the first's range widened by margin.
    /// A second segment that starts before and ends after that whole range returns false.
    /// </summary>
    private static bool Overlaps(bool horizontal, Segment first, Segment second, float margin)
    {
        float low;
        float high;
        float start;
        float end;
        if (horizontal)
        {
            low = first.rfv().X - margin;
            high = first.rfw().X + margin;
            start = second.rfv().X;
            end = second.rfw().X;
        }
        else
        {
            low = first.rfu().Y - margin;
            high = first.rfo().Y + margin;
            start = second.rfu().Y;
            end = second.rfo().Y;
        }

        if (start >= low && start <= high)
        {
            return true;
        }

        return end >= low && end <= high;
    }

    internal override void Draw(Graphics graphics, PointF origin)
    {
        for (int i = 0; i < PageCount; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, origin);
            string label = i.ToString();
            // The Font and brush are created anew for every segment drawn.
            Font font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 8), 3f);
            SolidBrush brush = new SolidBrush(Color.Black);
            graphics.DrawString(label, font, brush, this[i].rfv().X - origin.X, this[i].rfu().Y - origin.Y);
        }
    }

    internal void SortHorizontal()
    {
        for (int i = 0; i < PageCount; i++)
        {
            PointF start = this[i].rfp();
            PointF end = this[i].rfr();
            // Segments whose rfp() point has a larger X than their rfr() point, or the same X and
            // a larger Y, have rfn() called before the list is sorted with Segment.rfl().
            if (start.X > end.X)
            {
                this[i].rfn();
            }
            else if (start.X == end.X && start.Y > end.Y)
            {
                this[i].rfn();
            }
        }

        wap.Sort(Segment.rfl());
    }

    internal void SortVertical()
    {
        for (int i = 0; i < PageCount; i++)
        {
            PointF start = this[i].rfp();
            PointF end = this[i].rfr();
            if (start.Y > end.Y)
            {
                this[i].rfn();
            }
            else if (start.Y == end.Y && start.X > end.X)
            {
                this[i].rfn();
            }
        }

        wap.Sort(Segment.__n5feceb66ffc86f38d952786c());
    }

    /// <summary>
    /// Duplicates, as judged by Segment.rfk, are ignored, and they leave wao and wan unchanged.
    /// </summary>
    internal void AddSegment(Segment segment)
    {
        if (ContainsSegment(segment))
        {
            return;
        }

        wap.Add(segment);
        wao = Math.Min(wao, segment.fcb());
        wan = Math.Max(wan, segment.fcb());
        if (!wal)
        {
            return;
        }

        wam.__n5feceb66ffc86f38d952786c(segment);
    }

    internal bool ContainsSegment(Segment segment)
    {
        for (int i = 0; i < PageCount; i++)
        {
            if (Segment.rfk(this[i], segment))
            {
                return true;
            }
        }

        return false;
    }

    internal bool RemoveSegment(Segment segment)
    {
        // Only the last matching entry is removed, even if several match.
        for (int i = PageCount - 1; i >= 0; i--)
        {
            if (Segment.rfk(this[i], segment))
            {
                wap.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes from this list every segment matching one in other, and returns true when at least
    /// one was removed, not only when all were.
    /// </summary>
    internal bool IsCoveredBy(SegmentList other)
    {
        bool removedAny = false;
        for (int i = 0; i < other.PageCount; i++)
        {
            removedAny |= RemoveSegment(other[i]);
        }

        return removedAny;
    }
}
