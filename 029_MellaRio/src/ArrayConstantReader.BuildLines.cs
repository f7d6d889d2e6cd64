/*
 * Turns the series and drawings of a PagePreview into CellTextStyle entries, and merges value
 * bounds across groups of series. BuildLines adds one entry per sorted series, then one per
 * drawing, to the layout's second set. An index whose item in the first set is active is skipped.
 * An inactive match lends its font and color to the new entry. Drawing entries are slotted in by
 * sort key through InsertSorted. TryGetExtent splits series into at most three groups with
 * GroupByOverlap, merges their bounds, then applies the axis's own settings.
 */
using System;
using System.Collections;

internal partial struct ArrayConstantReader
{
    internal static void BuildLines(PagePreview A_0)
    {
        ArrayList seriesList = A_0.PageListHost().GetSortedCopy();
        LayoutElement layout = A_0.ToolbarHost();
        ItemCollection2 sourceItems = layout.FirstSet();
        ItemCollection2 targetItems = layout.SecondSet();
        // Only a smooth first series turns this off, and that choice decides which child list is
        // read at the drawing step.
        bool useShapes = true;
        for (int i = 0; i < seriesList.Count; i++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[i];
            if (i == 0 && series.IsSmooth())
            {
                useShapes = false;
            }
            // A series entry's index is its ZOrder, while a drawing entry's index is offset past
            // all series, e.g. 3 series and drawing Order 2 give index 5.
            int index = series.ZOrder();
            CellTextStyle source = sourceItems.FindItem(index);
            if (source != null && source.Active())
            {
                continue;
            }
            CellTextStyle style = new CellTextStyle(A_0, layout, index);
            style.Text(series.Name());
            style.Layout(BorderKind2.Series);
            style.Series(series);
            if (source != null)
            {
                style.Font(source.Font());
                style.Color(source.Color());
            }
            targetItems.AddItem(style);
        }
        ArrayList drawings = useShapes ? A_0.PageListHost().CollectActiveChildren() : A_0.PageListHost().CollectVisibleChildren();
        // Drawings are inserted from the last existing entry onward, so a count of 4 starts the
        // scan at position 3; an empty set starts at 0.
        int start = targetItems.Count > 0 ? targetItems.Count - 1 : 0;
        for (int j = 0; j < drawings.Count; j++)
        {
            DrawingItem drawing = (DrawingItem)drawings[j];
            int index = seriesList.Count + drawing.Order;
            CellTextStyle source = sourceItems.FindItem(index);
            if (source != null && source.Active())
            {
                continue;
            }
            CellTextStyle style = new CellTextStyle(A_0, layout, index);
            style.Text(drawing.Label);
            style.Layout(BorderKind2.Drawing);
            style.SetLevel(drawing.Owner.GetSeries().ZOrder());
            style.DataBinding(drawing);
            if (source != null)
            {
                style.Font(source.Font());
                style.Color(source.Color());
            }
            InsertSorted(style, targetItems, start);
        }
    }

    /// <summary>
    /// Inserts before the first item at or after A_2 whose sort key is larger, so equal keys keep
    /// arrival order. It appends when no larger key is found, when the collection is empty, or when
    /// A_2 is past the end.
    /// </summary>
    private static void InsertSorted(CellTextStyle A_0, ItemCollection2 A_1, int A_2)
    {
        bool flag = true;
        int num = A_2;
        if (A_1.Count != 0)
        {
            flag = false;
            for (int i = num; i < A_1.Count; i++)
            {
                if (A_1[i].SortKey() <= A_0.SortKey())
                {
                    continue;
                }
                A_1.InsertItem(i, A_0);
                flag = true;
                break;
            }
            if (flag)
            {
                return;
            }
        }
        A_1.AddItem(A_0);
    }

    /// <summary>
    /// Returns the largest point count among the series by sorting the counts and taking the last
    /// one, or 0 for an empty list.
    /// </summary>
    internal static int MaxGroupWidth(IList A_0)
    {
        ArrayList objArrList = new ArrayList();
        for (int i = 0; i < A_0.Count; i++)
        {
            int count = ((ChartSeries2)A_0[i]).Points().Count;
            objArrList.Add(count);
        }
        objArrList.Sort();
        if (objArrList.Count == 0)
        {
            return 0;
        }
        return (int)objArrList[objArrList.Count - 1];
    }

    /// <summary>
    /// A_1 and A_2 receive the merged minimum and maximum. The return value comes only from
    /// AllElementsValid, not from whether any bounds were found.
    /// </summary>
    internal static bool TryGetExtent(IList A_0, out double A_1, out double A_2, LogarithmicAxis A_3)
    {
        IList groups = GroupByOverlap(A_0);
        A_1 = 0d;
        A_2 = 0d;
        int skipped = 0;
        for (int i = 0; i < groups.Count; i++)
        {
            double min;
            double max;
            bool found = ComputeBounds((ArrayList)groups[i], out min, out max);
            // skipped counts leading groups that yield no bounds; the first group that does seeds
            // both values. For groups [none, 2..5, 1..4], skipped is 1, the seed is 2..5, and the
            // result widens to 1..5.
            if (i == skipped)
            {
                if (!found)
                {
                    skipped++;
                    continue;
                }
                A_1 = min;
                A_2 = max;
            }
            else if (found)
            {
                if (min < A_1)
                {
                    A_1 = min;
                }
                if (max > A_2)
                {
                    A_2 = max;
                }
            }
        }
        // When no group had bounds and exactly one of the two axis flags is set, the range falls
        // back to 0..1 and that default is written back for the unset side.
        if (skipped == groups.Count && A_3.PrintComments() != A_3.CenterVertically())
        {
            A_1 = 0d;
            A_2 = 1d;
            if (!A_3.PrintComments())
            {
                A_3.BottomMargin(0d);
            }
            if (!A_3.CenterVertically())
            {
                A_3.Offset(1d);
            }
        }
        else
        {
            if (!A_3.PrintComments())
            {
                // An unset flag overrides the computed value with the axis margin, converted
                // through ToLog when the axis is auto-scaled.
                A_1 = A_3.IsAutoScaled() ? A_3.ToLog(A_3.BottomMargin()) : A_3.BottomMargin();
            }
            if (!A_3.CenterVertically())
            {
                A_2 = A_3.IsAutoScaled() ? A_3.ToLog(A_3.LeftMargin()) : A_3.LeftMargin();
            }
        }
        return AllElementsValid(A_0);
    }

    /// <summary>
    /// Reads A_0[0], so the list must be non-empty. Series matching the first series' token form
    /// one group, and series matching the token of the first leftover form a second. Anything still
    /// left forms a third, and empty groups are dropped.
    /// </summary>
    private static IList GroupByOverlap(IList A_0)
    {
        ChartSeries2 first = (ChartSeries2)A_0[0];
        ArrayList groups = new ArrayList();
        ArrayList rest = new ArrayList();
        ArrayList matching = new ArrayList();
        foreach (ChartSeries2 series in A_0)
        {
            if (series.ContainsToken(new PatternKind2[] { first.NextToken() }))
            {
                matching.Add(series);
            }
            else
            {
                rest.Add(series);
            }
        }
        if (matching.Count > 0)
        {
            groups.Add(matching);
        }
        ArrayList secondMatching = new ArrayList();
        if (rest.Count > 0)
        {
            first = (ChartSeries2)rest[0];
            ArrayList remaining = new ArrayList();
            remaining.AddRange(rest);
            // rest is emptied so it can be refilled with only the series that miss the second
            // token.
            rest.Clear();
            foreach (ChartSeries2 series in remaining)
            {
                if (series.ContainsToken(new PatternKind2[] { first.NextToken() }))
                {
                    secondMatching.Add(series);
                }
                else
                {
                    rest.Add(series);
                }
            }
        }
        if (secondMatching.Count > 0)
        {
            groups.Add(secondMatching);
        }
        if (rest.Count > 0)
        {
            groups.Add(rest);
        }
        return groups;
    }
}
