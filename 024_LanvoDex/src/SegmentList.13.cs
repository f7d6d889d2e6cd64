/*
 * Holds an ordered list of Segment objects and tidies them along one axis, with a flag choosing
 * the axis and which of X or Y is read. AddSegment collects segments, skipping those already
 * present, tracking the lowest and highest fgb() value and forwarding each new one to an optional
 * SegmentSink. Both AlignSegments and BuildJoins first sort the list along that axis, then replace
 * neighbouring segments that lie close together with one combined segment. AlignSegments also
 * sorts a second SegmentList the other way and reads widths from it. Every merge step writes the
 * new segment into one slot and removes the other slot's index afterwards, so indices stay valid
 * during a pass.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class SegmentList : RouteBase
{
    internal SegmentList()
    {
        // Sentinels sit past the usual range, so the first AddSegment sets both bounds to that
        // segment's fgb(); for example, adding one segment with fgb() of 5 makes both equal 5.
        maxPosition = -32768f;
        minPosition = 32767f;
        segments = new ArrayList();
    }

    internal SegmentList(SegmentSink target)
    {
        maxPosition = -32768f;
        minPosition = 32767f;
        segments = new ArrayList();
        // With hasSink set, AddSegment passes each newly added segment on to this sink.
        sink = target;
        hasSink = true;
    }

    internal Segment this[int index]
    {
        get => 
            (Segment) segments[index];
        set
        {
            // Only existing slots can be overwritten; an index of Count or above throws instead of
            // growing the list.
            if (index < this.Count)
            {
                segments[index] = value;
            }
            else
            {
                throw new ArgumentException("");
            }
        }
    }

    internal void AlignSegments(bool horizontal, SegmentList others)
    {
        // Sorting both lists first puts segments with nearby rny() positions next to each other,
        // so one forward scan can find each run.
        this.SortBoth(horizontal, others);
        ArrayList info1 = new ArrayList();
        ArrayList info2 = new ArrayList();
        // Within a pass, the inner loop advances i over a run of neighbours whose rny() Y (or X)
        // differ by less than 3; for rny() Y values 10, 12 and 20, indices 0 and 1 form one group
        // and 20 ends it.
        for (int i = 1; i < this.Count; i++)
        {
            info1.Clear();
            while (true)
            {
                Segment spr1 = this[i - 1];
                Segment spr2 = this[i];
                bool flag;
                if (horizontal)
                {
                    PointF ef3 = spr1.rny();
                    PointF ef2 = spr2.rny();
                    flag = Math.Abs((float) (ef3.Y - ef2.Y)) < 3f;
                }
                else
                {
                    PointF ef4 = spr1.rny();
                    PointF ef5 = spr2.rny();
                    flag = Math.Abs((float) (ef4.X - ef5.X)) < 3f;
                }
                if (!flag)
                {
                    break;
                }
                if (!info1.Contains(i - 1))
                {
                    info1.Add(i - 1);
                }
                if (!info1.Contains(i))
                {
                    info1.Add(i);
                }
                i++;
                if (i == this.Count)
                {
                    break;
                }
            }
            // Merged results are written back into this list, and indices of absorbed segments
            // pile up in info2 across all groups.
            this.MergeGroup(horizontal, this, others, info1, info2);
        }
        // Each RemoveAt shifts later items down by one, so the order set by this comparer decides
        // which segment each recorded index hits.
        info2.Sort(Ordering.fhf());
        for (int j = 0; j < info2.Count; j++)
        {
            segments.RemoveAt((int) info2[j]);
        }
    }

    private void MergeGroup(bool horizontal, SegmentList list, SegmentList others, ArrayList group, ArrayList removed)
    {
        // Sort keys are the roe() X or rod() Y of each grouped segment; Ordering.fhf(info) returns
        // the order, as indices into group, in which the pairs are visited.
        float[] info = new float[group.Count];
        if (horizontal)
        {
            for (int k = 0; k < group.Count; k++)
            {
                PointF ef3 = list[(int) group[k]].roe();
                info[k] = ef3.X;
            }
        }
        else
        {
            for (int k = 0; k < group.Count; k++)
            {
                PointF ef4 = list[(int) group[k]].rod();
                info[k] = ef4.Y;
            }
        }
        int[] numArray = Ordering.fhf(info);
        for (int num = 1; num < group.Count; num++)
        {
            Segment previous = list[(int) group[numArray[num - 1]]];
            Segment current = list[(int) group[numArray[num]]];
            float distance;
            if (horizontal)
            {
                PointF ef = previous.rny();
                // The gap is the smaller distance from current's rny() to either previous's rny()
                // or roa() along the main axis.
                distance = Math.Min(Math.Abs(ef.X - current.rny().X), Math.Abs(previous.roa().X - current.rny().X));
            }
            else
            {
                PointF ef2 = previous.rny();
                distance = Math.Min(Math.Abs(ef2.Y - current.rny().Y), Math.Abs(previous.roa().Y - current.rny().Y));
            }
            // Threshold is twice the spacing, so with GetSpacing returning 3 any gap under 6
            // merges the pair when Ordering.fhf accepts their rnz() values.
            bool flag = Ordering.fhf(previous.rnz(), current.rnz()) && (distance < 2f * this.GetSpacing(horizontal, previous, current, others));
            if (flag)
            {
                // The joined segment replaces current, so it becomes previous for the next pair
                // and a whole run can collapse into one slot.
                list[(int) group[numArray[num]]] = Segment.Join(current, previous);
                removed.Add((int) group[numArray[num - 1]]);
            }
        }
    }

    private void SortBoth(bool horizontal, SegmentList others)
    {
        if (horizontal)
        {
            this.SortHorizontal();
            others.SortVertical();
        }
        else
        {
            this.SortVertical();
            others.SortHorizontal();
        }
    }

    /// <summary>
    /// Takes the rnt() of the first segment in others whose rny() falls between the two segments'
    /// extents, widened by that rnt(), and adds both segments' own rnt(); with 2, 1 and 1.5 this
    /// gives 4.5, or 2.5 if none matches.
    /// </summary>
    private float GetSpacing(bool horizontal, Segment first, Segment second, SegmentList others)
    {
        float width = 0f;
        if (horizontal)
        {
            for (int i = 0; i < others.Count; i++)
            {
                Segment segment = others[i];
                if ((segment.rny().X <= second.roe().X + segment.rnt()) && (segment.rny().X >= first.rof().X - segment.rnt()))
                {
                    width = segment.rnt();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < others.Count; i++)
            {
                Segment segment = others[i];
                if ((segment.rny().Y <= first.rnx().Y + segment.rnt()) && (segment.rny().Y >= second.rod().Y - segment.rnt()))
                {
                    width = segment.rnt();
                    break;
                }
            }
        }
        return width + first.rnt() + second.rnt();
    }

    internal void BuildJoins(bool horizontal)
    {
        if (horizontal)
        {
            this.SortHorizontal();
        }
        else
        {
            this.SortVertical();
        }
        bool flag;
        // Passes repeat until one makes no join, because a joined segment may now lie close to a
        // neighbour it did not touch before.
        do
        {
            ArrayList list = new ArrayList();
            flag = false;
            // Walking from the end records indices in descending order, so the later RemoveAt
            // calls never shift an index still waiting to be removed.
            for (int i = this.Count - 1; i >= 1; i--)
            {
                Segment fef = this[i];
                Segment fef2 = this[i - 1];
                Segment fef4 = null;
                float num2 = 0f;
                bool found = false;
                if (Overlaps(horizontal, fef, fef2, fef.rnt() + fef2.rnt()) && Ordering.fhf(fef.rnz(), fef2.rnz()))
                {
                    if (horizontal)
                    {
                        PointF ef5 = fef.rny();
                        PointF ef6 = fef2.rny();
                        // A pair joins when the gap is at most their average rnt(); with Y values
                        // 10 and 12 and rnt() of 2 each, the gap 2 passes, the new line sits at Y
                        // 11 spanning both X ranges, and its width becomes 2 + 2 = 4.
                        if ((ef5.Y - ef6.Y) <= ((fef.rnt() + fef2.rnt()) / 2f))
                        {
                            found = true;
                            num2 = fef.rny().Y - fef2.rny().Y;
                            float num4 = fef2.rny().Y + (num2 / 2f);
                            fef4 = new Segment(new PointF(Math.Min(fef.roe().X, fef2.roe().X), num4), new PointF(Math.Max(fef.rof().X, fef2.rof().X), num4));
                        }
                    }
                    else
                    {
                        PointF ef7 = fef.rny();
                        PointF ef8 = fef2.rny();
                        if ((ef7.X - ef8.X) <= ((fef.rnt() + fef2.rnt()) / 2f))
                        {
                            found = true;
                            // Here num2 is half the X gap, so X values 10 and 12 with rnt() of 2
                            // each give a line at X 11 with width 2 + 1 = 3.
                            num2 = (fef.rny().X - fef2.rny().X) / 2f;
                            float x = fef2.rny().X + num2;
                            fef4 = new Segment(new PointF(x, Math.Min(fef.rod().Y, fef2.rod().Y)), new PointF(x, Math.Max(fef.rnx().Y, fef2.rnx().Y)));
                        }
                    }
                }
                if (found)
                {
                    list.Add(i);
                    fef4.SetWidth((fef.rnt() + fef2.rnt()) / 2f + num2);
                    fef4.fgc(Math.Min(fef.fgb(), fef2.fgb()));
                    fef4.SetKind(fef.rnz());
                    // The joined segment replaces i-1, so the next iteration compares it with i-2
                    // within the same pass; slot i is removed only after the loop.
                    this[i - 1] = fef4;
                    flag = true;
                }
            }
            for (int k = 0; k < list.Count; k++)
            {
                segments.RemoveAt((int) list[k]);
            }
        }
        while (flag);
    }

    private static bool Overlaps(bool horizontal, Segment first, Segment second, float tolerance)
    {
        float num;
        float num2;
        float num3;
        float num4;
        if (horizontal)
        {
            num = first.roe().X - tolerance;
            num2 = first.rof().X + tolerance;
            num3 = second.roe().X;
            num4 = second.rof().X;
        }
        else
        {
            PointF ef = first.rod();
            num = ef.Y - tolerance;
            PointF ef2 = first.rnx();
            num2 = ef2.Y + tolerance;
            PointF ef3 = second.rod();
            num3 = ef3.Y;
            PointF ef4 = second.rnx();
            num4 = ef4.Y;
        }
        // True when either end of second lies inside first's range widened by tolerance on both
        // sides; first 0..10 with tolerance 2 covers -2..12, so a second spanning 11..20 overlaps.
        return ((num3 >= num) && (num3 <= num2)) || ((num4 >= num) && (num4 <= num2));
    }

    internal override void Draw(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < this.Count; i++)
        {
            this[i].Draw(graphics, offset);
            // Each segment's index is written at its roe() X and rod() Y, shifted by the same
            // offset used for drawing.
            graphics.DrawString(i.ToString(), new Font("", 3f), new SolidBrush(Color.Black), this[i].roe().X - offset.X, this[i].rod().Y - offset.Y);
        }
    }

    internal void SortVertical()
    {
        for (int i = 0; i < this.Count; i++)
        {
            PointF ef = this[i].rny();
            PointF ef2 = this[i].roa();
            // rnw() runs on segments whose rny() comes after roa() by X, or by Y when X is equal,
            // before the list is sorted with the rnu() comparer.
            if (ef.X > ef2.X)
            {
                this[i].rnw();
            }
            else if ((ef.X == ef2.X) && (this[i].rny().Y > this[i].roa().Y))
            {
                this[i].rnw();
            }
        }
        segments.Sort(Segment.rnu());
    }

    internal void SortHorizontal()
    {
        for (int i = 0; i < this.Count; i++)
        {
            PointF ef = this[i].rny();
            PointF ef2 = this[i].roa();
            // Same step with axes swapped: Y decides first, X breaks ties, then the
            // HorizontalComparer sort runs.
            if (ef.Y > ef2.Y)
            {
                this[i].rnw();
            }
            else if ((ef.Y == ef2.Y) && (this[i].rny().X > this[i].roa().X))
            {
                this[i].rnw();
            }
        }
        segments.Sort(Segment.HorizontalComparer());
    }

    internal void AddSegment(Segment segment)
    {
        // Duplicates, as judged by Segment.rnt(a, b), are ignored, so neither the bounds nor the
        // sink see them.
        if (this.Contains(segment))
        {
            return;
        }
        segments.Add(segment);
        minPosition = Math.Min(minPosition, segment.fgb());
        maxPosition = Math.Max(maxPosition, segment.fgb());
        if (hasSink)
        {
            sink.Add(segment);
        }
    }

    internal bool Contains(Segment segment)
    {
        bool flag = false;
        for (int i = 0; i < this.Count; i++)
        {
            if (Segment.rnt(this[i], segment))
            {
                return true;
            }
        }
        return flag;
    }

    internal bool RemoveSegment(Segment segment)
    {
        bool flag = false;
        // Only the last matching entry is removed; the min and max bounds keep their values.
        for (int i = this.Count - 1; i >= 0; i--)
        {
            if (!Segment.rnt(this[i], segment))
            {
                continue;
            }
            segments.RemoveAt(i);
            return true;
        }
        return flag;
    }

    /// <summary>
    /// Despite the name, this removes from this list every segment of other that has a match here,
    /// and returns true if at least one removal happened.
    /// </summary>
    internal bool ContainsAny(SegmentList other)
    {
        bool flag = false;
        for (int i = 0; i < other.Count; i++)
        {
            flag |= RemoveSegment(other[i]);
        }
        return flag;
    }

    internal int Count =>
        segments.Count;
}
