	/*
	 * Keeps an ordered list of ChartSeriesGroup series for a ChartView and answers queries over
	 * them: lookups and counts by layout mode and tag, value bounds, the longest point list, and
	 * flattened lists of the series' entries. Series enter through Add, AttachElement or
	 * InsertElement, and each of these binds the series to this list's chart view. Queries that
	 * need a stable order copy the list and sort the copy with RowOrderComparer, so the stored
	 * order is left unchanged. The group lists, bucket arrays and pending list are only held here,
	 * and are handed out or replaced through accessor pairs.
	 */
	using System;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal partial class ElementList : System.Collections.CollectionBase	,IRecordCollection
{
    // Fields
    private ChartView chartView;
    private PageCollection2 first;
    private PageCollection2 last;
    private System.Collections.ArrayList firstGroups;
    private System.Collections.ArrayList secondGroups;
    internal bool isSorted;
    internal bool isLocked;
    /// <summary>
    /// Both bucket arrays stay null until their setters run, so FirstBuckets and SecondBuckets can
    /// return null before that.
    /// </summary>
    private System.Collections.ArrayList[] firstBuckets;
    private System.Collections.ArrayList[] secondBuckets;
    /// <summary>
    /// Pending is the only field created at its declaration, and it has no setter in this class.
    /// </summary>
    private System.Collections.ArrayList pending = new System.Collections.ArrayList();


    // Methods
    internal ElementList(ChartView chartView)
    {
        this.chartView = chartView;
        // The first and last collections are created here with a null argument, and First and Last
        // hand out these same instances.
        first = new PageCollection2(null);
        last = new PageCollection2(null);
        firstGroups = new System.Collections.ArrayList();
        secondGroups = new System.Collections.ArrayList();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ItemList2 First()
    {
        return first;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ItemList2 Last()
    {
        return last;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList FirstGroups()
    {
        return firstGroups;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstGroups(System.Collections.ArrayList value)
    {
        firstGroups = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList SecondGroups()
    {
        return secondGroups;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondGroups(System.Collections.ArrayList value)
    {
        secondGroups = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList[] FirstBuckets()
    {
        return firstBuckets;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstBuckets(System.Collections.ArrayList[] value)
    {
        firstBuckets = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList Pending()
    {
        return pending;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList[] SecondBuckets()
    {
        return secondBuckets;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondBuckets(System.Collections.ArrayList[] value)
    {
        secondBuckets = value;
    }


    [System.Runtime.CompilerServices.SpecialName]
    public CellItem GetItem(int index)
    {
        // Stored items are cast to ChartSeriesGroup, so any other object in the list raises
        // InvalidCastException, both here and in ElementAt.
        return (ChartSeriesGroup) InnerList[index];
    }

    internal ChartSeriesGroup ElementAt(int index)
    {
        return (ChartSeriesGroup)InnerList[index];
    }

    public CellItem Add(PatternKind2 kind)
    {
        // A new series takes the current Count as its series number, order and z-order, which is
        // the index it is about to occupy. With three series present, the new one gets 3 for all
        // three values.
        ChartSeriesGroup group = new ChartSeriesGroup(chartView, this, kind);
        group.SeriesNumber(this.Count);
        group.Order(this.Count);
        group.ZOrder(this.Count);
        this.InnerList.Add(group);
        return group;
    }

    internal int AttachElement(ChartSeriesGroup item)
    {
        // An existing owner is kept, but the chart view is always set to this list's view, so a
        // series taken from another list keeps its old owner and draws against this view.
        if (item.GetOwner() == null)
        {
            item.SetOwner(this);
        }
        item.SetChartView(this.chartView);
        return this.InnerList.Add(item);
    }

    public void InsertElement(int index, ChartSeriesGroup item)
    {
        if (item.GetOwner() == null)
        {
            item.SetOwner(this);
        }
        item.SetChartView(this.chartView);
        // Insert shifts the later series without changing their order values, whereas Add numbers
        // each series from its position.
        this.InnerList.Insert(index, item);
    }


    internal int MaxChildCount()
    {
        System.Collections.ArrayList counts = new System.Collections.ArrayList();
        for (int i = 0; i < this.Count; ++i)
        {
            // Counts are boxed ints, so Sort uses numeric order. For example, series with 4, 9 and
            // 2 points give counts 2, 4 and 9, and 9 is returned.
            counts.Add(this.GetItem(i).PointsRef().Count);
        }
        counts.Sort();
        // The list is sorted ascending, so the last entry is the largest point count. With no
        // series, counts is empty and zero is returned.
        if (counts.Count == 0)
        {
            return 0;
        }
        return (int) counts[counts.Count - 1];
    }

    internal void GetValueBounds(out double min, out double max)
    {
        // Both bounds start at zero, so the range always includes zero. Widths 3 and 7 give min 0
        // and max 7, widths -2 and 5 give -2 and 5, and no samples at all give 0 and 0.
        min = 0.0;
        max = 0.0;
        for (int i = 0; i < this.Count; ++i)
        {
            SampleCollection samples = this.ElementAt(i).GetSamples();
            for (int j = 0; j < samples.Count; ++j)
            {
                double value = samples.GetItem(j).GetWidthValue();
                if (value < min)
                {
                    min = value;
                }
                if (value > max)
                {
                    max = value;
                }
            }
        }
    }

    internal ChartSeriesGroup FindFirstOfKind(AxisKind kind)
    {
        foreach (ChartSeriesGroup group in this)
        {
            // Only series whose IsErrorType is true are considered. CountOfKind applies the same
            // test, so its result is the number of series this method could return.
            if (group.IsErrorType() && group.GetLayoutMode() == kind)
            {
                return group;
            }
        }
        return null;
    }

    internal int CountOfKind(AxisKind kind)
    {
        int num = 0;
        foreach (ChartSeriesGroup group in this)
        {
            if (group.IsErrorType() && kind == group.GetLayoutMode())
            {
                num++;
            }
        }
        return num;
    }

    internal ChartSeriesGroup FindFirstByKindAndTag(AxisKind kind, PatternKind2 tag)
    {
        foreach (ChartSeriesGroup group in this)
        {
            // Matches on NextToken, while FindFirstByTag below matches on GetBaseType.
            if (group.NextToken() == tag && kind == group.GetLayoutMode())
            {
                return group;
            }
        }
        return null;
    }

    internal ChartSeriesGroup FindFirstByTag(PatternKind2 tag)
    {
        foreach (ChartSeriesGroup group in this)
        {
            if (group.GetBaseType() == tag)
            {
                return group;
            }
        }
        return null;
    }

    internal int CountByKindAndTag(AxisKind kind, PatternKind2 tag)
    {
        int num = 0;
        foreach (ChartSeriesGroup group in this)
        {
            // This is the same NextToken and layout test as in FindFirstByKindAndTag, so a nonzero
            // count means that method returns a series.
            if (group.NextToken() == tag && kind == group.GetLayoutMode())
            {
                num++;
            }
        }
        return num;
    }

    internal bool ContainsKindTwo()
    {
        foreach (ChartSeriesGroup group in this)
        {
            // Only the layout mode is tested here, without the IsErrorType filter used by
            // FindFirstOfKind.
            if (group.GetLayoutMode() == AxisKind._3dFormulaOnly)
            {
                return true;
            }
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList InnerElements()
    {
        // This returns the live inner list, so additions made through it skip the owner and chart
        // view binding done by AttachElement.
        return this.InnerList;
    }

    internal System.Collections.ArrayList SortedCopy()
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        // The sort runs on a copy, so the stored order that GetItem indexes stays as it was.
        list.AddRange(this.InnerList);
        RowOrderComparer comparer = new RowOrderComparer();
        list.Sort(comparer);
        return list;
    }

    internal System.Collections.IList CollectMatches(AxisKind kind, PatternKind2[] tags)
    {
        System.Collections.IList list = this.SortedCopy();
        System.Collections.ArrayList list2 = new System.Collections.ArrayList();
        foreach (ChartSeriesGroup group in list)
        {
            // Tags are matched with IsAnyType against the whole array, and the results keep the
            // order produced by SortedCopy.
            if (group.IsAnyType(tags) && group.GetLayoutMode() == kind)
            {
                list2.Add(group);
            }
        }
        return list2;
    }

    internal ChartSeriesGroup FindMatchAt(int index, AxisKind kind, PatternKind2[] tags)
    {
        System.Collections.IList list = this.CollectMatches(kind, tags);
        // An index at or past the number of matches returns null. With two matches, index 1 gives
        // the second series and index 2 gives null.
        if (list.Count > index)
        {
            return (ChartSeriesGroup)list[index];
        }
        return null;
    }

    internal int IndexOfMatch(ChartSeriesGroup item, AxisKind kind, PatternKind2[] tags)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        foreach (ChartSeriesGroup group in this)
        {
            // Unlike CollectMatches, tags here are compared with NextToken, and filtering happens
            // before sorting. The returned position counts only the matching series, in
            // RowOrderComparer order.
            if (group.GetLayoutMode() != kind)
            {
                continue;
            }
            for (int j = 0; j < tags.Length; ++j)
            {
                if (group.NextToken() == tags[j])
                {
                    list.Add(group);
                    break;
                }
            }
        }
        // This -1 means no series matched, while the final -1 means item was not among the
        // matches.
        if (list.Count <= 0)
        {
            return -1;
        }
        list.Sort(new RowOrderComparer());
        for (int i = 0; i < list.Count; ++i)
        {
            if (item.Equals((ChartSeriesGroup)list[i]))
            {
                return i;
            }
        }
        return -1;
    }

    internal System.Collections.ArrayList CollectChildren()
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        // The series come from the chart view's GetDataSeries list rather than from this instance,
        // so the result does not depend on what this list holds.
        System.Collections.ArrayList list2 = this.chartView.GetDataSeries().SortedCopy();
        for (int index = 0; index < list2.Count; index++)
        {
            ChartSeriesGroup group = (ChartSeriesGroup) list2[index];
            list.AddRange(group.GetEntries().Items);
        }
        return list;
    }

    internal System.Collections.ArrayList FlattenChildren()
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        for (int index1 = 0; index1 < this.InnerList.Count; index1++)
        {
            ChartSeriesGroup group = this.ElementAt(index1);
            // FlattenChildren keeps the entries of series where IsSmooth is false, and
            // FlattenFiltered keeps those where it is true. Together they cover each series'
            // entries once, both in stored order.
            if (group.IsSmooth())
            {
                continue;
            }
            for (int index2 = 0; index2 < group.GetEntries().Count; index2++)
            {
                list.Add(group.GetEntries().GetEntry(index2));
            }
        }
        return list;
    }

    internal System.Collections.ArrayList FlattenFiltered()
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        for (int index1 = 0; index1 < this.InnerList.Count; index1++)
        {
            ChartSeriesGroup group = this.ElementAt(index1);
            if (!group.IsSmooth())
            {
                continue;
            }
            for (int index2 = 0; index2 < group.GetEntries().Count; index2++)
            {
                list.Add(group.GetEntries().GetEntry(index2));
            }
        }
        return list;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasCollectedChildren()
    {
        // The whole CollectChildren list is built just to test whether it is empty, so the cost
        // grows with the total number of entries.
        return this.CollectChildren().Count != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool ContainsLeaf()
    {
        // The method returns true as soon as one series reports IsNumericType, and an empty list
        // gives false.
        if (this.InnerList != null)
        {
            foreach (ChartSeriesGroup group in this.InnerList)
            {
                if (group.IsNumericType())
                {
                    return true;
                }
            }
        }
        return false;
    }
}
