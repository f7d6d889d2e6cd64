internal partial class AxisScaleSolver
{
	internal static void BuildLayout(ChartView A_0)
	{
		// Groups are walked in sorted order; the index i is used only to test whether the first
		// group is smooth.
		System.Collections.ArrayList seriesList = A_0.GetDataSeries().SortedCopy();
		ShapeLayout layout = A_0.GetChartBorder();
		ElementCollection2 shapes = layout.Shapes();
		ElementCollection2 pending = layout.PendingShapes();
		// Stays true unless the first sorted group is smooth, and then picks which flattening of
		// the data series supplies the page cells below.
		bool flag = true;
		for (int i = 0; i < seriesList.Count; i++)
		{
			ChartSeriesGroup group = (ChartSeriesGroup)seriesList[i];
			if (i == 0 && group.IsSmooth())
			{
				flag = false;
			}
			int key = group.ZOrder();
			TextCell existing = shapes.FindByKey(key);
			// A key with no shape gets a new series label cell; a hidden shape is replaced by a
			// new cell that keeps its font; a visible shape is left alone.
			if (existing == null)
			{
				TextCell cell = new TextCell(A_0, layout, key);
				cell.set_Text(group.Name());
				cell.set_Formatter(BorderKind2.RNTEXT);
				cell.set_SeriesGroup(group);
				pending.Append(cell);
			}
			else if (!existing.get_Visible())
			{
				TextCell cell = new TextCell(A_0, layout, key);
				cell.set_Text(group.Name());
				cell.set_Formatter(BorderKind2.RNTEXT);
				cell.set_SeriesGroup(group);
				cell.set_Font(existing.get_Font());
				pending.Append(cell);
			}
		}
		System.Collections.ArrayList pages = flag ? A_0.GetDataSeries().FlattenChildren() : A_0.GetDataSeries().FlattenFiltered();
		// Page cells are placed by scanning from the last series cell onward, so earlier pending
		// cells are skipped; for example, 3 pending cells give a start of 2.
		int start = (pending.Count > 0) ? (pending.Count - 1) : 0;
		for (int j = 0; j < pages.Count; j++)
		{
			PageView page = (PageView)pages[j];
			// Page keys are offset by the series count; with 4 series, a page at position 2 gets
			// key 6.
			int key = seriesList.Count + page.GetPosition();
			TextCell existing = shapes.FindByKey(key);
			if (existing == null)
			{
				TextCell cell = new TextCell(A_0, layout, key);
				cell.set_Text(page.GetText());
				cell.set_Formatter(BorderKind2.SheetValue);
				cell.set_SeriesGroup(page.GetWorksheet().Source);
				cell.set_Style(page);
				InsertSorted(cell, pending, start);
			}
			else if (!existing.get_Visible())
			{
				TextCell cell = new TextCell(A_0, layout, key);
				cell.set_Text(page.GetText());
				cell.set_Formatter(BorderKind2.SheetValue);
				cell.set_SeriesGroup(page.GetWorksheet().Source);
				cell.set_Style(page);
				cell.set_Font(existing.get_Font());
				InsertSorted(cell, pending, start);
			}
		}
	}

	/// <summary>
	/// Inserts A_0 before the first element at or after A_2 whose Index is larger, else appends;
	/// indices 1,3,5 with start 0 and new index 4 become 1,3,4,5, and an equal index goes after the
	/// existing one.
	/// </summary>
	private static void InsertSorted(TextCell A_0, ElementCollection2 A_1, int A_2)
	{
		if (A_1.Count == 0)
		{
			A_1.Append(A_0);
			return;
		}
		bool flag = false;
		for (int num = A_2; num < A_1.Count; num++)
		{
			if (A_1[num].get_Index() > A_0.get_Index())
			{
				A_1.InsertAt(num, A_0);
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			A_1.Append(A_0);
		}
	}

	/// <summary>
	/// Collects each group's lcu() count, sorts ascending and takes the last, giving the largest;
	/// an empty list yields 0.
	/// </summary>
	internal static int GetLargestCount(System.Collections.IList A_0)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < A_0.Count; i++)
		{
			arrayList.Add(((ChartSeriesGroup)A_0[i]).lcu().Count);
		}
		arrayList.Sort();
		return (arrayList.Count != 0) ? ((int)arrayList[arrayList.Count - 1]) : 0;
	}

	internal static bool TryGetExtent(System.Collections.IList A_0, out double A_1, out double A_2, ChartLayout A_3)
	{
		// Partitions are merged into A_1 as the minimum and A_2 as the maximum, and A_3 may then
		// override either bound.
		System.Collections.ArrayList groups = PartitionGroups(A_0);
		A_1 = 0.0;
		A_2 = 0.0;
		// Index of the partition that seeds the extent; each leading partition whose bounds are
		// not found moves it on by one, so the next partition seeds instead.
		int first = 0;
		for (int i = 0; i < groups.Count; i++)
		{
			double min;
			double max;
			bool found = ComputeBounds((System.Collections.ArrayList)groups[i], out min, out max, A_3);
			if (i == first)
			{
				if (found)
				{
					A_1 = min;
					A_2 = max;
				}
				else
				{
					first++;
				}
			}
			else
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
		// Without PrintComments, the minimum is replaced by BottomMargin, passed through
		// Log10Value while IsUpdating; the maximum is handled the same way with LeftMargin.
		if (!A_3.PrintComments())
		{
			A_1 = A_3.IsUpdating() ? DrawingUtils.Log10Value(A_3.BottomMargin()) : A_3.BottomMargin();
		}
		if (!A_3.CenterVertically())
		{
			A_2 = A_3.IsUpdating() ? DrawingUtils.Log10Value(A_3.LeftMargin()) : A_3.LeftMargin();
		}
		// The result comes from AllItemsMatch, not from whether any bounds were found.
		return AllItemsMatch(A_0);
	}

	/// <summary>
	/// Splits groups into up to three lists in this order: those matching the first group's
	/// NextToken type, those matching the type of the first leftover group, then the rest; empty
	/// lists are omitted. A_0 must be non-empty because A_0[0] is read.
	/// </summary>
	private static System.Collections.ArrayList PartitionGroups(System.Collections.IList A_0)
	{
		ChartSeriesGroup spr = (ChartSeriesGroup)A_0[0];
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		System.Collections.ArrayList arrayList2 = new System.Collections.ArrayList();
		System.Collections.ArrayList arrayList3 = new System.Collections.ArrayList();
		foreach (ChartSeriesGroup item in A_0)
		{
			if (item.IsAnyType(new PatternKind2[1] { spr.NextToken() }))
			{
				arrayList3.Add(item);
			}
			else
			{
				arrayList2.Add(item);
			}
		}
		if (arrayList3.Count > 0)
		{
			arrayList.Add(arrayList3);
		}
		System.Collections.ArrayList arrayList4 = new System.Collections.ArrayList();
		if (arrayList2.Count > 0)
		{
			spr = (ChartSeriesGroup)arrayList2[0];
			// The leftovers are copied so arrayList2 can be cleared and refilled with only the
			// items that fail the second match.
			System.Collections.ArrayList remaining = new System.Collections.ArrayList();
			remaining.AddRange(arrayList2);
			arrayList2.Clear();
			foreach (ChartSeriesGroup item in remaining)
			{
				if (item.IsAnyType(new PatternKind2[1] { spr.NextToken() }))
				{
					arrayList4.Add(item);
				}
				else
				{
					arrayList2.Add(item);
				}
			}
		}
		if (arrayList4.Count > 0)
		{
			arrayList.Add(arrayList4);
		}
		if (arrayList2.Count > 0)
		{
			arrayList.Add(arrayList2);
		}
		return arrayList;
	}
}
