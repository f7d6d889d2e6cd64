/*
 * Runs layout passes over a LayoutGrid. RunDefault and RunScaled call LayoutPass with either a
 * default tolerance or one taken from the grid's length. ApplyCursor reclusters the grid while its
 * Source call returns true, then arranges it. Execute merges text runs into ElementList2 groups,
 * calls Source, splits two-column lists whose items sit far apart, wraps elements that are neither
 * lists nor graphics, and calls Source again. MergeRuns and SplitPairs each build a new LayoutGrid
 * and copy it back into the grid passed in.
 */
using System;

internal class LayoutStrategies
{
    internal static void RunDefault(LayoutGrid grid)
    {
        LayoutPass.Run(grid, Defaults.Tolerance());
    }

    internal static void RunScaled(LayoutGrid grid)
    {
        // The grid's length becomes the tolerance, so a length of 40 passes 40f.
        float maxSize = (float)grid.Length();
        LayoutPass.Run(grid, maxSize);
    }

    internal static void ApplyCursor(LayoutGrid grid)
    {
        // Each pass replaces the grid's contents with a new clustering of it; arranging happens
        // once, after Source stops returning true.
        while (grid.Source())
        {
            LayoutClusterer clusterer = new LayoutClusterer(grid);
            grid.CopyFrom(clusterer.Result());
        }
        LayoutArranger.Arrange(grid);
    }

    internal static void Execute(LayoutGrid grid)
    {
        // Runs are grouped before pairs are split, and Expand runs last, so it only wraps elements
        // neither step turned into lists.
        MergeRuns(grid);
        grid.Source();
        SplitPairs(grid);
        Expand(grid);
        grid.Source();
    }

    private static bool SplitPairs(LayoutGrid grid)
    {
        LayoutGrid result = new LayoutGrid();
        foreach (LayoutItem item in grid)
        {
            ElementList2 list = item.Element() as ElementList2;
            bool flag = false;
            if (list != null && list.ColumnCount() == 2)
            {
                // Example: a gap of 30 and an average ratio of 10 give 3, which is above 2, so the
                // pair is split. Columns are checked only when rows do not already decide it.
                float num = (float)LayoutGeometry.GetVerticalGap(list.GetItemAt(0), list.GetItemAt(1));
                PageElementList rows = grid.LayoutRows(item, num, 0f);
                flag = !rows.IsEmpty() && num / rows.GetAverageRatio((LayoutElement)list) > 2.0;
                if (!flag)
                {
                    PageElementList columns = grid.LayoutColumns(item, num, 0f);
                    flag = !columns.IsEmpty() && num / columns.GetAverageRatio((LayoutElement)list) > 2.0;
                }
            }
            // The flag is only set inside the list branch, so list is non-null here. Its children
            // move to the result and the list item itself is detached.
            if (flag)
            {
                foreach (LayoutItem child in list)
                {
                    ((ElementGroup2)result).AddElement(child.Element());
                }
                item.Detach();
            }
        }
        // The grid is copied from result, which holds only the children of split lists, and true
        // is returned when there was at least one.
        grid.CopyFrom(result);
        return !result.IsEmpty();
    }

    private static bool MergeRuns(LayoutGrid grid)
    {
        LayoutGrid target = new LayoutGrid();
        bool result = false;
        for (int i = 0; i < grid.ColumnCount(); i++)
        {
            PointList points = ((ElementGroup2)grid).GetItemAt(i);
            PageElementList run = new PageElementList();
            bool flag = false;
            // Scanning starts at index 1, and only text elements and text run sequences extend a
            // run.
            for (int j = 1; j < points.PointCount(); j++)
            {
                if (points.GetItemAt(j) is TextElement || points.GetItemAt(j) is TextRunSequence)
                {
                    // A text element outside the current run starts a new run, which also clears
                    // the pending group flag; the current run is grouped first.
                    if (!run.ContainsElement(grid.CreatePlacement(i, j)))
                    {
                        if (!run.IsEmpty())
                        {
                            GroupRun(run, target, grid);
                        }
                        run.Clear();
                        flag = false;
                    }
                    if (j != 1)
                    {
                        // Flow neighbours are skipped for the first scanned point, where j is 1.
                        flag &= CollectNeighbours(j, i, run, grid, true);
                    }
                    flag &= CollectNeighbours(j, i, run, grid, false);
                    // The flag starts false after a reset and &= cannot raise it, so reaching the
                    // last point is what triggers grouping.
                    flag |= (j == points.PointCount() - 1);
                    if (!run.IsEmpty())
                    {
                        run.TryAddElement(grid.CreatePlacement(i, j));
                    }
                }
                if (flag && !run.IsEmpty())
                {
                    GroupRun(run, target, grid);
                }
            }
        }
        grid.CopyFrom(target);
        return result;
    }

    /// <summary>
    /// Callers pass (j, i), so the placement built here is the same (i, j) cell the caller uses.
    /// </summary>
    private static bool CollectNeighbours(int column, int row, PageElementList run, LayoutGrid grid, bool flow)
    {
        PageElementList neighbours = flow
            ? grid.LayoutFlow(grid.CreatePlacement(row, column), 0f, 1f)
            : grid.LayoutPlain(grid.CreatePlacement(row, column), 0f, 1f);
        // Walking backwards keeps the indices of unvisited entries valid after a removal.
        for (int num = neighbours.Count() - 1; num >= 0; num--)
        {
            LayoutElement element = neighbours.ItemAt(num).Element();
            if (element is ElementList2 && LayoutGeometry.IsTallerThanWide(element))
            {
                neighbours.RemoveElementAt(num);
            }
        }
        // Returns the negation of what UnionWith reports.
        return !run.UnionWith(neighbours);
    }

    private static void GroupRun(PageElementList run, LayoutGrid target, LayoutGrid grid)
    {
        // A run is grouped only when no other visible item within its bounds is an ElementList2
        // taller than wide. A null result leaves the run untouched.
        PageElementList visible = grid.GetVisibleItems(run.GetBounds());
        if (visible == null)
        {
            return;
        }
        visible.RemoveRange(run);
        bool flag = false;
        foreach (LayoutItem item in visible)
        {
            if (item.Element() is ElementList2 && LayoutGeometry.IsTallerThanWide(item.Element()))
            {
                flag = true;
                break;
            }
        }
        if (flag)
        {
            return;
        }
        ElementList2 list = new ElementList2();
        foreach (LayoutItem item2 in run)
        {
            list.AddElement(item2.Element());
            item2.Detach();
        }
        ((ElementGroup2)target).AddElement((LayoutElement)list);
    }

    /// <summary>
    /// Each element that is neither a list nor a graphic is replaced in place by a one-element
    /// ElementList2.
    /// </summary>
    internal static void Expand(LayoutGrid grid)
    {
        foreach (LayoutItem item in grid)
        {
            if (item.Element() is ElementList2 || item.Element() is GraphicElement)
            {
                continue;
            }
            ElementList2 list = new ElementList2();
            list.AddElement(item.Element());
            item.SetElement((LayoutElement)list);
        }
    }
}
