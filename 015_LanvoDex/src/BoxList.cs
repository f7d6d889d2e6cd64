/*
 * Holds a list of line segments and cleans it up by merging segments that line up, lie close
 * together or overlap. Each list keeps the lowest and highest order of the segments it has
 * accepted, and it can also copy each accepted segment into an outside list. A true flag means
 * segments that share a Y coordinate, and a false flag means segments that share an X coordinate.
 * ArrangeBoxes and MergeOverlaps first sort the list and fix each segment's direction. They then
 * compare neighbouring entries and remove merged entries by index. ArrangeBoxes sorts the second
 * list the other way and uses it to widen the allowed gap wherever one of its segments crosses.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class BoxList : DrawableElement
{
    /// <summary>
    /// Holds the segments in order; the sort methods and the merge passes reorder and shrink it in
    /// place.
    /// </summary>
    private ArrayList m_boxes;

    /// <summary>
    /// Starts at Int16.MaxValue so that the first added segment always lowers it.
    /// </summary>
    private int m_minOrder;

    /// <summary>
    /// Starts at Int16.MinValue so that the first added segment always raises it.
    /// </summary>
    private int m_maxOrder;

    /// <summary>
    /// Receives a copy of each accepted segment, but only when m_hasOverlay is set.
    /// </summary>
    private IList m_overlay;

    private bool m_hasOverlay;

    internal BoxList()
    {
        m_maxOrder = Int16.MinValue;
        m_minOrder = Int16.MaxValue;
        m_boxes = new ArrayList();
    }

    /// <summary>
    /// Sets the outside list that AddBox copies into; the other constructor leaves m_overlay null
    /// and m_hasOverlay false.
    /// </summary>
    internal BoxList(IList A_0)
    {
        m_maxOrder = Int16.MinValue;
        m_minOrder = Int16.MaxValue;
        m_boxes = new ArrayList();
        m_overlay = A_0;
        m_hasOverlay = true;
    }

    internal LineSegment3 this[int A_0]
    {
        get
        {
            return (LineSegment3)m_boxes[A_0];
        }
        // Only replaces existing entries and never appends. An index at or past Count throws, and
        // a negative index is left to ArrayList to reject.
        set
        {
            if (A_0 < Count())
            {
                m_boxes[A_0] = value;
                return;
            }

            throw new ArgumentException(PdfNamedAction.b("", 0));
        }
    }

    /// <summary>
    /// Joins segments that share a line (a Y within 3 units when A_0 is true, an X within 3 units
    /// when false) and lie close enough along it. A_1 is the crossing list, which is sorted the
    /// other way and used to size the gaps.
    /// </summary>
    internal void ArrangeBoxes(bool A_0, BoxList A_1)
    {
        SortPair(A_0, A_1);

        ArrayList group = new ArrayList();
        ArrayList toRemove = new ArrayList();

        // The inner loop advances i through a run of aligned neighbours. The for loop then steps
        // past the entry that ended the run before the next group starts.
        for (int i = 1; i < Count(); i++)
        {
            group.Clear();

            bool aligned;
            do
            {
                LineSegment3 previous = this[i - 1];
                LineSegment3 current = this[i];

                if (A_0)
                {
                    PointF previousStart = previous.StartPoint();
                    aligned = Math.Abs(previousStart.Y - current.StartPoint().Y) < 3f;
                }
                else
                {
                    PointF previousStart = previous.StartPoint();
                    aligned = Math.Abs(previousStart.X - current.StartPoint().X) < 3f;
                }

                if (aligned)
                {
                    if (!group.Contains(i - 1))
                    {
                        group.Add(i - 1);
                    }

                    if (!group.Contains(i))
                    {
                        group.Add(i);
                    }

                    i++;

                    if (i == Count())
                    {
                        break;
                    }
                }
            }
            while (aligned);

            // Merged pairs are written back into this list, and the indices of the absorbed
            // entries are gathered in toRemove.
            CollectMerges(A_0, this, A_1, group, toRemove);
        }

        // The indices are ordered with the shared comparer before removal, because each RemoveAt
        // shifts every later entry down by one.
        toRemove.Sort(GraphicsUtils.GetComparer());

        for (int j = 0; j < toRemove.Count; j++)
        {
            m_boxes.RemoveAt((int)toRemove[j]);
        }
    }

    /// <summary>
    /// Orders the group along the shared line with ArgSort, by left X or lower Y. It then folds
    /// each neighbour into the next one when their colours are similar and the gap is small enough.
    /// The merged segment takes the later slot, and the earlier slot's index is added to A_4.
    /// </summary>
    private void CollectMerges(bool A_0, BoxList A_1, BoxList A_2, ArrayList A_3, ArrayList A_4)
    {
        float[] keys = new float[A_3.Count];

        if (A_0)
        {
            for (int i = 0; i < A_3.Count; i++)
            {
                keys[i] = A_1[(int)A_3[i]].LeftPoint().X;
            }
        }
        else
        {
            for (int i = 0; i < A_3.Count; i++)
            {
                keys[i] = A_1[(int)A_3[i]].LowerPoint().Y;
            }
        }

        int[] order = GraphicsUtils.ArgSort(keys);

        for (int index = 1; index < A_3.Count; index++)
        {
            bool merge;
            do
            {
                LineSegment3 first = A_1[(int)A_3[order[index - 1]]];
                LineSegment3 second = A_1[(int)A_3[order[index]]];

                float distance;
                if (A_0)
                {
                    PointF firstStart = first.StartPoint();
                    float startDistance = Math.Abs(firstStart.X - second.StartPoint().X);
                    PointF firstEnd = first.EndPoint();
                    // The gap is the nearer of the first segment's start or end to the second
                    // segment's start. For example, starts at 0 and 10 with the first ending at 8
                    // give a distance of 2.
                    distance = Math.Min(startDistance, Math.Abs(firstEnd.X - second.StartPoint().X));
                }
                else
                {
                    PointF firstStart = first.StartPoint();
                    float startDistance = Math.Abs(firstStart.Y - second.StartPoint().Y);
                    PointF firstEnd = first.EndPoint();
                    distance = Math.Min(startDistance, Math.Abs(firstEnd.Y - second.StartPoint().Y));
                }

                if (!GraphicsUtils.AreSimilar(first.Color(), second.Color()))
                {
                    merge = false;
                }
                else
                {
                    // Example: two segments of thickness 1 with no crossing segment give
                    // GapBetween 2, so the limit is 4. A distance of 3 merges, and a distance of 4
                    // does not.
                    merge = distance < 2f * GapBetween(A_0, first, second, A_2);
                }

                if (merge)
                {
                    // Storing the merge in the second slot lets the next comparison in this run
                    // chain on from the combined segment.
                    A_1[(int)A_3[order[index]]] = LineSegment3.Merge(second, first);
                    A_4.Add((int)A_3[order[index - 1]]);
                    index++;

                    if (index == A_3.Count)
                    {
                        break;
                    }
                }
            }
            while (merge);
        }
    }

    /// <summary>
    /// Sorts this list along the shared axis and A_1 across it, so the two always end up in
    /// opposite orders.
    /// </summary>
    private void SortPair(bool A_0, BoxList A_1)
    {
        if (A_0)
        {
            SortBoxesVertically();
            A_1.SortBoxes();
        }
        else
        {
            SortBoxes();
            A_1.SortBoxesVertically();
        }
    }

    /// <summary>
    /// Returns the thicknesses of both segments, plus the thickness of the first segment in A_3
    /// whose start falls in the space between them (widened by that segment's own thickness). When
    /// no such segment is found, only the two thicknesses are added.
    /// </summary>
    private float GapBetween(bool A_0, LineSegment3 A_1, LineSegment3 A_2, BoxList A_3)
    {
        float result = 0f;

        if (A_0)
        {
            for (int i = 0; i < A_3.Count(); i++)
            {
                LineSegment3 box = A_3[i];
                PointF start = box.StartPoint();

                if (start.X <= A_2.LeftPoint().X + box.Thickness()
                    && start.X >= A_1.RightPoint().X - box.Thickness())
                {
                    result = box.Thickness();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < A_3.Count(); i++)
            {
                LineSegment3 box = A_3[i];
                PointF start = box.StartPoint();

                if (start.Y <= A_1.UpperPoint().Y + box.Thickness()
                    && start.Y >= A_2.LowerPoint().Y - box.Thickness())
                {
                    result = box.Thickness();
                    break;
                }
            }
        }

        return result + A_1.Thickness() + A_2.Thickness();
    }

    /// <summary>
    /// Repeats full passes until none of them merges anything, since each merge can create a new
    /// overlap with the next neighbour down.
    /// </summary>
    internal void MergeOverlaps(bool A_0)
    {
        if (A_0)
        {
            SortBoxesVertically();
        }
        else
        {
            SortBoxes();
        }

        bool merged;
        do
        {
            ArrayList removed = new ArrayList();
            merged = false;

            // Walks backward, so the removed indices are collected in descending order and later
            // RemoveAt calls never shift the ones still waiting.
            for (int i = Count() - 1; i >= 1; i--)
            {
                bool overlaps = false;
                LineSegment3 current = this[i];
                LineSegment3 previous = this[i - 1];
                LineSegment3 result = null;
                float shift = 0f;

                if (Overlap(A_0, current, previous, current.Thickness() + previous.Thickness())
                    && GraphicsUtils.AreSimilar(current.Color(), previous.Color()))
                {
                    if (A_0)
                    {
                        PointF currentStart = current.StartPoint();
                        // Example: starts at Y 10 and 10.5 with thickness 1 each. The difference
                        // 0.5 is at most 1, so they merge at Y 10.25 and the thickness becomes 1 +
                        // 0.5 = 1.5.
                        if (currentStart.Y - previous.StartPoint().Y <= (current.Thickness() + previous.Thickness()) / 2f)
                        {
                            overlaps = true;
                            shift = current.StartPoint().Y - previous.StartPoint().Y;
                            float y = previous.StartPoint().Y + shift / 2f;
                            PointF left = new PointF(Math.Min(current.LeftPoint().X, previous.LeftPoint().X), y);
                            result = new LineSegment3(left, new PointF(Math.Max(current.RightPoint().X, previous.RightPoint().X), y));
                        }
                    }
                    else
                    {
                        PointF currentStart = current.StartPoint();
                        if (currentStart.X - previous.StartPoint().X <= (current.Thickness() + previous.Thickness()) / 2f)
                        {
                            overlaps = true;
                            // In this branch the shift is already halved, so it adds half the X
                            // difference to both the position and the thickness.
                            shift = (current.StartPoint().X - previous.StartPoint().X) / 2f;
                            float x = previous.StartPoint().X + shift;
                            PointF lower = new PointF(x, Math.Min(current.LowerPoint().Y, previous.LowerPoint().Y));
                            result = new LineSegment3(lower, new PointF(x, Math.Max(current.UpperPoint().Y, previous.UpperPoint().Y)));
                        }
                    }
                }

                if (overlaps)
                {
                    removed.Add(i);
                    result.SetThickness((current.Thickness() + previous.Thickness()) / 2f + shift);
                    result.SetOrder(Math.Min(current.GetOrder(), previous.GetOrder()));
                    result.SetColor(current.Color());
                    // The merged segment takes the lower slot, which is then compared with its own
                    // lower neighbour later in the same pass.
                    this[i - 1] = result;
                    merged = true;
                }
            }

            for (int j = 0; j < removed.Count; j++)
            {
                m_boxes.RemoveAt((int)removed[j]);
            }
        }
        while (merged);
    }

    /// <summary>
    /// Returns true when either end of A_2 lies inside A_1's extent along the axis, widened by A_3
    /// on both sides. For example, A_1 from 0 to 10 with A_3 = 1 accepts an A_2 end at 10.5.
    /// </summary>
    private static bool Overlap(bool A_0, LineSegment3 A_1, LineSegment3 A_2, float A_3)
    {
        float low, high, first, second;

        if (A_0)
        {
            low = A_1.LeftPoint().X - A_3;
            high = A_1.RightPoint().X + A_3;
            first = A_2.LeftPoint().X;
            second = A_2.RightPoint().X;
        }
        else
        {
            low = A_1.LowerPoint().Y - A_3;
            high = A_1.UpperPoint().Y + A_3;
            first = A_2.LowerPoint().Y;
            second = A_2.UpperPoint().Y;
        }

        if (first >= low && first <= high)
        {
            return true;
        }

        if (!(second >= low))
        {
            return false;
        }

        return second <= high;
    }

    /// <summary>
    /// Draws each segment and labels it with its current index at its left X and lower Y, both
    /// shifted by the offset A_1.
    /// </summary>
    internal override void Draw(Graphics A_0, PointF A_1)
    {
        for (int i = 0; i < Count(); i++)
        {
            this[i].Draw(A_0, A_1);

            Graphics graphics = A_0;

            string text = i.ToString();

            Font font = new Font(PdfNamedAction.b("", 10), 3f);

            SolidBrush brush = new SolidBrush(Color.Black);

            PointF left = this[i].LeftPoint();

            float x = left.X - A_1.X;

            PointF lower = this[i].LowerPoint();

            graphics.DrawString(text, font, brush, x, lower.Y - A_1.Y);
        }
    }

    /// <summary>
    /// Turns each segment so that it starts at its smaller X, or at its smaller Y when the X values
    /// are equal, before sorting with the X comparer.
    /// </summary>
    internal void SortBoxes()
    {
        for (int i = 0; i < Count(); i++)
        {
            PointF start = this[i].StartPoint();

            if (start.X > this[i].EndPoint().X)
            {
                this[i].Reverse();
            }
            else if (start.X == this[i].EndPoint().X && start.Y > this[i].EndPoint().Y)
            {
                this[i].Reverse();
            }
        }

        m_boxes.Sort(LineSegment3.ByXComparer());
    }

    /// <summary>
    /// Turns each segment so that it starts at its smaller Y, or at its smaller X when the Y values
    /// are equal, before sorting with the Y comparer.
    /// </summary>
    internal void SortBoxesVertically()
    {
        for (int i = 0; i < Count(); i++)
        {
            PointF start = this[i].StartPoint();

            if (start.Y > this[i].EndPoint().Y)
            {
                this[i].Reverse();
            }
            else if (start.Y == this[i].EndPoint().Y && start.X > this[i].EndPoint().X)
            {
                this[i].Reverse();
            }
        }

        m_boxes.Sort(LineSegment3.ByYComparer());
    }

    /// <summary>
    /// A segment equal to one already held is ignored, so it changes neither the order bounds nor
    /// the outside list.
    /// </summary>
    internal void AddBox(LineSegment3 A_0)
    {
        if (ContainsBox(A_0))
        {
            return;
        }

        m_boxes.Add(A_0);

        m_minOrder = Math.Min(m_minOrder, A_0.GetOrder());

        m_maxOrder = Math.Max(m_maxOrder, A_0.GetOrder());

        if (m_hasOverlay)
        {
            m_overlay.Add(A_0);
        }
    }

    internal bool ContainsBox(LineSegment3 A_0)
    {
        for (int i = 0; i < Count(); i++)
        {
            if (LineSegment3.OperatorEquals(this[i], A_0))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes only the last matching entry and reports whether one was found.
    /// </summary>
    internal bool RemoveBox(LineSegment3 A_0)
    {
        for (int i = Count() - 1; i >= 0; i--)
        {
            if (LineSegment3.OperatorEquals(this[i], A_0))
            {
                m_boxes.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true if at least one segment of A_0 was removed from this list.
    /// </summary>
    internal bool RemoveBoxesOf(BoxList A_0)
    {
        bool result = false;

        for (int i = 0; i < A_0.Count(); i++)
        {
            result |= RemoveBox(A_0[i]);
        }

        return result;
    }

    internal int Count()
    {
        return m_boxes.Count;
    }
}
