/*
 * Groups shapes into clusters and then reshapes those clusters into final groups. ComputeClusters
 * grows each cluster from an unvisited seed shape, breadth first. It looks up nearby shapes
 * through a SpatialGrid and admits a neighbour only if its angle, size, distance, score and edge
 * geometry fit. The shared IsVisited flag on each shape keeps it in at most one cluster.
 * GroupShapes then runs every cluster through sprᤷ.ᜀ, sprᤷ.ᜁ and GroupPacker.RefineLayout.
 * Survivors go through split, layout and rebalance passes, and the same filter runs once more at
 * the end.
 */
using System;
using System.Collections;
using System.Drawing;

#pragma warning disable 1591

internal class ShapeGrouper
{
    public ShapeGrouper()
    {
    }

    #region Static Methods

    /// <summary>
    /// Returns only the groups whose final GroupPacker.RefineLayout call returns true; clusters
    /// rejected on the first filter never reach the split, layout or rebalance passes.
    /// </summary>
    public static ArrayList GroupShapes(ArrayList shapes, byte[,] mask, int width, int height, double angleTolerance, bool allowSizeVariation)
    {
        var clusters = ComputeClusters(shapes, width, height, angleTolerance, allowSizeVariation);
        var groups = new ArrayList();
        foreach (MarginNode cluster in clusters)
        {
            sprᤷ.ᜀ(cluster, width, height);
            sprᤷ.ᜁ(cluster, width, height);
            if (GroupPacker.RefineLayout(cluster))
            {
                groups.Add(cluster);
            }
        }
        // groups.Count is read again on every iteration, so any groups added to the list while the
        // loop runs are visited too. Each group is passed to SplitLevel repeatedly until it
        // returns false.
        for (int index = 0; index < groups.Count; index++)
        {
            while (GroupPacker.SplitLevel((MarginNode)groups[index], groups, width, height))
            {
            }
        }
        // Runs only after splitting has finished for every group, and repeats LayOutLevel per
        // group until it returns false.
        for (int index = 0; index < groups.Count; index++)
        {
            while (GroupPacker.LayOutLevel((MarginNode)groups[index], groups, width, height))
            {
            }
        }
        for (int index = 0; index < groups.Count; index++)
        {
            GroupPacker.Rebalance((MarginNode)groups[index], width, height);
        }
        // After rebalancing, every group is filtered again through sprᤷ.ᜀ, sprᤷ.ᜁ and RefineLayout
        // into a fresh list.
        var rebalanced = groups;
        groups = new ArrayList();
        foreach (MarginNode group in rebalanced)
        {
            sprᤷ.ᜀ(group, width, height);
            sprᤷ.ᜁ(group, width, height);
            if (GroupPacker.RefineLayout(group))
            {
                groups.Add(group);
            }
        }
        return groups;
    }

    /// <summary>
    /// Returns true when the smaller shape's four points all sit within the larger shape's two
    /// spans, measured from the larger shape's points; ComputeClusters then rejects the candidate.
    /// </summary>
    protected static bool IsNear(LayoutNode first, LayoutNode second, double minSize, double maxSize)
    {
        // Shapes under size 30, or pairs whose sizes differ by less than 5, are never treated as
        // near.
        if (maxSize < 30.0)
        {
            return false;
        }
        if (maxSize - minSize < 5.0)
        {
            return false;
        }
        LayoutNode larger;
        LayoutNode smaller;
        // On equal MinValue, second becomes the larger shape.
        if (second.MinValue < first.MinValue)
        {
            larger = first;
            smaller = second;
        }
        else
        {
            larger = second;
            smaller = first;
        }
        // spanX is the Origin2-to-Offset length and spanY the Center-to-Anchor length of the
        // larger shape; each of the eight distances below must fit within one of them.
        double spanX = GeometryUtils.Distance(larger.Origin2, larger.Offset);
        double spanY = GeometryUtils.Distance(larger.Center, larger.Anchor);
        if (spanX < GeometryUtils.Distance(larger.Origin2, smaller.Origin2) || spanX < GeometryUtils.Distance(larger.Origin2, smaller.Offset))
        {
            return false;
        }
        if (spanX < GeometryUtils.Distance(larger.Offset, smaller.Offset) || spanX < GeometryUtils.Distance(larger.Offset, smaller.Origin2))
        {
            return false;
        }
        if (spanY < GeometryUtils.Distance(larger.Center, smaller.Center) || spanY < GeometryUtils.Distance(larger.Center, smaller.Anchor))
        {
            return false;
        }
        if (spanY < GeometryUtils.Distance(larger.Anchor, smaller.Anchor) || spanY < GeometryUtils.Distance(larger.Anchor, smaller.Center))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds shape to group only if the two segments meet within tolerance and lie no more than
    /// maxDistance apart. On success, the out values of TryGetCircleTangent replace the group's
    /// Weight2 and LeftMargin, and the shape is marked visited.
    /// </summary>
    protected static bool TryAttach(Point firstStart, Point firstEnd, Point secondStart, Point secondEnd, MarginNode group, LayoutNode shape, double maxDistance, double tolerance)
    {
        if (!GeometryUtils.SegmentsIntersectWithinTolerance(firstStart, firstEnd, secondStart, secondEnd, tolerance))
        {
            return false;
        }
        double distance = GeometryUtils.SegmentDistance(firstStart, firstEnd, secondStart, secondEnd);
        // Written as a negation, so a NaN distance is also rejected.
        if (!(distance <= maxDistance))
        {
            return false;
        }
        double angle = 0.0;
        double margin = 0.0;
        group.Items.Add(shape);
        GeometryUtils.TryGetCircleTangent(shape.Weight2, shape.MinValue, group.Weight2, group.LeftMargin, Math.PI, out angle, out margin);
        group.Weight2 = angle;
        group.LeftMargin = margin;
        shape.IsVisited = true;
        return true;
    }

    /// <summary>
    /// Each seed starts a group with its own Weight2 and MinValue. The loop over group.Items grows
    /// the group while it iterates, so newly attached shapes get their own neighbourhood searched
    /// in turn.
    /// </summary>
    protected static ArrayList ComputeClusters(ArrayList shapes, int width, int height, double angleTolerance, bool allowSizeVariation)
    {
        // Two sizes may differ by a factor of up to 4.5, or 1.5 when allowSizeVariation is false.
        // For example, sizes 10 and 16 give a ratio of 1.6, which is rejected under 1.5.
        double maxSizeRatio = 4.5;
        if (!allowSizeVariation)
        {
            maxSizeRatio = 1.5;
        }
        // A zero tolerance is passed to TryAttach. maxReach caps reach at 500 however large the
        // shapes are.
        double attachTolerance = 0.0;
        double maxReach = 500.0;
        var groups = new ArrayList();
        ShapeOutlines.CenterShapes(shapes);
        var grid = new SpatialGrid(shapes, width, height);
        foreach (LayoutNode seed in shapes)
        {
            if (seed.IsVisited)
            {
                continue;
            }
            MarginNode group = new MarginNode();
            group.Weight2 = seed.Weight2;
            group.LeftMargin = seed.MinValue;
            group.Items.Add(seed);
            seed.IsVisited = true;
            groups.Add(group);
            for (int index = 0; index < group.Items.Count; index++)
            {
                var current = (LayoutNode)group.Items[index];
                ShapeOutlines.ProjectCorners(current, group.Weight2, width, height);
                // QueryNeighbors returns a new list, so adding candidates to group.Items inside
                // this loop does not disturb the enumeration. The current shape is already visited
                // and is skipped.
                foreach (LayoutNode candidate in grid.QueryNeighbors(current, current.MinValue))
                {
                    if (candidate.IsVisited)
                    {
                        continue;
                    }
                    if (angleTolerance < GeometryUtils.AngleDifference(group.Weight2, candidate.Weight2))
                    {
                        continue;
                    }
                    double minSize = Math.Min(candidate.MinValue, current.MinValue);
                    double maxSize = Math.Max(candidate.MinValue, current.MinValue);
                    if (maxSizeRatio < maxSize / minSize)
                    {
                        continue;
                    }
                    double reach = Math.Min(minSize, maxReach);
                    double centerDistance = GeometryUtils.Distance(current.Location, candidate.Location);
                    // Centers more than twice the larger size apart are rejected. With sizes 10
                    // and 12, anything beyond 24 is skipped.
                    if (maxSize * 2.0 < centerDistance)
                    {
                        continue;
                    }
                    double minScore = Math.Min(candidate.Score, current.Score);
                    // A weak score matters only when the sizes differ by more than 25%. With a min
                    // score of 0.3 and sizes 10 and 13, 13 exceeds 12.5 and the pair is skipped.
                    if (minScore < 0.35 && minSize * 1.25 < maxSize)
                    {
                        continue;
                    }
                    // A very small current shape (under 6) next to a candidate more than 2.5 times
                    // larger is projected with the candidate's angle instead of the group's. Every
                    // candidate re-projects both shapes, so this does not carry over to the next
                    // candidate.
                    if (2.5 * current.MinValue < candidate.MinValue && current.MinValue < 6.0)
                    {
                        ShapeOutlines.ProjectCorners(candidate, candidate.Weight2, width, height);
                        ShapeOutlines.ProjectCorners(current, candidate.Weight2, width, height);
                    }
                    else
                    {
                        ShapeOutlines.ProjectCorners(candidate, group.Weight2, width, height);
                        ShapeOutlines.ProjectCorners(current, group.Weight2, width, height);
                    }
                    // Groups whose Weight2 is more than π/4 from zero test the bottom and left
                    // edges; otherwise the top and right edges are used.
                    if (0.7853981633974483 < Math.Abs(group.Weight2))
                    {
                        double bottomGap = GeometryUtils.DistanceToLine(candidate.Center, current.BottomEdge);
                        double leftGap = GeometryUtils.DistanceToLine(candidate.Origin2, current.LeftEdge);
                        // The candidate is dropped only when both edge gaps exceed twice reach.
                        if (reach * 2.0 < bottomGap && reach * 2.0 < leftGap)
                        {
                            continue;
                        }
                        if (IsNear(candidate, current, minSize, maxSize))
                        {
                            continue;
                        }
                        // If the first edge attaches, the second is not tried. If it fails, the
                        // candidate stays unvisited and can still join through the second edge or
                        // a later shape.
                        if (bottomGap <= reach * 2.0 && TryAttach(candidate.Center, candidate.Offset, current.Origin2, current.Anchor, group, candidate, reach, attachTolerance))
                        {
                            continue;
                        }
                        if (leftGap <= reach * 2.0)
                        {
                            TryAttach(candidate.Origin2, candidate.Anchor, current.Center, current.Offset, group, candidate, reach, attachTolerance);
                        }
                    }
                    else
                    {
                        double topGap = GeometryUtils.DistanceToLine(candidate.Offset, current.TopEdge);
                        double rightGap = GeometryUtils.DistanceToLine(candidate.Center, current.RightEdge);
                        if (reach * 2.0 < topGap && reach * 2.0 < rightGap)
                        {
                            continue;
                        }
                        if (IsNear(candidate, current, minSize, maxSize))
                        {
                            continue;
                        }
                        if (topGap <= reach * 2.0 && TryAttach(candidate.Anchor, candidate.Offset, current.Origin2, current.Center, group, candidate, reach, attachTolerance))
                        {
                            continue;
                        }
                        if (rightGap <= reach * 2.0)
                        {
                            TryAttach(candidate.Origin2, candidate.Center, current.Anchor, current.Offset, group, candidate, reach, attachTolerance);
                        }
                    }
                }
            }
        }
        return groups;
    }

    /// <summary>
    /// Buckets shapes by their Location into a fixed grid so that neighbour queries scan only
    /// nearby cells instead of every shape.
    /// </summary>
    protected class SpatialGrid
    {
        public SpatialGrid(ArrayList shapes, int width, int height)
        {
            this.ViewWidth = width;
            this.ViewHeight = height;
            this.BuildCells();
            this.AssignShapes(shapes);
        }

        protected int ViewWidth;
        protected int ViewHeight;
        /// <summary>
        /// Indexed as [column, row].
        /// </summary>
        protected ArrayList[,] cells;
        protected int Columns;
        protected int Rows;
        protected float CellWidth;
        protected float CellHeight;
        private const int MaxDivisions = 256;
        private const float MinCellSize = 16f;

        protected void BuildCells()
        {
            this.ComputeDivision(this.ViewWidth, out this.Columns, out this.CellWidth);
            this.ComputeDivision(this.ViewHeight, out this.Rows, out this.CellHeight);
            this.cells = new ArrayList[this.Columns, this.Rows];
            for (int column = 0; column < this.Columns; column++)
            {
                for (int row = 0; row < this.Rows; row++)
                {
                    this.cells[column, row] = new ArrayList();
                }
            }
        }

        /// <summary>
        /// Cells are at least 16 wide, with at most 256 per axis. For size 8000, 16 × 256 = 4096
        /// fits, so there are 256 cells of 31.25 each. For size 1000, count is 1000/16 truncated,
        /// plus one, which is 63 cells of 16, covering 1008.
        /// </summary>
        protected void ComputeDivision(int size, out int count, out float cellSize)
        {
            cellSize = MinCellSize;
            count = MaxDivisions;
            if (cellSize * count <= size)
            {
                cellSize = (float)size / (float)count;
                return;
            }
            count = (int)(size / cellSize) + 1;
        }

        /// <summary>
        /// Shapes whose location falls outside the grid are not stored and so are never returned by
        /// a query. Because the cast truncates toward zero, an X between -16 and 0 still lands in
        /// column 0.
        /// </summary>
        protected void AssignShapes(ArrayList shapes)
        {
            foreach (LayoutNode shape in shapes)
            {
                Point location = shape.Location;
                int column = (int)(location.X / this.CellWidth);
                int row = (int)(location.Y / this.CellHeight);
                if (column >= 0 && column < this.Columns && row >= 0 && row < this.Rows)
                {
                    this.cells[column, row].Add(shape);
                }
            }
        }

        public ArrayList QueryNeighbors(LayoutNode shape, double radius)
        {
            ArrayList result = new ArrayList();
            Point location = shape.Location;
            int column = (int)(location.X / this.CellWidth);
            int row = (int)(location.Y / this.CellHeight);
            // The span always adds one cell beyond the truncated radius. Radius 40 with 16-wide
            // cells gives 2 + 1 = 3 cells on each side.
            int columnSpan = ((int)(radius / this.CellWidth)) + 1;
            int rowSpan = ((int)(radius / this.CellHeight)) + 1;
            int firstColumn = column - columnSpan;
            int lastColumn = column + columnSpan;
            int firstRow = row - rowSpan;
            int lastRow = row + rowSpan;
            // Clamping can leave firstColumn above lastColumn when the query shape lies far
            // outside the grid. In that case the loops add nothing and an empty list is returned.
            if (firstColumn < 0)
                firstColumn = 0;
            if (this.Columns <= lastColumn)
                lastColumn = this.Columns - 1;
            if (firstRow < 0)
                firstRow = 0;
            if (this.Rows <= lastRow)
                lastRow = this.Rows - 1;
            for (int c = firstColumn; c <= lastColumn; c++)
            {
                for (int r = firstRow; r <= lastRow; r++)
                {
                    result.AddRange(this.cells[c, r]);
                }
            }
            return result;
        }
    }

    #endregion
}
