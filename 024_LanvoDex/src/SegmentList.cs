/*
 * Collects line segments, tracks their layer range and joins near-duplicate segments. Normalize
 * collapses neighbouring parallel segments that overlap and lie within their average width of each
 * other into one centred segment, repeating until a pass changes nothing. Refine groups neighbours
 * whose start coordinates across the run axis are close, then joins pieces end to end within each
 * group when the gap is small, widening the allowed gap by any crossing segment from a second
 * list. Both methods sort first because they compare only neighbours. When built with a
 * NetworkPair, each newly added segment is also passed to it.
 */
using LanvoDex;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

internal class SegmentList : DrawableElement
{
    /// <summary>
    /// When true, AddSegment forwards each accepted segment to network; only the NetworkPair
    /// constructor sets it.
    /// </summary>
    private bool notifyNetwork;
    private NetworkPair network;
    /// <summary>
    /// maxLayer and minLayer start at opposite ends of the 16-bit range so the first AddSegment
    /// replaces both; Remove never shrinks them.
    /// </summary>
    private int maxLayer;
    private int minLayer;
    /// <summary>
    /// Holds LineSegment2 items; GetItem casts on each read.
    /// </summary>
    private ArrayList segments;

    internal SegmentList()
    {
        this.maxLayer = -32768;
        this.minLayer = 0x7fff;
        this.segments = new ArrayList();
    }

    internal SegmentList(NetworkPair pair)
    {
        this.maxLayer = -32768;
        this.minLayer = 0x7fff;
        this.segments = new ArrayList();
        this.network = pair;
        this.notifyNetwork = true;
    }

    internal LineSegment2 GetItem(int index)
    {
        return (LineSegment2) this.segments[index];
    }

    internal void SetItem(int index, LineSegment2 segment)
    {
        // Only the upper bound is checked here; ArrayList itself rejects a negative index.
        if (index >= this.Count())
        {
            throw new ArgumentException("");
        }
        this.segments[index] = segment;
    }

    internal void Refine(bool horizontal, SegmentList other)
    {
        // Sorting puts segments on the same line next to each other, which the neighbour-only
        // grouping below needs; other is sorted the opposite way and serves as the crossing list.
        this.SortPair(horizontal, other);
        ArrayList incorrectTimes = new ArrayList();
        ArrayList incorrectIndex = new ArrayList();
        int i = 1;
        // Example with start Ys 10, 12, 14.5, 20: steps of 2 and 2.5 are under 3, so {0,1,2} form
        // one group even though 10 and 14.5 differ by 4.5; the step of 5.5 ends the run.
        while (i < this.Count())
        {
            incorrectTimes.Clear();
            bool close;
            do
            {
                LineSegment2 rightEdge = this.GetItem(i - 1);
                LineSegment2 edge2 = this.GetItem(i);
                if (horizontal)
                {
                    PointF bottomSide0 = rightEdge.StartPoint();
                    PointF bottomSide1 = edge2.StartPoint();
                    close = Math.Abs(bottomSide0.Y - bottomSide1.Y) < 3f;
                }
                else
                {
                    PointF crossEdge0 = rightEdge.StartPoint();
                    PointF crossEdge1 = edge2.StartPoint();
                    close = Math.Abs(crossEdge0.X - crossEdge1.X) < 3f;
                }
                if (close)
                {
                    if (!incorrectTimes.Contains(i - 1))
                    {
                        incorrectTimes.Add(i - 1);
                    }
                    if (!incorrectTimes.Contains(i))
                    {
                        incorrectTimes.Add(i);
                    }
                    i++;
                    if (i == this.Count())
                    {
                        // Leaving here keeps close true, so the final run still reaches
                        // MergeGroup.
                        break;
                    }
                }
            }
            while (close);
            // If the first pair tested is not close, the group is empty and nothing merges; the
            // i++ below then moves past the pair that ended the run.
            this.MergeGroup(horizontal, this, other, incorrectTimes, incorrectIndex);
            i++;
        }
        // Removal waits until every group is merged so the indices held in groups stay valid; they
        // are sorted first because each RemoveAt shifts the items after it.
        incorrectIndex.Sort(DrawingUtils.CreateComparer());
        for (int j = 0; j < incorrectIndex.Count; j++)
        {
            this.segments.RemoveAt((int) incorrectIndex[j]);
        }
    }

    /// <summary>
    /// Joins group members end to end and records the indices of the absorbed segments in removed,
    /// leaving the actual removal to the caller.
    /// </summary>
    private void MergeGroup(bool horizontal, SegmentList list, SegmentList crossing, ArrayList group, ArrayList removed)
    {
        float[] values = new float[group.Count];
        bool flag = false;
        for (int e = 0; e < group.Count; e++)
        {
            if (horizontal)
            {
                PointF rightPoint = list.GetItem((int) group[e]).Left();
                values[e] = rightPoint.X;
            }
            else
            {
                PointF rightPoint = list.GetItem((int) group[e]).Top();
                values[e] = rightPoint.Y;
            }
        }
        // Orders the group by leading coordinate (Left X or Top Y) so consecutive entries are
        // candidates to touch.
        int[] indexs = DrawingUtils.SortIndices(values);
        for (int i = 1; i < group.Count; i++)
        {
            // Both segments are re-read from the list on each step, so a segment merged on the
            // previous step becomes the left operand here and a chain of pieces folds into the
            // last one.
            LineSegment2 leftEdge = list.GetItem((int) group[indexs[i - 1]]);
            LineSegment2 rightEdge = list.GetItem((int) group[indexs[i]]);
            float distance;
            if (horizontal)
            {
                PointF topSide0 = leftEdge.StartPoint();
                PointF topSide1 = rightEdge.StartPoint();
                PointF topEnd0 = leftEdge.EndPoint();
                // The gap is measured from the right segment's start to the nearer end of the left
                // one. Example: left runs X 10 to 50, right starts at 53, so distance is min(43,
                // 3) = 3.
                distance = Math.Min(Math.Abs(topSide0.X - topSide1.X), Math.Abs(topEnd0.X - topSide1.X));
            }
            else
            {
                PointF leftSide0 = leftEdge.StartPoint();
                PointF leftSide1 = rightEdge.StartPoint();
                PointF leftEnd0 = leftEdge.EndPoint();
                distance = Math.Min(Math.Abs(leftSide0.Y - leftSide1.Y), Math.Abs(leftEnd0.Y - leftSide1.Y));
            }
            if (!DrawingUtils.ColorsNear(leftEdge.StrokeColor(), rightEdge.StrokeColor()))
            {
                flag = false;
            }
            else
            {
                // Continuing the example, widths 1 and 1 with no crossing give a tolerance of 2,
                // so 3 < 4 and the pieces merge.
                flag = distance < 2f * this.GetTolerance(horizontal, leftEdge, rightEdge, crossing);
            }
            if (!flag)
            {
                continue;
            }
            // The merged segment replaces the right-hand one and the left one is queued for
            // removal.
            list.SetItem((int) group[indexs[i]], LineSegment2.Merge(rightEdge, leftEdge));
            removed.Add((int) group[indexs[i - 1]]);
        }
    }

    private void SortPair(bool horizontal, SegmentList other)
    {
        if (horizontal)
        {
            this.SortHorizontal();
            other.SortVertical();
        }
        else
        {
            this.SortVertical();
            other.SortHorizontal();
        }
    }

    /// <summary>
    /// Returns the two segments' widths plus the width of the first crossing segment whose start
    /// passes the range test below, or nothing extra when none does. Example: widths 1 and 1 with a
    /// crossing of width 2 give 4.
    /// </summary>
    private float GetTolerance(bool horizontal, LineSegment2 first, LineSegment2 second, SegmentList crossing)
    {
        float value = 0f;
        for (int i = 0; i < crossing.Count(); i++)
        {
            LineSegment2 edge = crossing.GetItem(i);
            if (horizontal)
            {
                PointF topSide = edge.StartPoint();
                PointF edge1 = first.Right();
                PointF topSide1 = second.Left();
                if ((topSide.X <= (topSide1.X + edge.LineWidth())) && (topSide.X >= (edge1.X - edge.LineWidth())))
                {
                    value = edge.LineWidth();
                    break;
                }
            }
            else
            {
                PointF rightSide = edge.StartPoint();
                PointF edge3 = first.Bottom();
                PointF rightSide1 = second.Top();
                if ((rightSide.Y <= (edge3.Y + edge.LineWidth())) && (rightSide.Y >= (rightSide1.Y - edge.LineWidth())))
                {
                    value = edge.LineWidth();
                    break;
                }
            }
        }
        return (((value + first.LineWidth()) + second.LineWidth()));
    }

    internal void Normalize(bool horizontal)
    {
        if (horizontal)
        {
            this.SortHorizontal();
        }
        else
        {
            this.SortVertical();
        }
        bool merged;
        do
        {
            ArrayList mergedIndices = new ArrayList();
            merged = false;
            // Walking from the end records indices in descending order, so removing them in that
            // order never shifts one still to be removed.
            int i = this.Count() - 1;
            while (i >= 1)
            {
                bool flag = false;
                LineSegment2 edge = this.GetItem(i);
                LineSegment2 edge2 = this.GetItem(i - 1);
                LineSegment2 newEdge = null;
                float dis = 0f;
                // The sum of both widths widens the extent test along the run axis.
                if (Overlaps(horizontal, edge, edge2, edge.LineWidth() + edge2.LineWidth()))
                {
                    if (horizontal)
                    {
                        if (DrawingUtils.ColorsNear(edge.StrokeColor(), edge2.StrokeColor()))
                        {
                            PointF topSide = edge.StartPoint();
                            PointF edge5 = edge2.StartPoint();
                            // The signed offset across the axis must not exceed the average width.
                            // Example: Ys 101 and 100 with widths 2 and 2 give 1 <= 2, so they
                            // merge at y 100.5 with width 2 + 1 = 3.
                            if ((topSide.Y - edge5.Y) <= ((edge.LineWidth() + edge2.LineWidth()) / 2f))
                            {
                                flag = true;
                                dis = edge.StartPoint().Y - edge2.StartPoint().Y;
                                float y = edge2.StartPoint().Y + (dis / 2f);
                                PointF n1 = edge.Left();
                                PointF p2 = edge2.Left();
                                PointF edge6 = new PointF(Math.Min(n1.X, p2.X), y);
                                PointF edge7 = edge.Right();
                                PointF edge8 = edge2.Right();
                                PointF edge9 = new PointF(Math.Max(edge7.X, edge8.X), y);
                                newEdge = new LineSegment2(edge6, edge9);
                            }
                        }
                    }
                    else
                    {
                        if (DrawingUtils.ColorsNear(edge.StrokeColor(), edge2.StrokeColor()))
                        {
                            PointF leftSide = edge.StartPoint();
                            PointF edge4 = edge2.StartPoint();
                            if ((leftSide.X - edge4.X) <= ((edge.LineWidth() + edge2.LineWidth()) / 2f))
                            {
                                flag = true;
                                // Here dis is half the X offset, so in this branch the width bonus
                                // is half the gap, unlike the horizontal branch, which adds the
                                // full gap.
                                dis = (edge.StartPoint().X - edge2.StartPoint().X) / 2f;
                                float x = edge2.StartPoint().X + dis;
                                newEdge = new LineSegment2(new PointF(x, Math.Min(edge.Top().Y, edge2.Top().Y)), new PointF(x, Math.Max(edge.Bottom().Y, edge2.Bottom().Y)));
                            }
                        }
                    }
                }
                if (flag)
                {
                    // Index i is removed after the pass; the merged segment goes to i - 1, so the
                    // next step compares it with i - 2 and runs collapse in one pass.
                    mergedIndices.Add(i);
                    newEdge.SetLineWidth((edge.LineWidth() + edge2.LineWidth()) / 2f + dis);
                    // The merged segment takes the lower layer and the colour of the later
                    // segment.
                    newEdge.SetLayer(Math.Min(edge.GetLayer(), edge2.GetLayer()));
                    newEdge.SetStrokeColor(edge.StrokeColor());
                    this.SetItem(i - 1, newEdge);
                    merged = true;
                }
                i--;
            }
            for (int m = 0; m < mergedIndices.Count; m++)
            {
                this.segments.RemoveAt((int) mergedIndices[m]);
            }
        }
        while (merged);
    }

    /// <summary>
    /// Widens first's extent by tolerance and reports overlap when either end of second falls
    /// inside; only second's two ends are tested.
    /// </summary>
    private static bool Overlaps(bool horizontal, LineSegment2 first, LineSegment2 second, float tolerance)
    {
        float low;
        float high;
        float start;
        float end;
        if (horizontal)
        {
            low = first.Left().X - tolerance;
            high = first.Right().X + tolerance;
            start = second.Left().X;
            end = second.Right().X;
        }
        else
        {
            low = first.Top().Y - tolerance;
            high = first.Bottom().Y + tolerance;
            start = second.Top().Y;
            end = second.Bottom().Y;
        }
        if ((start >= low) && (start <= high))
        {
            return true;
        }
        return (end >= low) && (end <= high);
    }

    /// <summary>
    /// Draws each segment and writes its list index at the segment's left X and top Y, shifted by
    /// offset.
    /// </summary>
    internal override void DrawIndexLabels(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < this.Count(); i++)
        {
            this.GetItem(i).Draw(graphics, offset);
            PointF left = this.GetItem(i).Left();
            PointF top = this.GetItem(i).Top();
            graphics.DrawString(i.ToString(), new Font("", 3f), new SolidBrush(Color.Black), left.X - offset.X, top.Y - offset.Y);
        }
    }

    /// <summary>
    /// Orients each segment so its start has the smaller X, or the smaller Y when X is equal, then
    /// sorts with HorizontalComparer.
    /// </summary>
    internal void SortVertical()
    {
        for (int i = 0; i < this.Count(); i++)
        {
            PointF rightPoint = this.GetItem(i).StartPoint();
            PointF edge0 = this.GetItem(i).EndPoint();
            if (rightPoint.X > edge0.X)
            {
                this.GetItem(i).Reverse();
            }
            else if (rightPoint.X == edge0.X)
            {
                PointF edge2 = this.GetItem(i).StartPoint();
                PointF edge3 = this.GetItem(i).EndPoint();
                if (edge2.Y > edge3.Y)
                {
                    this.GetItem(i).Reverse();
                }
            }
        }
        this.segments.Sort(LineSegment2.HorizontalComparer());
    }

    /// <summary>
    /// Orients each segment so its start has the smaller Y, or the smaller X when Y is equal (the
    /// left end of a level segment), then sorts with VerticalComparer.
    /// </summary>
    internal void SortHorizontal()
    {
        for (int i = 0; i < this.Count(); i++)
        {
            PointF rightPoint = this.GetItem(i).StartPoint();
            PointF edge0 = this.GetItem(i).EndPoint();
            if (rightPoint.Y > edge0.Y)
            {
                this.GetItem(i).Reverse();
            }
            else if (rightPoint.Y == edge0.Y)
            {
                PointF edge2 = this.GetItem(i).StartPoint();
                PointF edge3 = this.GetItem(i).EndPoint();
                if (edge2.X > edge3.X)
                {
                    this.GetItem(i).Reverse();
                }
            }
        }
        this.segments.Sort(LineSegment2.VerticalComparer());
    }

    internal void AddSegment(LineSegment2 segment)
    {
        // Duplicates by AreEqual are ignored, so they neither change the layer range nor reach the
        // network.
        if (this.Contains(segment))
        {
            return;
        }
        this.segments.Add(segment);
        this.minLayer = Math.Min(this.minLayer, segment.GetLayer());
        this.maxLayer = Math.Max(this.maxLayer, segment.GetLayer());
        if (!this.notifyNetwork)
        {
            return;
        }
        this.network.Add(segment);
    }

    internal bool Contains(LineSegment2 segment)
    {
        bool flag = false;
        for (int i = 0; i < this.Count(); i++)
        {
            if (LineSegment2.AreEqual(this.GetItem(i), segment))
            {
                return true;
            }
        }
        return flag;
    }

    /// <summary>
    /// Scans from the end and removes only the last item equal to segment; returns whether one was
    /// found.
    /// </summary>
    internal bool Remove(LineSegment2 segment)
    {
        bool flag = false;
        int j = this.Count() - 1;
        while (j >= 0)
        {
            if (LineSegment2.AreEqual(this.GetItem(j), segment))
            {
                this.segments.RemoveAt(j);
                return true;
            }
            j--;
        }
        return flag;
    }

    /// <summary>
    /// Removes from this list each item of other through Remove, so at most one match per item, and
    /// returns true if any removal happened.
    /// </summary>
    internal bool MergeFrom(SegmentList other)
    {
        bool flag = false;
        for (int j = 0; j < other.Count(); j++)
        {
            flag |= this.Remove(other.GetItem(j));
        }
        return flag;
    }

    internal int Count()
    {
        return this.segments.Count;
    }
}
