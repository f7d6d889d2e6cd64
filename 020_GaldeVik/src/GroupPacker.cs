/*
 * Decides whether a group of layout items should be split, merged, trimmed or kept, working on a
 * MarginNode whose Items are LayoutNodes. LayOutLevel, MergeLevel and SplitLevel each detach at
 * most one subset per call into a new MarginNode appended to the caller's results list, shrink the
 * level in place, and return true only when they did so. Rebalance may replace the level's items
 * without creating a new node, and RefineLayout stores summary statistics on the level and then
 * applies fixed acceptance thresholds. The sprᤷ pair is called on a node before its geometry is
 * read and again after its item list changes.
 */
using System;
using System.Collections;
using System.Drawing;

class GroupPacker
{
    /// <summary>
    /// Scans left to right and collects each stretch of consecutive positive values as a Run of
    /// start index and length. A run is closed and added only when a zero follows it, so a run
    /// still open at the last index is not returned. Negative values neither extend nor close a
    /// run.
    /// </summary>
    protected static ArrayList GroupNonZeroRuns(int[] values)
    {
        ArrayList array = new ArrayList();
        bool flag = true;
        Run run = null;
        for (int i = 0; i < values.Length; i++ )
        {
            if (0 < values[i])
            {
                if (flag)
                {
                    run = new Run();
                    run.Start = i;
                    run.Length = 1;
                    flag = false;
                }
                else
                {
                    run.Length++;
                }
            }
            else if (!flag && values[i] == 0)
            {
                array.Add(run);
                flag = true;
            }
        }
        return array;
    }
    /// <summary>
    /// Projects the items onto one axis of the level and looks for empty stretches between them; if
    /// one stretch is far longer than the typical gap, the items before it are split off.
    /// </summary>
    public static bool LayOutLevel(MarginNode level, ArrayList results, int width, int height)
    {
        if (level.Items.Count < 2)
        {
            return false;
        }
        sprᤷ.ᜀ(level, width, height);
        sprᤷ.ᜁ(level, width, height);
        foreach (LayoutNode node in level.Items)
        {
            ShapeOutlines.ProjectCorners(node, level.Weight2, width, height);
        }
        int size = 0;
        // The threshold equals π/4 and picks which pair of edges defines the axis; the same test
        // is repeated below so that sizing, coverage and splitting all use the same axis.
        if (Math.Abs(level.Weight2) > 0.78539816339744828)
        {
            size = (int)Math.Round(GeometryUtils.Distance(level.Origin2, level.Center)) + 1;
        }
        else
        {
            size = (int)Math.Round(GeometryUtils.Distance(level.Origin2, level.Anchor)) + 1;
        }
        // Each slot stands for one unit of distance from Origin2; 0xff marks it uncovered and
        // items zero their covered interval, so the runs found later are the uncovered gaps.
        int[] gaps = new int[size];
        for (int i = 0; i < size; i++)
        {
            gaps[i] = 0xff;
        }
        foreach (LayoutNode node in level.Items)
        {
            int start = 0;
            int end = 0;
            Point point;
            if (Math.Abs(level.Weight2) > 0.78539816339744828)
            {
                if (GeometryUtils.TryIntersect(node.BottomEdge, level.TopEdge, out point))
                {
                    start = (int)GeometryUtils.Distance(level.Origin2, point);
                }
                if (GeometryUtils.TryIntersect(node.LeftEdge, level.TopEdge, out point))
                {
                    end = (int)GeometryUtils.Distance(level.Origin2, point);
                }
            }
            else
            {
                if (GeometryUtils.TryIntersect(node.TopEdge, level.BottomEdge, out point))
                {
                    start = (int)GeometryUtils.Distance(level.Origin2, point);
                }
                if (GeometryUtils.TryIntersect(node.RightEdge, level.BottomEdge, out point))
                {
                    end = (int)GeometryUtils.Distance(level.Origin2, point);
                }
            }
            // Also skips an item when neither intersection was found, since start and end then
            // both stay 0 only if the edges produced no later end.
            if (end < start)
            {
                continue;
            }
            // Only the end is clamped to the array; the loop writes start..end inclusive.
            end = Math.Min(end, size - 1);
            for (int i = start; i <= end; i++)
            {
                gaps[i] = 0;
            }
        }
        ArrayList runs = GroupNonZeroRuns(gaps);
        if (runs.Count < 2)
        {
            return false;
        }
        double average = 0.0;
        foreach (Run run in runs)
        {
            average += run.Length;
        }
        average /= runs.Count;
        // The floor of 3 stops a level full of tiny gaps from making every moderate gap look huge.
        // Example: nine runs of 2 and one of 50 give an average of 6.8, and 50 exceeds 6 × 6.8 =
        // 40.8, so that run triggers a split.
        average = Math.Max(average, 3.0);
        foreach (Run run in runs)
        {
            if (average * 6.0 < run.Length)
            {
                MarginNode split = new MarginNode();
                foreach (LayoutNode node in level.Items)
                {
                    int position = 0;
                    Point point;
                    if (Math.Abs(level.Weight2) > 0.78539816339744828)
                    {
                        if (GeometryUtils.TryIntersect(node.BottomEdge, level.TopEdge, out point))
                        {
                            position = (int)GeometryUtils.Distance(level.Origin2, point);
                        }
                    }
                    else
                    {
                        if (GeometryUtils.TryIntersect(node.TopEdge, level.BottomEdge, out point))
                        {
                            position = (int)GeometryUtils.Distance(level.Origin2, point);
                        }
                    }
                    // Items whose projected start lies at or before the gap's start fall on the
                    // near side of it and move into the new node.
                    if (position <= run.Start)
                    {
                        split.Items.Add(node);
                    }
                }
                results.Add(split);
                foreach (LayoutNode node in split.Items)
                {
                    level.Items.Remove(node);
                }
                // Returns after the first qualifying run, so a caller wanting further splits must
                // call again.
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Orders the items along the level and cuts the list at the first unusually wide space between
    /// neighbours, moving every later item into a new node.
    /// </summary>
    public static bool MergeLevel(MarginNode level, ArrayList results, int width, int height)
    {
        sprᤷ.ᜀ(level, width, height);
        sprᤷ.ᜁ(level, width, height);
        foreach (LayoutNode node in level.Items)
        {
            ShapeOutlines.ProjectCorners(node, level.Weight2, width, height);
            ShapeOutlines.AlignToEdge(node, level.Weight2, width, height);
        }
        level.Items.Sort();
        double average = 0.0;
        ArrayList distances = new ArrayList();
        // With two or fewer items no distances are collected, so the loop below does not run and
        // the method returns false.
        if (level.Items.Count <= 2)
        {
            average = 100000.0;
        }
        else
        {
            for (int i = 0; i < level.Items.Count - 1; i++)
            {
                LayoutNode current = (LayoutNode)level.Items[i];
                LayoutNode next = (LayoutNode)level.Items[i + 1];
                double distance;
                if (Math.Abs(level.Weight2) > 0.78539816339744828)
                {
                    distance = GeometryUtils.DistanceToLine(current.Center, next.BottomEdge);
                }
                else
                {
                    distance = GeometryUtils.DistanceToLine(current.Offset, next.TopEdge);
                }
                distances.Add(distance);
            }
            foreach (double value in distances)
            {
                average += value;
            }
            average /= distances.Count;
            average = Math.Max(average, 3.0);
        }
        for (int i = 0; i < distances.Count; i++)
        {
            // Example: distances 4, 4, 4, 4, 4, 4, 60 average 12, and 60 exceeds 48, so items
            // after index 6 move out. The removal loop keeps index i + 1 fixed because RemoveAt
            // shifts later items down.
            if (average * 4.0 < (double)distances[i])
            {
                MarginNode split = new MarginNode();
                while (i + 1 < level.Items.Count)
                {
                    split.Items.Add(level.Items[i + 1]);
                    level.Items.RemoveAt(i + 1);
                }
                results.Add(split);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Treats every item as a possible line head, gathers the items lying near a line through it,
    /// keeps the highest-scoring line in the level and moves everything else into a new node.
    /// </summary>
    public static bool SplitLevel(MarginNode level, ArrayList results, int width, int height)
    {
        if (level.Items.Count < 2)
        {
            return false;
        }
        sprᤷ.ᜀ(level, width, height);
        sprᤷ.ᜁ(level, width, height);
        ShapeOutlines.CenterShapes(level.Items);
        ArrayList groups = new ArrayList();
        for (int i = 0; i < level.Items.Count; i++)
        {
            Group group = new Group();
            group.Head = (LayoutNode)level.Items[i];
            group.Members.Add(group.Head);
            group.Extent = GeometryUtils.PerpendicularLine(level.Weight2, group.Head.Location);
            groups.Add(group);
        }
        foreach (Group group in groups)
        {
            // The tolerance is half the head's MinValue, so larger heads accept items farther from
            // their line.
            double tolerance = group.Head.MinValue / 2.0;
            LineVector extent = group.Extent;
            foreach (LayoutNode node in level.Items)
            {
                if (ReferenceEquals(node, group.Head))
                {
                    continue;
                }
                double distance = GeometryUtils.DistanceToLine(node.Location, extent);
                if (tolerance < distance)
                {
                    continue;
                }
                group.Members.Add(node);
                // Score counts only the members added here; the head's own MinValue is not
                // included.
                group.Score += node.MinValue;
            }
        }
        // Group sorts ascending by Score, so the last element is the best; ties keep whatever
        // order Sort leaves.
        groups.Sort();
        Group best = (Group)groups[groups.Count - 1];
        // If the best line already holds every item there is nothing to split off.
        if (best.Members.Count == level.Items.Count)
        {
            return false;
        }
        if (best.Members.Count == 0 || level.Items.Count == 0)
        {
            return false;
        }
        ArrayList rest = new ArrayList();
        foreach (LayoutNode node in level.Items)
        {
            if (best.Members.IndexOf(node) < 0)
            {
                rest.Add(node);
            }
        }
        MarginNode other = new MarginNode();
        other.Items = rest;
        sprᤷ.ᜀ(other, width, height);
        sprᤷ.ᜁ(other, width, height);
        results.Add(other);
        level.Items = best.Members;
        sprᤷ.ᜀ(level, width, height);
        sprᤷ.ᜁ(level, width, height);
        return true;
    }
    /// <summary>
    /// Keeps only the items whose MinValue is not much above the median when doing so makes the
    /// level clearly denser, judged as summed Rank per MinValue × MaxValue of the node.
    /// </summary>
    public static void Rebalance(MarginNode level, int width, int height)
    {
        if (level.Items.Count < 2)
        {
            return;
        }
        sprᤷ.ᜀ(level, width, height);
        sprᤷ.ᜁ(level, width, height);
        double density = 0.0;
        foreach (LayoutNode node in level.Items)
        {
            density += node.Rank;
        }
        density /= level.MinValue * level.MaxValue;
        ArrayList sizes = new ArrayList();
        foreach (LayoutNode node in level.Items)
        {
            sizes.Add(node.MinValue);
        }
        sizes.Sort();
        // Takes the element at Count / 2, so an even count uses the upper of the two middle
        // values. Example: median 20 admits items below 23.
        double median = (double)sizes[sizes.Count / 2];
        MarginNode candidate = new MarginNode();
        foreach (LayoutNode node in level.Items)
        {
            if (node.MinValue < median * 1.15)
            {
                candidate.Items.Add(node);
            }
        }
        if (candidate.Items.Count == level.Items.Count)
        {
            return;
        }
        sprᤷ.ᜀ(candidate, width, height);
        sprᤷ.ᜁ(candidate, width, height);
        // Gives up if dropping the large items would shrink the level's MaxValue by more than the
        // factor 1.2 allows.
        if (candidate.MaxValue * 1.2 < level.MaxValue)
        {
            return;
        }
        double candidateDensity = 0.0;
        foreach (LayoutNode node in candidate.Items)
        {
            candidateDensity += node.Rank;
        }
        candidateDensity /= candidate.MinValue * candidate.MaxValue;
        double ratio = candidateDensity / density;
        // The candidate must be at least 25% denser than the whole level to replace its items.
        if (ratio < 1.25)
        {
            return;
        }
        level.Items = candidate.Items;
        sprᤷ.ᜀ(level, width, height);
        sprᤷ.ᜁ(level, width, height);
    }
    public static void ResetGrid(MarginNode level, int[,] grid, int width, int height)
    {
    }
    /// <summary>
    /// Computes summary statistics over the items, stores them on the level, then runs a series of
    /// rejection rules; true means the level passed all of them.
    /// </summary>
    public static bool RefineLayout(MarginNode level)
    {
        int levelSum = 0;
        double scoreSum = 0.0;
        double prioritySum = 0.0;
        double weightedIndex = 0.0;
        double minSize = 1E+09;
        double maxSize = 0.0;
        foreach (LayoutNode node in level.Items)
        {
            levelSum += node.Level;
            scoreSum += node.Score;
            prioritySum += node.Priority;
            // Index is weighted by Level, and dividing by levelSum below gives the Level-weighted
            // mean index.
            weightedIndex += node.Index * node.Level;
            minSize = Math.Min(minSize, node.MinValue);
            maxSize = Math.Max(maxSize, node.MinValue);
        }
        scoreSum /= level.Items.Count;
        prioritySum /= level.Items.Count;
        weightedIndex /= levelSum;
        // These values are written before any check, so the level carries them even when the
        // method returns false.
        level.Depth = levelSum;
        level.RightMargin = scoreSum;
        level.TopMargin = prioritySum;
        level.BottomMargin = weightedIndex;
        if (levelSum < 2)
        {
            return false;
        }
        // Small levels are rejected when their item sizes differ by more than 25%.
        if (levelSum < 6 && minSize * 1.25 < maxSize)
        {
            return false;
        }
        if (level.MinValue < 40.0 && scoreSum < 0.75 && prioritySum < 0.75)
        {
            return false;
        }
        if (level.MinValue < 40.0 && level.MinValue * level.MaxValue < 3000.0 && scoreSum < 0.75)
        {
            return false;
        }
        if (level.MinValue < 40.0 && level.MinValue * level.MaxValue < 900.0)
        {
            return false;
        }
        if (scoreSum < 0.75 && prioritySum < 0.75 && levelSum < 8)
        {
            return false;
        }
        if (scoreSum < 0.75 && prioritySum < 0.75 && level.MaxValue < level.MinValue * 2.0)
        {
            return false;
        }
        if (prioritySum < 0.5)
        {
            return false;
        }
        if (scoreSum < 0.75 && levelSum < 8)
        {
            return false;
        }
        return true;
    }
    protected class Run
    {
        public int Start;
        public int Length;
    }
    /// <summary>
    /// A candidate line of items through a head item, compared only by Score so sorting puts the
    /// best line last.
    /// </summary>
    protected class Group : IComparable
    {
        public LayoutNode Head;
        public LineVector Extent;
        public double Score;
        public int CompareTo(object obj)
        {
            if (Score < ((Group)obj).Score)
            {
                return -1;
            }
            if (Score > ((Group)obj).Score)
            {
                return 1;
            }
            return 0;
        }
        public ArrayList Members = new ArrayList();
    }
}
