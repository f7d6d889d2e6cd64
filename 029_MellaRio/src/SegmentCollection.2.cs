/*
 * Holds chart series in the inherited InnerList and answers queries over them by axis, chart kind,
 * active flag and entries. Add builds each new series with the owning renderer and numbers it from
 * the current Count. GetMatching and IndexOfMatching sort with ItemComparer first, so the
 * positions they report follow the comparer's order, not the order of insertion. The class also
 * keeps entry collections and list fields that other code reads and replaces through its getters
 * and setters.
 */
using System;
using System.Collections;

internal partial class SegmentCollection : System.Collections.CollectionBase, ISegmentContainer
{
	/// <summary>
	/// Handed to every series built by Add, so new series share this collection's renderer.
	/// </summary>
	private PageRenderer2 renderer;

	private ShapeCollection3 primaryEntries;

	private ShapeCollection3 secondaryEntries;

	private System.Collections.ArrayList firstList;

	private System.Collections.ArrayList secondList;

	/// <summary>
	/// Both group arrays stay null until SetFirstGroups or SetSecondGroups runs, so their getters
	/// can return null.
	/// </summary>
	private System.Collections.ArrayList[] firstGroups;

	private System.Collections.ArrayList[] secondGroups;

	/// <summary>
	/// Created at declaration and never replaced, since there is no setter; callers change this
	/// same instance through GetLabelList.
	/// </summary>
	private System.Collections.ArrayList labelList = new System.Collections.ArrayList();

	internal bool isDirty;

	internal bool isLocked;

	internal SegmentCollection(PageRenderer2 owner)
	{
		renderer = owner;
		// The entry collections and both lists are made empty here, so their getters return empty
		// objects rather than null until a setter replaces a list.
		primaryEntries = new ShapeCollection3(null);
		secondaryEntries = new ShapeCollection3(null);
		firstList = new System.Collections.ArrayList();
		secondList = new System.Collections.ArrayList();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IEntryList GetPrimaryEntries()
	{
		return primaryEntries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IEntryList GetSecondaryEntries()
	{
		return secondaryEntries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList GetFirstList()
	{
		return firstList;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFirstList(System.Collections.ArrayList value)
	{
		firstList = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList GetSecondList()
	{
		return secondList;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSecondList(System.Collections.ArrayList value)
	{
		secondList = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList[] GetFirstGroups()
	{
		return firstGroups;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFirstGroups(System.Collections.ArrayList[] value)
	{
		firstGroups = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList GetLabelList()
	{
		return labelList;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList[] GetSecondGroups()
	{
		return secondGroups;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSecondGroups(System.Collections.ArrayList[] value)
	{
		secondGroups = value;
	}

	/// <summary>
	/// Casts the stored item, so a bad index throws ArgumentOutOfRangeException and an item of
	/// another type throws InvalidCastException.
	/// </summary>
	public FormulaCell this[int index]
	{
		get
		{
			return (FormulaCell)InnerList[index];
		}
	}

	internal DataSeries2 GetSeries(int index)
	{
		return (DataSeries2)InnerList[index];
	}

	/// <summary>
	/// Index, order and colour index are all taken from Count before the insert, so on a collection
	/// holding two series the new one gets 2 for each.
	/// </summary>
	public FormulaCell Add(TokenKind5 kind)
	{
		DataSeries2 series = new DataSeries2(renderer, this, kind);
		series.SetIndex(Count);
		series.SetOrder(Count);
		series.SetColorIndex(Count);
		InnerList.Add(series);
		return series;
	}

	/// <summary>
	/// Unlike Add, this keeps whatever index, order and colour the series already has.
	/// </summary>
	internal void AddSeries(DataSeries2 series)
	{
		InnerList.Add(series);
	}

	/// <summary>
	/// Returns the largest values count among the series, e.g. counts 4, 2, 5 give 5. With no
	/// series, zero is returned.
	/// </summary>
	internal int GetMaxValueCount()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < Count; i++)
		{
			arrayList.Add(this[i].GetValues().Count);
		}
		// An ascending sort leaves the largest count last; the empty check below must come first
		// because indexing at Count - 1 on an empty list would throw.
		arrayList.Sort();
		if (arrayList.Count == 0)
		{
			return 0;
		}
		return (int)arrayList[arrayList.Count - 1];
	}

	/// <summary>
	/// Both bounds start at zero, so the range always includes zero: point values 3, 8 and 5 give
	/// min 0 and max 8, and -2, 4 give -2 and 4.
	/// </summary>
	internal void GetValueRange(out double min, out double max)
	{
		min = 0.0;
		max = 0.0;
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < Count; i++)
		{
			PointCollection points = GetSeries(i).GetPoints();
			for (int j = 0; j < points.Count; j++)
			{
				double num = points[j].GetValue();
				if (num < min)
				{
					min = num;
					continue;
				}
				if (num > max)
				{
					max = num;
				}
			}
		}
	}

	/// <summary>
	/// Returns the first match in insertion order and ignores any later series on the same axis.
	/// </summary>
	internal DataSeries2 FindActiveByAxis(AxisKind axis)
	{
		foreach (DataSeries2 item in this)
		{
			if (item.IsActive() && item.GetAxisKind() == axis)
			{
				return item;
			}
		}
		return null;
	}

	internal int CountActiveByAxis(AxisKind axis)
	{
		int num = 0;
		foreach (DataSeries2 item in this)
		{
			if (item.IsActive() && axis == item.GetAxisKind())
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Unlike FindActiveByAxis, this ignores the active flag and compares GetChartKind.
	/// </summary>
	internal DataSeries2 FindByAxisAndKind(AxisKind axis, TokenKind5 kind)
	{
		foreach (DataSeries2 item in this)
		{
			if (item.GetChartKind() == kind && axis == item.GetAxisKind())
			{
				return item;
			}
		}
		return null;
	}

	internal DataSeries2 FindByBaseKind(TokenKind5 kind)
	{
		foreach (DataSeries2 item in this)
		{
			if (item.GetBaseKind() == kind)
			{
				return item;
			}
		}
		return null;
	}

	internal int CountByAxisAndKind(AxisKind axis, TokenKind5 kind)
	{
		int num = 0;
		foreach (DataSeries2 item in this)
		{
			if (item.GetChartKind() == kind && axis == item.GetAxisKind())
			{
				num++;
			}
		}
		return num;
	}

	internal bool HasSeriesAxis()
	{
		foreach (DataSeries2 item in this)
		{
			if (item.GetAxisKind() == AxisKind.Series)
			{
				return true;
			}
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.IList GetInnerList()
	{
		return InnerList;
	}

	/// <summary>
	/// Sorts a copy, so the order of InnerList is left unchanged.
	/// </summary>
	internal System.Collections.ArrayList GetSortedList()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		arrayList.AddRange(InnerList);
		ItemComparer comparer = new ItemComparer();
		arrayList.Sort(comparer);
		return arrayList;
	}

	/// <summary>
	/// Keeps the comparer's order, so element 0 is the first matching series after sorting.
	/// </summary>
	internal System.Collections.IList GetMatching(AxisKind axis, TokenKind5[] kinds)
	{
		System.Collections.IList sorted = GetSortedList();
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		foreach (DataSeries2 item in sorted)
		{
			if (item.MatchesAny(kinds) && item.GetAxisKind() == axis)
			{
				arrayList.Add(item);
			}
		}
		return arrayList;
	}

	internal DataSeries2 GetMatchingAt(int index, AxisKind axis, TokenKind5[] kinds)
	{
		System.Collections.IList list = GetMatching(axis, kinds);
		// An index past the end gives null, but a negative index still reaches the indexer and
		// throws.
		if (list.Count > index)
		{
			return (DataSeries2)list[index];
		}
		return null;
	}

	/// <summary>
	/// Gathers series whose GetChartKind equals one of the kinds on the given axis, sorts them and
	/// returns the position of series by Equals, or -1; if it sorts second among three matches, 1
	/// is returned.
	/// </summary>
	internal int IndexOfMatching(DataSeries2 series, AxisKind axis, TokenKind5[] kinds)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		foreach (DataSeries2 item in this)
		{
			foreach (TokenKind5 kind in kinds)
			{
				if (item.GetChartKind() == kind && item.GetAxisKind() == axis)
				{
					arrayList.Add(item);
					// Stops after the first matching kind, so a duplicate in kinds cannot add the
					// same series twice.
					break;
				}
			}
		}
		if (0 < arrayList.Count)
		{
			ItemComparer value = new ItemComparer();
			arrayList.Sort(value);
			for (int i = 0; i < arrayList.Count; i++)
			{
				DataSeries2 current = (DataSeries2)arrayList[i];
				if (series.Equals(current))
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Flattens the entries of each series in insertion order, series by series.
	/// </summary>
	internal System.Collections.ArrayList GetAllEntries()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < InnerList.Count; i++)
		{
			DataSeries2 series = GetSeries(i);
			for (int j = 0; j < series.GetEntries().Count; j++)
			{
				arrayList.Add(series.GetEntries()[j]);
			}
		}
		return arrayList;
	}

	internal System.Collections.ArrayList GetPrimaryAxisEntries()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < InnerList.Count; i++)
		{
			DataSeries2 series = GetSeries(i);
			// Series for which IsSecondary is true are skipped; GetSecondaryAxisEntries takes
			// exactly those, so the two lists together hold the same entries as GetAllEntries.
			if (series.IsSecondary())
			{
				continue;
			}
			for (int j = 0; j < series.GetEntries().Count; j++)
			{
				arrayList.Add(series.GetEntries()[j]);
			}
		}
		return arrayList;
	}

	internal System.Collections.ArrayList GetSecondaryAxisEntries()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < InnerList.Count; i++)
		{
			DataSeries2 series = GetSeries(i);
			if (!series.IsSecondary())
			{
				continue;
			}
			for (int j = 0; j < series.GetEntries().Count; j++)
			{
				arrayList.Add(series.GetEntries()[j]);
			}
		}
		return arrayList;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasEntries()
	{
		// Builds the full flattened list only to test whether it is empty.
		if (GetAllEntries().Count != 0)
		{
			return true;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasMarked()
	{
		if (InnerList == null)
		{
			return false;
		}
		foreach (DataSeries2 inner in InnerList)
		{
			if (inner.IsMarked())
			{
				return true;
			}
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetSeriesSlotCount()
	{
		// Starts at Count and raises it to the highest GetIndex plus one: two series with indices
		// 0 and 4 give 5, while indices 0 and 1 give 2.
		int result = InnerList.Count;
		foreach (DataSeries2 inner in InnerList)
		{
			if (inner.GetIndex() + 1 > result)
			{
				result = inner.GetIndex() + 1;
			}
		}
		return result;
	}
}
