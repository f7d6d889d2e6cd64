/*
 * Merges, arranges and draws a list of label segments held in an ArrayList. Segments are first
 * normalized and sorted along one axis, either by SortByOffset or SortByPosition. Then
 * ResolveOverlaps or ArrangeLabels combine neighbours that share a style and lie close together,
 * using a second collection of crossing segments to widen the allowed gap. AddItem refuses
 * overlapping segments, tracks the lowest and highest level added, and forwards accepted segments
 * to an optional sink.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal partial class LabelCollection : LabelLayoutBase
{
    // Methods
    internal LabelCollection()
    {
        // The maximum starts at the lowest short value and the minimum at the highest, so the
        // first AddItem sets both to that segment's level.
        this.maxExtent = -32768;
        this.minExtent = 0x7fff;
        this.items = new ArrayList();
    }

    /// <summary>
    /// Only this constructor sets a sink and enables forwarding, so AddItem on a collection built
    /// the other way never touches the sink.
    /// </summary>
    internal LabelCollection(LabelSink spritesheet)
    {
        this.maxExtent = -32768;
        this.minExtent = 0x7fff;
        this.items = new ArrayList();
        this.sink = spritesheet;
        this.sinkEnabled = true;
    }

    internal LabelSegment this[int index]
    {
        get
        {
            return (LabelSegment) this.items[index];
        }
        // Writing at or past ItemCount throws ArgumentException, so the setter replaces items and
        // never appends; a negative index is passed on to ArrayList.
        set
        {
            if (index >= this.ItemCount)
            {
                throw new ArgumentException(PdfNamedAction.b("", 0x12));
            }
            this.items[index] = value;
        }
    }

    /// <summary>
    /// Runs of consecutive sorted items whose start points differ by less than 3 units across the
    /// axis (Y when horizontal, X otherwise) are handed to MergeGroup. Indices of absorbed segments
    /// collect in list2 and are only deleted after every group is processed, so indices stay valid
    /// during merging. For example, start Y values 10, 11.5 and 20 give the group {0, 1}; 20 begins
    /// a new run.
    /// </summary>
    internal void ResolveOverlaps(bool horizontal, LabelCollection crossing)
    {
        this.SortForMerge(horizontal, crossing);
        ArrayList list = new ArrayList();
        ArrayList list2 = new ArrayList();
        int i = 1;
        while (i < this.ItemCount)
        {
            list.Clear();
            bool aligned;
            do
            {
                LabelSegment previous = this[i - 1];
                LabelSegment current = this[i];
                if (horizontal)
                {
                    aligned = Math.Abs((float) (previous.GetStartPoint().Y - current.GetStartPoint().Y)) < 3f;
                }
                else
                {
                    aligned = Math.Abs((float) (previous.GetStartPoint().X - current.GetStartPoint().X)) < 3f;
                }
                // A gap ends the current run, and the run collected so far is merged; a run of one
                // item leaves the list empty, so MergeGroup does nothing.
                if (!aligned)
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
            while (i != this.ItemCount);
            this.MergeGroup(horizontal, this, crossing, list, list2);
            i++;
        }
        list2.Sort(SortHelper.GetIndexComparer());
        int num2 = 0;
        while (num2 < list2.Count)
        {
            this.items.RemoveAt((int) list2[num2]);
            num2++;
        }
    }

    /// <summary>
    /// Orders the group by left X or top Y. Each neighbouring pair in that order is checked: if the
    /// styles match and the gap is under twice GetMergeDistance, the later segment is replaced by
    /// the merged pair and the earlier index goes into removed. Because the replacement is written
    /// back to target, the next pair compares against the merged segment, so whole chains can fold
    /// into the last one.
    /// </summary>
    private void MergeGroup(bool horizontal, LabelCollection target, LabelCollection crossing, ArrayList group, ArrayList removed)
    {
        float[] numArray = new float[group.Count];
        if (horizontal)
        {
            int index = 0;
            while (index < group.Count)
            {
                numArray[index] = target[(int) group[index]].GetLeftPoint().X;
                index++;
            }
        }
        else
        {
            int index = 0;
            while (index < group.Count)
            {
                numArray[index] = target[(int) group[index]].GetTopPoint().Y;
                index++;
            }
        }
        int[] array = SortHelper.GetSortedIndices(numArray);
        for (int i = 1; i < group.Count; i++)
        {
            LabelSegment item = target[(int) group[array[i - 1]]];
            LabelSegment linea2 = target[(int) group[array[i]]];
            float num4;
            if (horizontal)
            {
                // The gap is the smaller of the distances from the earlier segment's start and
                // from its end to the later segment's start.
                float num2 = Math.Abs((float) (item.GetStartPoint().X - linea2.GetStartPoint().X));
                PointF ef2 = item.GetEndPoint();
                float num3 = Math.Min(num2, Math.Abs((float) (ef2.X - linea2.GetStartPoint().X)));
                num4 = num3;
            }
            else
            {
                float num5 = Math.Abs((float) (item.GetStartPoint().Y - linea2.GetStartPoint().Y));
                PointF ef3 = item.GetEndPoint();
                float num6 = Math.Min(num5, Math.Abs((float) (ef3.Y - linea2.GetStartPoint().Y)));
                num4 = num6;
            }
            bool flag = false;
            if (SortHelper.AreEqual(item.GetStyle(), linea2.GetStyle()))
            {
                float num7 = num4;
                // For example, two segments of width 1 with no crossing segment in between give a
                // distance of 2 and a threshold of 4, so a gap of 3 merges.
                float num8 = 2f * this.GetMergeDistance(horizontal, item, linea2, crossing);
                flag = num7 < num8;
            }
            if (flag)
            {
                target[(int) group[array[i]]] = LabelSegment.Merge(linea2, item);
                removed.Add((int) group[array[i - 1]]);
            }
        }
    }

    /// <summary>
    /// Both collections are sorted on opposite axes, so the crossing segments are ordered along the
    /// direction in which the merged segments run.
    /// </summary>
    private void SortForMerge(bool horizontal, LabelCollection crossing)
    {
        if (horizontal)
        {
            this.SortByOffset();
            crossing.SortByPosition();
            return;
        }
        this.SortByPosition();
        crossing.SortByOffset();
    }

    /// <summary>
    /// Returns the sum of both segment widths plus the width of the first crossing segment whose
    /// start lies between first's far end and second's near end, with the window widened by that
    /// crossing segment's own width. With widths 1 and 1 and a crossing segment of width 2 in
    /// range, the result is 4.
    /// </summary>
    private float GetMergeDistance(bool horizontal, LabelSegment first, LabelSegment second, LabelCollection crossing)
    {
        float extra = 0f;
        int num3;
        LabelSegment linea;
        if (horizontal)
        {
            num3 = 0;
            while (num3 < crossing.ItemCount)
            {
                linea = crossing[num3];
                PointF ef4 = linea.GetStartPoint();
                if ((ef4.X <= (second.GetLeftPoint().X + linea.GetWidth())) && (ef4.X >= (first.GetRightPoint().X - linea.GetWidth())))
                {
                    extra = linea.GetWidth();
                    break;
                }
                num3++;
            }
        }
        else
        {
            num3 = 0;
            while (num3 < crossing.ItemCount)
            {
                linea = crossing[num3];
                PointF ef9 = linea.GetStartPoint();
                if ((ef9.Y <= (first.GetBottomPoint().Y + linea.GetWidth())) && (ef9.Y >= (second.GetTopPoint().Y - linea.GetWidth())))
                {
                    extra = linea.GetWidth();
                    break;
                }
                num3++;
            }
        }
        return ((extra + first.GetWidth()) + second.GetWidth());
    }

    /// <summary>
    /// Merges neighbouring segments in the sorted order. Each pass walks backwards, so a pair
    /// merged into index - 1 is compared again with the item before it within the same pass. Passes
    /// repeat until one makes no merge.
    /// </summary>
    internal void ArrangeLabels(bool horizontal)
    {
        bool flag;
        ArrayList list;
        int index;
        LabelSegment linea;
        LabelSegment linea2;
        LabelSegment linea3;
        float width;
        if (horizontal)
        {
            this.SortByOffset();
        }
        else
        {
            this.SortByPosition();
        }
        do
        {
            list = new ArrayList();
            flag = false;
            index = this.ItemCount - 1;
            while (index >= 1)
            {
                bool merged = false;
                linea = this[index];
                linea2 = this[index - 1];
                linea3 = null;
                width = 0f;
                // Pairs must overlap along the axis, allowing the sum of their widths as
                // tolerance, and must have equal styles.
                if (RangesOverlap(horizontal, linea, linea2, linea.GetWidth() + linea2.GetWidth()) && SortHelper.AreEqual(linea.GetStyle(), linea2.GetStyle()))
                {
                    if (horizontal)
                    {
                        if ((linea.GetStartPoint().Y - linea2.GetStartPoint().Y) <= ((linea.GetWidth() + linea2.GetWidth()) / 2f))
                        {
                            merged = true;
                            width = linea.GetStartPoint().Y - linea2.GetStartPoint().Y;
                            float num4 = linea2.GetStartPoint().Y + (width / 2f);
                            PointF ef = linea.GetLeftPoint();
                            float x = Math.Min(ef.X, linea2.GetLeftPoint().X);
                            PointF ef2 = linea.GetRightPoint();
                            linea3 = new LabelSegment(new PointF(x, num4), new PointF(Math.Max(ef2.X, linea2.GetRightPoint().X), num4));
                        }
                    }
                    else if ((linea.GetStartPoint().X - linea2.GetStartPoint().X) <= ((linea.GetWidth() + linea2.GetWidth()) / 2f))
                    {
                        merged = true;
                        width = (linea.GetStartPoint().X - linea2.GetStartPoint().X) / 2f;
                        float num5 = linea2.GetStartPoint().X + width;
                        PointF ef3 = linea.GetTopPoint();
                        float y = Math.Min(ef3.Y, linea2.GetTopPoint().Y);
                        PointF ef4 = linea.GetBottomPoint();
                        linea3 = new LabelSegment(new PointF(num5, y), new PointF(num5, Math.Max(ef4.Y, linea2.GetBottomPoint().Y)));
                    }
                }
                if (merged)
                {
                    list.Add(index);
                    // The merged segment keeps the lower level of the two and the style of the
                    // later one; the styles were checked to be equal.
                    linea3.SetWidth((linea.GetWidth() + linea2.GetWidth()) / 2f + width);
                    linea3.SetLevel(Math.Min(linea.GetLevel(), linea2.GetLevel()));
                    linea3.SetStyle(linea.GetStyle());
                    this[index - 1] = linea3;
                    flag = true;
                }
                index--;
            }
            // Indices were added while counting down, so removing them in list order never shifts
            // an index still waiting to be removed.
            for (int i = 0; i < list.Count; i++)
            {
                this.items.RemoveAt((int) list[i]);
            }
        }
        while (flag);
    }

    /// <summary>
    /// Widens first's range by tolerance on both sides and returns true when either end of second
    /// falls inside it.
    /// </summary>
    private static bool RangesOverlap(bool horizontal, LabelSegment first, LabelSegment second, float tolerance)
    {
        float num;
        float num2;
        float num3;
        float num4;
        if (horizontal)
        {
            PointF ef5 = first.GetLeftPoint();
            num = ef5.X - tolerance;
            PointF ef6 = first.GetRightPoint();
            num2 = ef6.X + tolerance;
            num3 = second.GetLeftPoint().X;
            num4 = second.GetRightPoint().X;
        }
        else
        {
            PointF ef = first.GetTopPoint();
            num = ef.Y - tolerance;
            PointF ef2 = first.GetBottomPoint();
            num2 = ef2.Y + tolerance;
            num3 = second.GetTopPoint().Y;
            num4 = second.GetBottomPoint().Y;
        }
        if ((num3 >= num) && (num3 <= num2))
        {
            return true;
        }
        return (num4 >= num) && (num4 <= num2);
    }

    /// <summary>
    /// Draws each segment, then writes its list index in small black text at its left X and top Y,
    /// shifted by offset.
    /// </summary>
    internal override void Draw(Graphics context, PointF offset)
    {
        for (int i = 0; i < this.ItemCount; i++)
        {
            this[i].Draw(context, offset);
            Graphics graphics = context;
            object[] textArray1 = new object[] { i };
            string s = string.Concat(textArray1);
            Font font = new Font(PdfNamedAction.b("", 13), 3f);
            Brush brush = new SolidBrush(Color.Black);
            PointF ef = this[i].GetLeftPoint();
            float x = ef.X - offset.X;
            PointF ef2 = this[i].GetTopPoint();
            graphics.DrawString(s, font, brush, x, ef2.Y - offset.Y);
        }
    }

    /// <summary>
    /// Turns each segment around so it runs with X increasing, or with Y increasing when it is
    /// vertical, before sorting. This lets later code treat the start point as the left or top end.
    /// </summary>
    internal void SortByPosition()
    {
        for (int i = 0; i < this.ItemCount; i++)
        {
            PointF ef = this[i].GetStartPoint();
            PointF ef2 = this[i].GetEndPoint();
            if (ef.X > ef2.X)
            {
                this[i].Reverse();
            }
            else if ((ef.X == ef2.X) && (ef.Y > ef2.Y))
            {
                this[i].Reverse();
            }
        }
        this.items.Sort(LabelSegment.GetPositionComparer());
    }

    /// <summary>
    /// Turns each segment around so it runs with Y increasing, or with X increasing when it is
    /// horizontal, before sorting.
    /// </summary>
    internal void SortByOffset()
    {
        for (int i = 0; i < this.ItemCount; i++)
        {
            PointF ef = this[i].GetStartPoint();
            PointF ef2 = this[i].GetEndPoint();
            if (ef.Y > ef2.Y)
            {
                this[i].Reverse();
            }
            else if ((ef.Y == ef2.Y) && (ef.X > ef2.X))
            {
                this[i].Reverse();
            }
        }
        this.items.Sort(LabelSegment.GetOffsetComparer());
    }

    /// <summary>
    /// A segment that overlaps any existing item is dropped silently, so it does not change the
    /// level range and is not sent to the sink.
    /// </summary>
    internal void AddItem(LabelSegment segment)
    {
        if (!this.ContainsOverlap(segment))
        {
            this.items.Add(segment);
            this.minExtent = Math.Min(this.minExtent, segment.GetLevel());
            this.maxExtent = Math.Max(this.maxExtent, segment.GetLevel());
            if (this.sinkEnabled)
            {
                this.sink.Add(segment);
            }
        }
    }

    internal bool ContainsOverlap(LabelSegment segment)
    {
        for (int i = 0; i < this.ItemCount; i++)
        {
            if (LabelSegment.Overlaps(this[i], segment))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans from the end and removes only the last overlapping item, so other overlapping items
    /// stay.
    /// </summary>
    internal bool RemoveOverlapping(LabelSegment segment)
    {
        for (int i = this.ItemCount - 1; i >= 0; i--)
        {
            if (LabelSegment.Overlaps(this[i], segment))
            {
                this.items.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Changes this collection: each of other's items removes at most one overlapping item here.
    /// The result is true if anything was removed.
    /// </summary>
    internal bool IsCovering(LabelCollection other)
    {
        bool flag = false;
        for (int i = 0; i < other.ItemCount; i++)
        {
            flag |= this.RemoveOverlapping(other[i]);
        }
        return flag;
    }

    // Properties
    internal int ItemCount
    {
        get
        {
            return this.items.Count;
        }
    }
}
