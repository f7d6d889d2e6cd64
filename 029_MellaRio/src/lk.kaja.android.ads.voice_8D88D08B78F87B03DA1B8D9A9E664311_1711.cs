internal partial struct PieChartRenderer
{
    private static void SetNodePorts(DataSeries3 series, double scale)
    {
        SeriesCollection2 points = series.GetPoints();
        // The length is computed before the leader-line check, so it is simply unused when the
        // series has no leader lines. Example: a left label with Bounds X=20, Y=40, width 50,
        // height 10 gets anchor (70, 45); if length is 10, its elbow is (80, 45).
        double length = scale * DefaultMinRatio;
        // Without leader lines nothing is touched, not even the IsAdjusted flags that
        // LayoutGroupVertically reads later.
        if (!series.HasLeaderLines())
        {
            return;
        }
        for (int index = 0; index < points.Count; index++)
        {
            // Only BestFit labels take part; labels with any other position keep their current
            // ports and flags.
            if (points.GetItem(index).GetLabel().GetPosition() != LabelPosition4.BestFit)
            {
                continue;
            }
            CellData label = points.GetItem(index).GetLabel();
            // The flag is set before the elbow check, so a label that already has an elbow still
            // counts as adjusted. LayoutGroupVertically then splits an overlap with it instead of
            // moving only its own label.
            label.IsAdjusted = true;
            // A non-empty elbow means the ports were already placed, and they are kept as they
            // are.
            if (!label.ElbowPoint.IsEmpty)
            {
                continue;
            }
            // A label on the left attaches its leader line at its right edge, with the elbow
            // further right toward the pie. A label on the right mirrors this on its left edge.
            if (label.IsOnLeft())
            {
                label.AnchorPoint = new System.Drawing.PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                label.ElbowPoint = new System.Drawing.PointF(label.Bounds.Right + (float)length, label.AnchorPoint.Y);
            }
            else
            {
                label.AnchorPoint = new System.Drawing.PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                label.ElbowPoint = new System.Drawing.PointF(label.Bounds.X - (float)length, label.AnchorPoint.Y);
            }
        }
    }

    private static void OffsetNodeBranches(DataSeries3 series, double scale, System.Collections.ArrayList groups)
    {
        // Because gap and radius are equal, the horizontal distance from Origin to the label's
        // near edge lies between gap (Angle pointing straight up or down) and twice gap (Angle
        // pointing sideways).
        double gap = scale * DefaultMinRatio;
        double radius = gap;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            // Each group must be an ArrayList of boxed int point indices; any other element type
            // makes these casts throw.
            System.Collections.ArrayList group = (System.Collections.ArrayList)groups[groupIndex];
            for (int index = 0; index < group.Count; index++)
            {
                CellData label = series.GetPoints().GetItem((int)group[index]).GetLabel();
                label.IsAdjusted = true;
                // Labels that already have an elbow keep both their bounds and their ports; only
                // the flag above changes.
                if (!label.ElbowPoint.IsEmpty)
                {
                    continue;
                }
                if (label.IsOnLeft())
                {
                    // Math.Cos takes Angle in radians. Example with gap 10 and Angle 0: a left
                    // label's right edge lands 20 left of Origin.X, and a right label's left edge
                    // lands 20 right of it.
                    label.Bounds.X = (float)(label.Origin.X - label.Bounds.Width - gap - radius * System.Math.Abs(System.Math.Cos(label.Angle)));
                }
                else
                {
                    label.Bounds.X = (float)(label.Origin.X + gap + radius * System.Math.Abs(System.Math.Cos(label.Angle)));
                }
                // Labels in the upper half are lifted above Origin and lower-half labels are
                // pushed below it. Subtracting half the height in both cases centres the box
                // vertically on the offset point.
                if (!label.IsInLowerHalf())
                {
                    label.Bounds.Y = (float)(label.Origin.Y - radius * System.Math.Abs(System.Math.Sin(label.Angle)) - label.Bounds.Height / 2f);
                }
                else
                {
                    label.Bounds.Y = (float)(label.Origin.Y + radius * System.Math.Abs(System.Math.Sin(label.Angle)) - label.Bounds.Height / 2f);
                }
                // Anchor and elbow are derived from the new bounds, so they must be set after the
                // box has been moved.
                if (label.IsOnLeft())
                {
                    label.AnchorPoint = new System.Drawing.PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                    label.ElbowPoint = new System.Drawing.PointF(label.Bounds.Right + (float)gap, label.AnchorPoint.Y);
                }
                else
                {
                    label.AnchorPoint = new System.Drawing.PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                    label.ElbowPoint = new System.Drawing.PointF(label.Bounds.X - (float)gap, label.AnchorPoint.Y);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the two methods above, this one overwrites ports even where an elbow already exists.
    /// It neither moves bounds nor sets IsAdjusted, and it skips every index that appears in
    /// excluded.
    /// </summary>
    private static void SpaceNodeColumns(DataSeries3 series, double scale, System.Collections.ArrayList groups, System.Collections.ArrayList excluded)
    {
        double length = scale * DefaultMinRatio;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            System.Collections.ArrayList group = (System.Collections.ArrayList)groups[groupIndex];
            for (int index = 0; index < group.Count; index++)
            {
                int match = 0;
                // This is a linear search: match reaches excluded.Count only when no entry equals
                // the index. The cost is the group size times the excluded size.
                for (; match < excluded.Count; match++)
                {
                    if ((int)group[index] == (int)excluded[match])
                    {
                        break;
                    }
                }
                if (match != excluded.Count)
                {
                    continue;
                }
                CellData label = series.GetPoints().GetItem((int)group[index]).GetLabel();
                if (label.IsOnLeft())
                {
                    label.AnchorPoint = new System.Drawing.PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                    label.ElbowPoint = new System.Drawing.PointF(label.Bounds.Right + (float)length, label.AnchorPoint.Y);
                }
                else
                {
                    label.AnchorPoint = new System.Drawing.PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                    label.ElbowPoint = new System.Drawing.PointF(label.Bounds.X - (float)length, label.AnchorPoint.Y);
                }
            }
        }
    }

    private static void LayoutEachGroup(DataSeries3 series, System.Collections.ArrayList groups, System.Drawing.Rectangle plotBounds, System.Drawing.Rectangle chartBounds, System.Collections.ArrayList overflow)
    {
        // LayoutGroupVertically consumes the list it is given, so every inner group list is empty
        // once this loop ends and cannot be reused by the caller.
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            System.Collections.ArrayList group = (System.Collections.ArrayList)groups[groupIndex];
            LayoutGroupVertically(series, group, plotBounds, chartBounds, overflow);
        }
        // The reset runs only after every group is laid out, so a label moved as a neighbour of
        // another group is still restored if its own index overflowed.
        for (int index = 0; index < overflow.Count; index++)
        {
            CellData label = series.GetPoints().GetItem((int)overflow[index]).GetLabel();
            // Restoring OriginalBounds undoes all vertical shifting. The empty anchor and elbow
            // make SetNodePorts and OffsetNodeBranches treat the label as unplaced if they run on
            // it again.
            label.Bounds = label.OriginalBounds;
            label.AnchorPoint = System.Drawing.PointF.Empty;
            label.ElbowPoint = System.Drawing.PointF.Empty;
        }
    }

    private static void LayoutGroupVertically(DataSeries3 series, System.Collections.ArrayList pending, System.Drawing.Rectangle plotBounds, System.Drawing.Rectangle chartBounds, System.Collections.ArrayList overflow)
    {
        ChartData chart = series.GetChartData();
        // Each call removes at least the first index from pending, so the recursion at the end
        // stops once pending is empty.
        if (pending.Count < 1)
        {
            return;
        }
        // BaseScale is the minimum vertical spacing kept between stacked labels and is also the
        // tolerance used in the overlap test.
        float gap = BaseScale;
        SeriesCollection2 points = series.GetPoints();
        int first = (int)pending[0];
        CellData firstLabel = points.GetItem(first).GetLabel();
        pending.RemoveAt(0);
        System.Collections.ArrayList group = new System.Collections.ArrayList();
        group.Add((object)first);
        // This moves every pending index whose label shares the first label's quadrant into group,
        // so the recursive call below sees only the other quadrants.
        CollectConnectedNodes(series, group, pending, firstLabel);
        CellData current;
        CellData neighbour;
        CellData last;
        // Quadrants 1 and 4 stack labels upward (Y decreasing) and 2 and 3 stack downward. A
        // quadrant outside 1 to 4 matches no case, so its group is removed from pending without
        // being laid out.
        switch (firstLabel.GetQuadrant())
        {
            case 1:
                ReorderRange(series, group, 0, group.Count - 1, true);
                current = series.GetPoints().GetItem((int)group[0]).GetLabel();
                // The neighbour is the label of the next point index, wrapping from the last point
                // to point 0. It may belong to another group or quadrant.
                if ((int)group[0] != points.Count - 1)
                {
                    neighbour = points.GetItem((int)group[0] + 1).GetLabel();
                }
                else
                {
                    neighbour = points.GetItem(0).GetLabel();
                }
                if (OverlapsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    // Example: current bottom 100, neighbour top 95, gap 4 gives distance 5. An
                    // unadjusted neighbour stays put and current moves up 9; an adjusted one
                    // shares the move, 4.5 each way.
                    float distance = System.Math.Abs(neighbour.Bounds.Y - current.Bounds.Bottom);
                    float half = (distance + gap) / 2f;
                    if (!neighbour.IsAdjusted)
                    {
                        current.Bounds.Y -= distance + gap;
                    }
                    else
                    {
                        current.Bounds.Y -= half;
                        neighbour.Bounds.Y += half;
                    }
                }
                // Each label is pushed up by the absolute distance between the previous label's
                // top and its own bottom, plus gap. Because of the absolute value, a label already
                // far above moves further up rather than down. Example: current top 50 and next
                // bottom 60 give a shift of 14, leaving next's bottom at 46.
                for (int index = 1; index < group.Count; index++)
                {
                    CellData next = series.GetPoints().GetItem((int)group[index]).GetLabel();
                    float offset = System.Math.Abs(current.Bounds.Y - next.Bounds.Bottom);
                    next.Bounds.Y -= offset + gap;
                    current = next;
                }
                last = series.GetPoints().GetItem((int)group[group.Count - 1]).GetLabel();
                // Only the last label in the stack is checked. If its top is above 0, the whole
                // group is recorded as overflow and later restored by LayoutEachGroup.
                if (last.Bounds.Y < 0f)
                {
                    for (int index = 0; index < group.Count; index++)
                    {
                        overflow.Add((object)(int)group[index]);
                    }
                }
                break;
            case 2:
                ReorderRange(series, group, 0, group.Count - 1, false);
                current = series.GetPoints().GetItem((int)group[0]).GetLabel();
                // This is the mirror of case 1: the neighbour is the previous point, wrapping from
                // point 0 to the last one, and labels are pushed downward.
                if ((int)group[0] != 0)
                {
                    neighbour = points.GetItem((int)group[0] - 1).GetLabel();
                }
                else
                {
                    neighbour = points.GetItem(points.Count - 1).GetLabel();
                }
                if (OverlapsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    float distance = System.Math.Abs(neighbour.Bounds.Bottom - current.Bounds.Y);
                    float half = (distance + gap) / 2f;
                    if (!neighbour.IsAdjusted)
                    {
                        current.Bounds.Y += distance + gap;
                    }
                    else
                    {
                        current.Bounds.Y += half;
                        neighbour.Bounds.Y -= half;
                    }
                }
                for (int index = 1; index < group.Count; index++)
                {
                    CellData next = series.GetPoints().GetItem((int)group[index]).GetLabel();
                    float offset = System.Math.Abs(current.Bounds.Bottom - next.Bounds.Y);
                    next.Bounds.Y += offset + gap;
                    current = next;
                }
                last = series.GetPoints().GetItem((int)group[group.Count - 1]).GetLabel();
                // Only the top of the last label is compared with the chart height, so a label
                // that merely crosses the bottom edge is not counted as overflow.
                if (last.Bounds.Y > chart.GetHeight())
                {
                    for (int index = 0; index < group.Count; index++)
                    {
                        overflow.Add((object)(int)group[index]);
                    }
                }
                break;
            case 3:
                // This is the same downward stacking as case 2, but it checks the next point as
                // neighbour and passes true to ReorderRange, as in case 1.
                ReorderRange(series, group, 0, group.Count - 1, true);
                current = series.GetPoints().GetItem((int)group[0]).GetLabel();
                if ((int)group[0] != points.Count - 1)
                {
                    neighbour = points.GetItem((int)group[0] + 1).GetLabel();
                }
                else
                {
                    neighbour = points.GetItem(0).GetLabel();
                }
                if (OverlapsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    float distance = System.Math.Abs(neighbour.Bounds.Bottom - current.Bounds.Y);
                    float half = (distance + gap) / 2f;
                    if (!neighbour.IsAdjusted)
                    {
                        current.Bounds.Y += distance + gap;
                    }
                    else
                    {
                        current.Bounds.Y += half;
                        neighbour.Bounds.Y -= half;
                    }
                }
                for (int index = 1; index < group.Count; index++)
                {
                    CellData next = series.GetPoints().GetItem((int)group[index]).GetLabel();
                    float offset = System.Math.Abs(current.Bounds.Bottom - next.Bounds.Y);
                    next.Bounds.Y += offset + gap;
                    current = next;
                }
                last = series.GetPoints().GetItem((int)group[group.Count - 1]).GetLabel();
                if (last.Bounds.Y > chart.GetHeight())
                {
                    for (int index = 0; index < group.Count; index++)
                    {
                        overflow.Add((object)(int)group[index]);
                    }
                }
                break;
            case 4:
                // This is the same upward stacking as case 1, but it checks the previous point as
                // neighbour and passes false to ReorderRange, as in case 2.
                ReorderRange(series, group, 0, group.Count - 1, false);
                current = series.GetPoints().GetItem((int)group[0]).GetLabel();
                if ((int)group[0] != 0)
                {
                    neighbour = points.GetItem((int)group[0] - 1).GetLabel();
                }
                else
                {
                    neighbour = points.GetItem(points.Count - 1).GetLabel();
                }
                if (OverlapsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    float distance = System.Math.Abs(neighbour.Bounds.Y - current.Bounds.Bottom);
                    float half = (distance + gap) / 2f;
                    if (!neighbour.IsAdjusted)
                    {
                        current.Bounds.Y -= distance + gap;
                    }
                    else
                    {
                        current.Bounds.Y -= half;
                        neighbour.Bounds.Y += half;
                    }
                }
                for (int index = 1; index < group.Count; index++)
                {
                    CellData next = series.GetPoints().GetItem((int)group[index]).GetLabel();
                    float offset = System.Math.Abs(current.Bounds.Y - next.Bounds.Bottom);
                    next.Bounds.Y -= offset + gap;
                    current = next;
                }
                last = series.GetPoints().GetItem((int)group[group.Count - 1]).GetLabel();
                if (last.Bounds.Y < 0f)
                {
                    for (int index = 0; index < group.Count; index++)
                    {
                        overflow.Add((object)(int)group[index]);
                    }
                }
                break;
        }
        // The remaining indices, which are all in other quadrants, are handled by the next
        // recursive call with the same shared overflow list.
        LayoutGroupVertically(series, pending, plotBounds, chartBounds, overflow);
    }

    private static System.Collections.ArrayList CollectConnectedNodes(DataSeries3 series, System.Collections.ArrayList group, System.Collections.ArrayList candidates, CellData reference)
    {
        // Matching candidates are moved into group in their existing order. The returned list is
        // the same instance passed in.
        for (int index = 0; index < candidates.Count; index++)
        {
            CellData label = series.GetPoints().GetItem((int)candidates[index]).GetLabel();
            if (label.GetQuadrant() != reference.GetQuadrant())
            {
                continue;
            }
            group.Add(candidates[index]);
            candidates.RemoveAt(index);
            // RemoveAt shifts later items down by one, so the index is stepped back to avoid
            // skipping the item that moved into this slot.
            index--;
        }
        return group;
    }

    private static object[] PartitionByKind(DataSeries3 series, System.Collections.ArrayList items)
    {
        // Bucket k-1 collects the indices whose label is in quadrant k. An index with any other
        // quadrant value is dropped, and items itself is not changed.
        object[] buckets = new object[4] { new System.Collections.ArrayList(), new System.Collections.ArrayList(), new System.Collections.ArrayList(), new System.Collections.ArrayList() };
        for (int index = 0; index < items.Count; index++)
        {
            CellData label = series.GetPoints().GetItem((int)items[index]).GetLabel();
            int quadrant = label.GetQuadrant();
            switch (quadrant)
            {
                case 1:
                    ((System.Collections.ArrayList)buckets[0]).Add(items[index]);
                    break;
                case 2:
                    ((System.Collections.ArrayList)buckets[1]).Add(items[index]);
                    break;
                case 3:
                    ((System.Collections.ArrayList)buckets[2]).Add(items[index]);
                    break;
                case 4:
                    ((System.Collections.ArrayList)buckets[3]).Add(items[index]);
                    break;
            }
        }
        return buckets;
    }
}
