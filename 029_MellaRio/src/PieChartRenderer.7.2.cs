/*
 * Separates overlapping item rectangles of a pie chart by stacking them vertically a BaseScale gap
 * apart, and groups overlapping items into clusters. ArrangeItems takes the first pending index,
 * gathers its group, orders the group by zbu with ReorderRange, pushes the group's head clear of a
 * neighbouring item and stacks the rest behind it, then passes the remaining indices to
 * LayoutGroupVertically. BuildClusters finds overlaps with OverlapsWithTolerance and uses
 * ContainsAll to drop clusters held inside larger ones. MeasureGap, ComputeSweepAngle and
 * ScaleRectangle are small helpers for bounds overflow, slice angles and float bounds.
 */
using System.Collections;
using System;
using System.Drawing;



internal partial struct PieChartRenderer
{
    private static void ArrangeItems(DataSeries3 series, ArrayList indices, Rectangle plotBounds, 
      Rectangle chartBounds, ArrayList overflow)
    {
        ChartData chart = series.kzu();
        // With no pending indices the method returns here without calling LayoutGroupVertically.
        if (indices.Count < 1)
            return;
        // BaseScale serves both as the spacing between stacked items and as the overlap tolerance.
        float gap = BaseScale;
        SeriesCollection2 page = series.lac();
        int firstIndex = (int) indices[0];
        CellData first = page.GetItem(firstIndex).vul();
        // The first index is consumed here, so the following LayoutGroupVertically calls receive a
        // shorter list.
        indices.RemoveAt(0);
        ArrayList group = new ArrayList();
        group.Add(firstIndex);
        CollectConnectedNodes(series, group, indices, first);
        int kind = first.__ne7f6c011776e8db7cd330b54();
        bool ascending;
        bool moveUp;
        // The switch sets the order by zbu and the stacking direction. Any value outside 1 to 4
        // leaves the group unmoved and goes straight on to LayoutGroupVertically.
        switch (kind)
        {
            case 1:
                ascending = true;
                moveUp = true;
                break;
            case 2:
                ascending = false;
                moveUp = false;
                break;
            case 3:
                ascending = true;
                moveUp = false;
                break;
            case 4:
                ascending = false;
                moveUp = true;
                break;
            default:
                LayoutGroupVertically(series, indices, plotBounds, chartBounds, overflow);
                return;
        }
        ReorderRange(series, group, 0, group.Count - 1, ascending);
        CellData current = series.lac().GetItem((int) group[0]).vul();
        int head = (int) group[0];
        CellData neighbour;
        // The neighbour is the page item after the head when ascending, or the one before it
        // otherwise, wrapping around the ends of the page.
        if (ascending)
            neighbour = head != page.Count - 1 ? page.GetItem(head + 1).vul() : page.GetItem(0).vul();
        else
            neighbour = head != 0 ? page.GetItem(head - 1).vul() : page.GetItem(page.Count - 1).vul();
        if (OverlapsWithTolerance(current.zbp, neighbour.zbp, gap))
        {
            if (moveUp)
            {
                // Example: with gap 2, neighbour Y 100 and current Bottom 110, the distance is 10
                // and current rises by 12 to end 2 above the neighbour. If zbv is set, half is 6
                // and the two rectangles move apart by 6 each instead.
                float distance = Math.Abs(neighbour.zbp.Y - current.zbp.Bottom);
                float half = (distance + gap) / 2f;
                if (!neighbour.zbv)
                {
                    current.zbp.Y -= distance + gap;
                }
                else
                {
                    current.zbp.Y -= half;
                    neighbour.zbp.Y += half;
                }
            }
            else
            {
                float distance = Math.Abs(neighbour.zbp.Bottom - current.zbp.Y);
                float half = (distance + gap) / 2f;
                if (!neighbour.zbv)
                {
                    current.zbp.Y += distance + gap;
                }
                else
                {
                    current.zbp.Y += half;
                    neighbour.zbp.Y -= half;
                }
            }
        }
        // Each later group member is placed against the one before it. When moving up and next's
        // bottom lies below current's top, it ends gap above that top. Example: current Y 50, next
        // Bottom 60, gap 2 moves next up 12 to Bottom 48.
        for (int i = 1; i < group.Count; i++)
        {
            CellData next = series.lac().GetItem((int) group[i]).vul();
            if (moveUp)
            {
                float distance = Math.Abs(current.zbp.Y - next.zbp.Bottom);
                next.zbp.Y -= distance + gap;
            }
            else
            {
                float distance = Math.Abs(current.zbp.Bottom - next.zbp.Y);
                next.zbp.Y += distance + gap;
            }
            current = next;
        }
        CellData last = series.lac().GetItem((int) group[group.Count - 1]).vul();
        // Only the last member is tested, because it sits furthest in the stacking direction.
        // Above 0 or below the chart height sends the whole group to overflow.
        bool outside = moveUp ? last.zbp.Y < 0f : last.zbp.Y > chart.GetHeight();
        if (outside)
        {
            for (int j = 0; j < group.Count; j++)
            {
                overflow.Add((int) group[j]);
            }
        }
        LayoutGroupVertically(series, indices, plotBounds, chartBounds, overflow);
    }
    
    private static void ReorderRange(DataSeries3 series, ArrayList indices, int start, int end, 
      bool ascending)
    {
        // Empty and single-item ranges, and ranges past the end of the list, stop the recursion.
        if (end >= indices.Count || start >= indices.Count || end <= start)
            return;
        CellData pivot = series.lac().GetItem((int) indices[start]).vul();
        int moved = 0;
        // Items that sort before the pivot are moved to the front of the range, which pushes the
        // pivot to start + moved. Example ascending with zbu [5,3,8,1]: the pivot 5 ends at
        // position 2 as [1,3,5,8], and the recursion covers 0..1 and 3..3. Ties stay after the
        // pivot.
        for (int index = start + 1; index <= end; index++)
        {
            CellData item = series.lac().GetItem((int) indices[index]).vul();
            bool before = ascending ? item.zbu < pivot.zbu : item.zbu > pivot.zbu;
            if (before)
            {
                // The insert shifts the current item to index + 1, so removing there keeps the
                // list length unchanged.
                indices.Insert(start, indices[index]);
                indices.RemoveAt(index + 1);
                moved++;
            }
        }
        ReorderRange(series, indices, start, start + moved - 1, ascending);
        ReorderRange(series, indices, start + moved + 1, end, ascending);
    }
    
    
        private static bool OverlapsWithTolerance(RectangleF first, RectangleF second, float 
          tolerance)
    {
        first = new RectangleF(first.X, first.Y, first.Width, first.Height);
        second = new RectangleF(second.X, second.Y, second.Width, second.Height);
        // A zero-size first rectangle never counts as overlapping.
        if (first.Width == 0.0 || first.Height == 0.0)
            return false;
        // Inflating both rectangles by half the tolerance on every side lets rectangles up to
        // tolerance apart count as touching. Example: tolerance 2, first (0,0,10,10) and second
        // (11,0,5,10) overlap.
        first.Inflate(tolerance / 2f, tolerance / 2f);
        second.Inflate(tolerance / 2f, tolerance / 2f);
        // The second pass swaps the rectangles so that an edge of either one falling inside the
        // other's spans is found.
        for (int pass = 0; pass < 2; pass++)
        {
            bool horizontal = (second.Left >= first.Left && second.Left <= first.Right) || 
              (second.Right >= first.Left && second.Right <= first.Right);
            bool vertical = (second.Bottom >= first.Top && second.Bottom <= first.Bottom) || 
              (second.Top >= first.Top && second.Top <= first.Bottom);
            if (horizontal && vertical)
                return true;
            RectangleF rectangleF = first;
            first = second;
            second = rectangleF;
        }
        return false;
    }
    
    private static ArrayList GetClusters(DataSeries3 series, Rectangle bounds)
    {
        RectangleF boundsF = new RectangleF((float) bounds.X, (float) bounds.Y, 
      (float) bounds.Width, (float) bounds.Height);
        return BuildClusters(series, boundsF);
    }
    
    private static ArrayList BuildClusters(DataSeries3 series, RectangleF bounds)
    {
        float tolerance = BaseScale;
        SeriesCollection2 page = series.lac();
        ArrayList clusters = new ArrayList();
        for (int index1 = 0; index1 < page.Count; ++index1)
        {
            // Only items whose __n7902699be42c8a8e46fbbb45 value is 0 start clusters or join them.
            // An overlap with any other item still sets flag, so a cluster can hold only index1.
            if ((int) page.GetItem(index1).vul().__n7902699be42c8a8e46fbbb45() == 0)
            {
                ArrayList cluster = new ArrayList();
                bool flag = false;
                for (int index2 = 0; index2 < page.Count; ++index2)
                {
                    if (index1 != index2 && 
                      OverlapsWithTolerance(page.GetItem(index1).vul().zbp, page.GetItem(index2).vul().zbp, tolerance))
                    {
                        flag = true;
                        if ((int) page.GetItem(index2).vul().__n7902699be42c8a8e46fbbb45() == 0)
                            cluster.Add(index2);
                    }
                }
                if (flag)
                {
                    cluster.Add(index1);
                    cluster.Sort();
                    clusters.Add(cluster);
                }
            }
        }
        // Clusters contained in another cluster are removed. After a removal, index1 is
        // decremented and the inner loop breaks, so the outer loop looks at the same position
        // again. Of two equal clusters, the earlier one is removed.
        for (int index1 = 0; index1 < clusters.Count; ++index1)
        {
            ArrayList current = (ArrayList) clusters[index1];
            for (int index2 = index1 + 1; index2 < clusters.Count; ++index2)
            {
                ArrayList other = (ArrayList) clusters[index2];
                if (current.Count > other.Count)
                {
                    if (ContainsAll(other, current))
                    {
                        clusters.RemoveAt(index2);
                        --index1;
                        break;
                    }
                }
                else if (ContainsAll(current, other))
                {
                    clusters.RemoveAt(index1);
                    --index1;
                    break;
                }
            }
        }
        return clusters;
    }
    
    private static bool ContainsAll(ArrayList items, ArrayList container)
    {
        // An empty items list gives true. Contains compares the boxed ints by value.
        for (int index = 0; index < items.Count; ++index)
        {
            if (!container.Contains(items[index]))
                return false;
        }
        return true;
    }
    
    private static void MeasureGapFromRect(Rectangle outer, RectangleF inner, ref float 
      gap)
    {
        RectangleF outerF = new RectangleF((float) outer.X, (float) outer.Y, 
      (float) outer.Width, (float) outer.Height);
        MeasureGap(outerF, inner, ref gap);
    }

    /// <summary>
    /// gap is only ever raised, to the largest amount inner extends past any side of outer, so the
    /// caller's value acts as a floor. Example: outer top 0 and bottom 100 with inner top -5 and
    /// bottom 108 gives at least 8.
    /// </summary>
    private static void MeasureGap(RectangleF outer, RectangleF inner, ref float 
      gap)
    {
        if (inner.Top < outer.Top)
        {
            float num = outer.Top - inner.Top;
            if (num > gap)
                gap = num;
        }
        if (inner.Bottom > outer.Bottom)
        {
            float num = inner.Bottom - outer.Bottom;
            if (num > gap)
                gap = num;
        }
        if (inner.Left < outer.Left)
        {
            float num = outer.Left - inner.Left;
            if (num > gap)
                gap = num;
        }
        if (inner.Right > outer.Right)
        {
            float num = inner.Right - outer.Right;
            if (num > gap)
                gap = num;
        }
    }

    private static double ComputeSweepAngle(double value, double total)
    {
        // A zero total yields a zero angle instead of dividing. Otherwise, for example, value -25
        // with total 100 gives 90 degrees, since only value's sign is dropped.
        if (total == 0)
            return 0;
        return Math.Abs(value) / total * 360.0;
    }
    
    internal static RectangleF ScaleRectangle(Rectangle bounds, double horizontal, double 
      vertical)
    {
        // The integer bounds become float bounds, which GetWidenedPieBounds receives with both
        // factors.
        RectangleF boundsF = new RectangleF((float) bounds.X, (float) bounds.Y, 
      (float) bounds.Width, (float) bounds.Height);
        return GetWidenedPieBounds(boundsF, horizontal, vertical);
    }
}
