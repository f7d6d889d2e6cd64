/*
 * Holds the CellTextStyle items of a PagePreview and builds ordered lists of them. Items are split
 * into four buckets by layout kind (Grow or Sequence) and by whether their series is smooth.
 * BuildGroups and BuildGroupsWith may reverse those buckets, depending on a series and the bar and
 * ruler FitToPage flags, and then join them into one list. ReverseGroups reverses each run of
 * adjacent items that share a series LastToken, while keeping the runs in order.
 */
using System.Collections;

internal partial class ItemCollection2: CollectionBase, IElementSet
{
	/// <summary>
	/// The owner; it is handed to each item that AddNew creates and is queried for the bar, the
	/// ruler and the page list.
	/// </summary>
	private PagePreview preview;

	internal ItemCollection2(PagePreview owner)
	{
			preview = owner;
	}

	public CellTextStyle this[int index] 
	{
		get { return (CellTextStyle) List[index]; }
	}

	/// <summary>
	/// Appends through InnerList, so CollectionBase's OnInsert and OnValidate hooks do not run;
	/// AddItem and InsertItem do the same.
	/// </summary>
	public ElementBase AddNew(int id)
	{
		CellTextStyle item = new CellTextStyle(preview, preview.ToolbarHost(), id);
		InnerList.Add(item);
		return item;
	}

	internal void AddItem(CellTextStyle item)
	{
		InnerList.Add(item);
	}

	internal int ActiveCount
	{
		get
		{
			int num = 0;
			foreach (CellTextStyle item in List)
			{
				if (item.Active())
					num++;
			}
			return num;
		}
	}

	internal int VisibleCount
	{
		get
		{
			int num = 0;
			foreach (CellTextStyle item in List)
			{
				// Counts items whose Active() is false, so ActiveCount plus VisibleCount always
				// equals Count.
				if (!item.Active())
					num++;
			}
			return num;
		}
	}

	/// <summary>
	/// Returns the first item whose Index() equals id, or null; any later item with the same id is
	/// never reached.
	/// </summary>
	internal CellTextStyle FindItem(int id)
	{
		foreach (CellTextStyle item in InnerList)
		{
			if (item.Index() != id)
				continue;
			return item;
		}
		return null;
	}

	/// <summary>
	/// The default output order is Grow non-smooth, Grow smooth, Sequence non-smooth, Sequence
	/// smooth; if the first sorted page is smooth, the smooth bucket comes before the non-smooth
	/// one within each kind.
	/// </summary>
	internal ArrayList BuildGroups(bool reverse, bool checkBars)
	{
		ArrayList arrayList = SelectItems(BorderKind2.Grow, false);
		ArrayList arrayList2 = SelectItems(BorderKind2.Grow, true);
		ArrayList arrayList3 = SelectItems(BorderKind2.Sequence, false);
		ArrayList arrayList4 = SelectItems(BorderKind2.Sequence, true);
		bool barVisible = preview.HorizontalBar().FitToPage();
		bool rulerVisible = preview.RulerTopHost().FitToPage();
		bool keepOrder = true;
		ArrayList pages = preview.PageListHost().GetSortedCopy();
		// Only the first page of the sorted copy decides this; an empty page list keeps the
		// default order.
		if (pages.Count > 0 && ((ChartSeries2) pages[0]).IsSmooth())
		{
			keepOrder = false;
		}

		bool hasSpecial = false;
		if (arrayList.Count > 0)
		{
			ChartSeries2 first = ((CellTextStyle) arrayList[0]).Series();
			if (first.IsFunctionStart() || first.IsUnaryOperator())
				hasSpecial = true;
		}
		if (arrayList2.Count > 0)
		{
			ChartSeries2 second = ((CellTextStyle) arrayList2[0]).Series();
			if (second.IsFunctionStart() || second.IsUnaryOperator())
				hasSpecial = true;
		}

		// Example: with checkBars true, no special first series and bar FitToPage true, reorder is
		// false; with checkBars false, reorder equals hasSpecial.
		bool reorder = checkBars ? (hasSpecial ? rulerVisible : !barVisible) : hasSpecial;
		if (reverse && reorder)
		{
			arrayList = ReverseGroups(arrayList);
			arrayList2 = ReverseGroups(arrayList2);
			// Sequence buckets are reversed whole, whereas Grow buckets are reversed only within
			// each LastToken run.
			arrayList3.Reverse();
			arrayList4.Reverse();
		}

		ArrayList arrayList5 = new ArrayList();
		if (keepOrder)
		{
			arrayList5.AddRange(arrayList);
			arrayList5.AddRange(arrayList2);
			arrayList5.AddRange(arrayList3);
			arrayList5.AddRange(arrayList4);
		}
		else
		{
			arrayList5.AddRange(arrayList2);
			arrayList5.AddRange(arrayList);
			arrayList5.AddRange(arrayList4);
			arrayList5.AddRange(arrayList3);
		}
		return arrayList5;
	}

	private ArrayList SelectItems(BorderKind2 kind)
	{
		ArrayList arrayList = new ArrayList();

		for (int i = 0; i < Count; i++)
		{
			CellTextStyle item = this[i];
			if ((item.Layout() != kind))
				continue;
			arrayList.Add(item);
		}
		return arrayList;
	}

	/// <summary>
	/// The passed series is used only when there are no non-smooth Grow items, so it must then be
	/// non-null; smooth Grow items are never checked, and the output order is always fixed.
	/// </summary>
	internal ArrayList BuildGroupsWith(bool reverse, bool checkBars, ChartSeries2 series)
	{
		ArrayList arrayList = SelectItems(BorderKind2.Grow, false);
		ArrayList arrayList2 = SelectItems(BorderKind2.Grow, true);
		ArrayList arrayList3 = SelectItems(BorderKind2.Sequence, false);
		ArrayList arrayList4 = SelectItems(BorderKind2.Sequence, true);
		bool barVisible = preview.HorizontalBar().FitToPage();
		bool rulerVisible = preview.RulerTopHost().FitToPage();
		if (arrayList.Count > 0)
		{
			series = ((CellTextStyle) arrayList[0]).Series();
		}

		bool hasSpecial = series.IsFunctionStart() || series.IsUnaryOperator();

		bool reorder = checkBars ? (hasSpecial ? rulerVisible : !barVisible) : hasSpecial;
		if (reverse && reorder)
		{
			arrayList = ReverseGroups(arrayList);
			arrayList2 = ReverseGroups(arrayList2);
			arrayList3.Reverse();
			arrayList4.Reverse();
		}

		ArrayList arrayList5 = new ArrayList();
		arrayList5.AddRange(arrayList);
		arrayList5.AddRange(arrayList2);
		arrayList5.AddRange(arrayList3);
		arrayList5.AddRange(arrayList4);
		return arrayList5;
	}

	/// <summary>
	/// Example: items with LastToken A, A, B, A form the runs [a1,a2], [b1], [a3] and come back as
	/// a2, a1, b1, a3; an empty input is returned as the same instance.
	/// </summary>
	private ArrayList ReverseGroups(ArrayList items)
	{
		ChartSeries2 current = null;
		ArrayList arrayList = new ArrayList();

		if (items.Count <= 0)
		{
			return items;
		}

		current = ((CellTextStyle) items[0]).Series();
		ArrayList arrayList2 = new ArrayList();
		arrayList2.Add(items[0]);
		arrayList.Add(arrayList2);

		for (int i = 1; i < items.Count; i++)
		{
			CellTextStyle item = (CellTextStyle) items[i];
			ChartSeries2 itemSeries = item.Series();
			if (itemSeries.LastToken() != current.LastToken())
			{
				current = item.Series();
				ArrayList arrayList3 = new ArrayList();
				arrayList3.Add(items[i]);
				arrayList.Add(arrayList3);
			}
			else
			{
				((ArrayList) arrayList[arrayList.Count - 1]).Add(items[i]);
			}

		}
		ArrayList arrayList4 = new ArrayList();
		for (int i = 0; i < arrayList.Count; i++)
		{
			ArrayList arrayList3 = (ArrayList) arrayList[i];
			arrayList3.Reverse();
			arrayList4.AddRange(arrayList3);
		}
		return arrayList4;
	}

	/// <summary>
	/// Keeps collection order and selects only items that match both the layout kind and the
	/// smoothness.
	/// </summary>
	private ArrayList SelectItems(BorderKind2 kind, bool smooth)
	{
		ArrayList arrayList = new ArrayList();

		for (int i = 0; i < Count; i++)
		{
			CellTextStyle item = this[i];
			if ((item.Layout() != kind) || (item.Series().IsSmooth() != smooth))
				continue;
			arrayList.Add(item);
		}
		return arrayList;
	}

	public void InsertItem(int index, CellTextStyle item)
	{
		InnerList.Insert(index, item);
	}

	/// <summary>
	/// True at the first Sequence item or the first Grow item whose series is an arithmetic
	/// operator; false for an empty collection.
	/// </summary>
	internal bool HasPendingItems
	{
		get
		{
			if (List == null)
				return false;
			foreach (CellTextStyle item in List)
			{
				if ((item.Layout() == BorderKind2.Grow) && item.Series().IsArithmeticOperator())
					return true;
				else if (item.Layout() == BorderKind2.Sequence)
					return true;
			}
			return false;
		}
	}
}
