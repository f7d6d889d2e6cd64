/*
 * Holds the TextCell entries of one chart view and answers counting, key lookup and drawing-order
 * queries over them. Both ordering methods sort cells into four buckets by border kind and by
 * whether their series group is smooth. They may reverse those buckets, then join them into one
 * list. Whether to reverse depends on the caller's flags, on the type of the first horizontal
 * cell's series group, and on the fit-to-page state of the view's x axis and title box.
 */
using System.Collections;

internal partial class ElementCollection2 : CollectionBase, IElementSet
{
    private ChartView view;

    public TextCell this[int index] => (TextCell)List[index];

    internal ElementCollection2(ChartView chartView)
    {
        view = chartView;
    }

    public ElementBase AddNew(int key)
    {
        // The new cell takes the view's current chart border and the given key. It is added
        // through InnerList, so CollectionBase's OnInsert and OnValidate hooks are not run.
        TextCell cell = new TextCell(view, view.GetChartBorder(), key);
        InnerList.Add(cell);
        return cell;
    }

    public int Append(TextCell cell)
    {
        // Returns the position at which the cell was stored.
        return InnerList.Add(cell);
    }

    internal int ActiveCount()
    {
        // Counts cells whose get_Visible() is true; InactiveCount counts the rest, so the two
        // always add up to Count.
        int count = 0;
        foreach (TextCell cell in List)
        {
            if (cell.get_Visible())
            {
                count++;
            }
        }
        return count;
    }

    internal int InactiveCount()
    {
        int count = 0;
        foreach (TextCell cell in List)
        {
            if (!cell.get_Visible())
            {
                count++;
            }
        }
        return count;
    }

    internal ArrayList OrderedElements(bool reverseOrder, bool applyAxisRule)
    {
        // Each bucket keeps the collection's order, and a cell lands in at most one bucket.
        ArrayList horizontal = ByKind(BorderKind2.Horizontal, false);
        ArrayList horizontalSmooth = ByKind(BorderKind2.Horizontal, true);
        ArrayList vertical = ByKind(BorderKind2.Vertical, false);
        ArrayList verticalSmooth = ByKind(BorderKind2.Vertical, true);
        bool axisFlag = view.GetXAxis().FitToPage();
        bool titleFlag = view.GetTitleBox().FitToPage();
        bool standardOrder = true;
        ArrayList groups = view.GetDataSeries().SortedCopy();

        // When the first sorted series group is smooth, each smooth bucket is placed before its
        // non-smooth partner. An empty series list keeps the standard order.
        if (groups.Count > 0 && ((ChartSeriesGroup)groups[0]).IsSmooth())
        {
            standardOrder = false;
        }

        // Only the first cell of each horizontal bucket is checked. If either one's group is
        // stacked or formula, the whole ordering counts as typed.
        bool typed = false;
        if (horizontal.Count > 0)
        {
            ChartSeriesGroup group = ((TextCell)horizontal[0]).get_SeriesGroup();
            if (group.IsStackedType() || group.IsFormulaType())
            {
                typed = true;
            }
        }
        if (horizontalSmooth.Count > 0)
        {
            ChartSeriesGroup group = ((TextCell)horizontalSmooth[0]).get_SeriesGroup();
            if (group.IsStackedType() || group.IsFormulaType())
            {
                typed = true;
            }
        }

        bool reverse;
        if (applyAxisRule)
        {
            // With the axis rule applied, a typed chart reverses only if the title box fits the
            // page. An untyped chart reverses only if the x axis does not fit the page. For
            // example, untyped with a fitting axis never reverses, even when reverseOrder is true.
            reverse = typed ? titleFlag && reverseOrder : !axisFlag && reverseOrder;
        }
        else
        {
            reverse = typed && reverseOrder;
        }

        if (reverse)
        {
            // Horizontal buckets are reversed inside each series-group run, while vertical buckets
            // are reversed as a whole.
            horizontal = GroupAndReverse(horizontal);
            horizontalSmooth = GroupAndReverse(horizontalSmooth);
            vertical.Reverse();
            verticalSmooth.Reverse();
        }

        ArrayList result = new ArrayList();
        if (standardOrder)
        {
            result.AddRange(horizontal);
            result.AddRange(horizontalSmooth);
            result.AddRange(vertical);
            result.AddRange(verticalSmooth);
        }
        else
        {
            result.AddRange(horizontalSmooth);
            result.AddRange(horizontal);
            result.AddRange(verticalSmooth);
            result.AddRange(vertical);
        }
        return result;
    }

    internal TextCell FindByKey(int key)
    {
        // Returns the first cell whose get_Index() equals key, or null if none matches.
        foreach (TextCell cell in InnerList)
        {
            if (cell.get_Index() == key)
            {
                return cell;
            }
        }
        return null;
    }

    internal ArrayList BuildOrder(bool reverseOrder, bool applyAxisRule, ChartSeriesGroup seriesGroup)
    {
        ArrayList horizontal = ByKind(BorderKind2.Horizontal, false);
        ArrayList horizontalSmooth = ByKind(BorderKind2.Horizontal, true);
        ArrayList vertical = ByKind(BorderKind2.Vertical, false);
        ArrayList verticalSmooth = ByKind(BorderKind2.Vertical, true);
        bool axisFlag = view.GetXAxis().FitToPage();
        bool titleFlag = view.GetTitleBox().FitToPage();

        if (horizontal.Count > 0)
        {
            seriesGroup = ((TextCell)horizontal[0]).get_SeriesGroup();
        }

        bool typed = seriesGroup.IsStackedType() || seriesGroup.IsFormulaType();

        bool reverse;
        if (applyAxisRule)
        {
            reverse = typed ? titleFlag && reverseOrder : !axisFlag && reverseOrder;
        }
        else
        {
            reverse = typed && reverseOrder;
        }

        if (reverse)
        {
            horizontal = GroupAndReverse(horizontal);
            horizontalSmooth = GroupAndReverse(horizontalSmooth);
            vertical.Reverse();
            verticalSmooth.Reverse();
        }

        ArrayList result = new ArrayList();
        result.AddRange(horizontal);
        result.AddRange(horizontalSmooth);
        result.AddRange(vertical);
        result.AddRange(verticalSmooth);
        return result;
    }

    private ArrayList GroupAndReverse(ArrayList cells)
    {
        // Splits the list into runs of consecutive cells with the same series group index. Each
        // run is reversed, but the runs keep their order. For example, groups A,A,B,B,A give runs
        // [A,A],[B,B],[A], which come out as A2,A1,B2,B1,A3.
        ArrayList runs = new ArrayList();
        ChartSeriesGroup current = null;
        if (cells.Count <= 0)
        {
            // An empty input is returned as the same list instance, not a copy.
            return cells;
        }

        current = ((TextCell)cells[0]).get_SeriesGroup();
        ArrayList firstRun = new ArrayList();
        firstRun.Add(cells[0]);
        runs.Add(firstRun);

        for (int index = 1; index < cells.Count; index++)
        {
            TextCell cell = (TextCell)cells[index];
            // Groups are compared by GetIndex(), so a group that shows up again later starts a new
            // run.
            if (cell.get_SeriesGroup().GetIndex() != current.GetIndex())
            {
                current = cell.get_SeriesGroup();
                ArrayList run = new ArrayList();
                run.Add(cells[index]);
                runs.Add(run);
            }
            else
            {
                ArrayList lastRun = (ArrayList)runs[runs.Count - 1];
                lastRun.Add(cells[index]);
            }
        }

        ArrayList result = new ArrayList();
        for (int i = 0; i < runs.Count; i++)
        {
            ArrayList run = (ArrayList)runs[i];
            run.Reverse();
            result.AddRange(run);
        }
        return result;
    }

    private ArrayList ByKind(BorderKind2 kind, bool smooth)
    {
        ArrayList result = new ArrayList();
        for (int index = 0; index < Count; index++)
        {
            TextCell cell = this[index];
            // A cell is kept only when both its get_Formatter() kind and its group's smoothness
            // match.
            if (cell.get_Formatter() != kind)
            {
                continue;
            }
            if (cell.get_SeriesGroup().IsSmooth() != smooth)
            {
                continue;
            }
            result.Add(cell);
        }
        return result;
    }

    public void InsertAt(int index, TextCell cell)
    {
        // Goes through InnerList, so CollectionBase hooks are skipped. The index must be from 0 to
        // Count.
        InnerList.Insert(index, cell);
    }

    internal bool HasMatch()
    {
        if (List == null)
        {
            return false;
        }
        // True as soon as any vertical cell, or any horizontal cell in a numeric series group, is
        // found. An empty collection gives false.
        foreach (TextCell cell in List)
        {
            if (cell.get_Formatter() == BorderKind2.Vertical)
            {
                return true;
            }
            if (cell.get_Formatter() == BorderKind2.Horizontal && cell.get_SeriesGroup().IsNumericType())
            {
                return true;
            }
        }
        return false;
    }
}
