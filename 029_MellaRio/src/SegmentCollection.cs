/*
 * Holds an ordered list of ChartSeries2 segments for a PagePreview and answers queries over them.
 * Add builds a segment tied to this collection and sets its order, z-order and plot order from the
 * current count, while Attach appends an existing segment unchanged. Most lookups scan the inner
 * list in insertion order and match on Visibility and token values, but the filtered-index methods
 * work on a copy sorted by ChartSeriesComparer. The primary and secondary lists and bucket arrays
 * are only stored here and handed back to callers.
 */
#region Imports

using System;
using System.Collections;

#endregion

internal partial class SegmentCollection : CollectionBase, IRecordCollection
{
	private PagePreview preview;

	/// <summary>
	/// Both start as empty HostCollection objects built with a null argument and are exposed
	/// through the ItemList2 properties.
	/// </summary>
	private HostCollection sortColumns;
	private HostCollection lastItems;
	private ArrayList primaryList;
	private ArrayList secondaryList;
	private ArrayList entries = new ArrayList();
	internal bool IsReversed = false;
	internal bool IsFrozen = false;
	/// <summary>
	/// The bucket arrays stay null until their setters are called, because the constructor does not
	/// create them.
	/// </summary>
	private ArrayList[] primaryBuckets;
	private ArrayList[] secondaryBuckets;

	#region Constructors

	internal SegmentCollection(PagePreview A_0)
	{
		this.preview = A_0;
		this.sortColumns = new HostCollection(null);
		this.lastItems = new HostCollection(null);
		this.primaryList = new ArrayList();
		this.secondaryList = new ArrayList();
	}

	#endregion

	#region Public Properties

	public ItemList2 SortColumns
	{
		get
		{
			return this.sortColumns;
		}
	}

	public ItemList2 Last
	{
		get
		{
			return this.lastItems;
		}
	}

	internal ArrayList PrimaryList
	{
		get
		{
			return this.primaryList;
		}
	}

	internal void SetPrimaryList(ArrayList A_0)
	{
		this.primaryList = A_0;
	}

	internal ArrayList SecondaryList
	{
		get
		{
			return this.secondaryList;
		}
	}

	internal void SetSecondaryList(ArrayList A_0)
	{
		this.secondaryList = A_0;
	}

	internal ArrayList[] PrimaryBuckets
	{
		get
		{
			return this.primaryBuckets;
		}
	}

	internal void SetPrimaryBuckets(ArrayList[] A_0)
	{
		this.primaryBuckets = A_0;
	}

	internal ArrayList[] SecondaryBuckets
	{
		get
		{
			return this.secondaryBuckets;
		}
	}

	internal void SetSecondaryBuckets(ArrayList[] A_0)
	{
		this.secondaryBuckets = A_0;
	}

	internal ArrayList Entries
	{
		get
		{
			return this.entries;
		}
	}

	#endregion

	#region Indexers

	public CellItem this[int A_0]
	{
		get
		{
			return (CellItem)this.InnerList[A_0];
		}
	}

	internal ChartSeries2 SegmentAt(int A_0)
	{
		return (ChartSeries2)this.InnerList[A_0];
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Count is read before InnerList.Add, so all three order values equal the index the segment
	/// lands on; adding to a collection of 3 stamps 3.
	/// </summary>
	public CellItem Add(PatternKind2 A_0)
	{
		ChartSeries2 segment = new ChartSeries2(this.preview, this, A_0);

		segment.Order(this.Count);
		segment.ZOrder(this.Count);
		segment.PlotOrder(this.Count);

		this.InnerList.Add(segment);

		return segment;
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// No order values are set here, so the segment's Order may not match its position;
	/// ExtentLength allows for that.
	/// </summary>
	internal void Attach(ChartSeries2 A_0)
	{
		this.InnerList.Add(A_0);
	}

	/// <summary>
	/// Gathers each segment's point count, sorts ascending and returns the last one, the largest:
	/// counts 4, 9 and 2 give 9. An empty collection gives 0.
	/// </summary>
	internal int MaxSegmentCount()
	{
		ArrayList arrayList = new ArrayList();

		for (int i = 0; i < this.Count; i++)
		{
			arrayList.Add(this[i].PointsRef().Count);
		}
		arrayList.Sort();
		if (arrayList.Count == 0)
		{
			return 0;
		}

		return (int)arrayList[arrayList.Count - 1];
	}

	/// <summary>
	/// Both bounds start at 0.0, so the range always includes zero: widths 3 and 7 give (0, 7),
	/// widths -2 and 5 give (-2, 5), and no points give (0, 0).
	/// </summary>
	internal void GetBounds(out double A_0, out double A_1)
	{
		double num;

		SampleCollection2 samples;
		int j;

		A_0 = 0.0;
		A_1 = 0.0;

		for (int i = 0; i < this.Count; i++)
		{
			samples = this.SegmentAt(i).Points();
			j = 0;

			while (j < samples.Count)
			{
				num = samples[j].GetWidthValue();
				if (num < A_0)
				{
					A_0 = num;
				}
				if (num > A_1)
				{
					A_1 = num;
				}
				j++;
			}
		}
	}

	/// <summary>
	/// Returns the first segment in insertion order that passes IsSeparator with the given
	/// Visibility, or null.
	/// </summary>
	internal ChartSeries2 FindFirst(AxisKind A_0)
	{
		ChartSeries2 segment;

		foreach (ChartSeries2 item in this)
		{
			if (item.IsSeparator() && item.Visibility() == A_0)
			{
				segment = item;
				return segment;
			}
		}
		return null;
	}

	internal int CountByKey(AxisKind A_0)
	{
		int num = 0;
		foreach (ChartSeries2 item in this)
		{
			if (item.IsSeparator() && A_0 == item.Visibility())
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Unlike FindFirst, IsSeparator is not checked; only Visibility and NextToken must match.
	/// </summary>
	internal ChartSeries2 FindMatch(AxisKind A_0, PatternKind2 A_1)
	{
		ChartSeries2 segment;

		foreach (ChartSeries2 item in this)
		{
			if (A_0 == item.Visibility() && item.NextToken() == A_1)
			{
				segment = item;
				return segment;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches on LastToken alone and ignores Visibility.
	/// </summary>
	internal ChartSeries2 FindByMarker(PatternKind2 A_0)
	{
		ChartSeries2 segment;
		foreach (ChartSeries2 item in this)
		{
			if (item.LastToken() == A_0)
			{
				segment = item;
				return segment;
			}
		}
		return null;
	}

	internal int CountByKeyAndMarker(AxisKind A_0, PatternKind2 A_1)
	{
		int num = 0;

		foreach (ChartSeries2 item in this)
		{
			if (item.NextToken() == A_1 && A_0 == item.Visibility())
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Returns true as soon as any segment has AxisKind.Series visibility, and false for an empty
	/// list.
	/// </summary>
	internal bool HasOnlyDefaultKeys()
	{
		if (this.InnerList != null)
		{
			foreach (ChartSeries2 innerList in this.InnerList)
			{
				if (innerList.Visibility() == AxisKind.Series)
				{
					return true;
				}
			}
		}
		return false;
	}

	internal IList Items
	{
		get
		{
			return this.InnerList;
		}
	}

	/// <summary>
	/// The references are copied into a new list before sorting, so the inner list keeps its order.
	/// </summary>
	internal ArrayList GetSortedCopy()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.AddRange(this.InnerList);
		ChartSeriesComparer iComparer = new ChartSeriesComparer();
		arrayList.Sort(iComparer);
		return arrayList;
	}

	/// <summary>
	/// Filtering the sorted copy makes the results come out in comparer order, and ContainsToken
	/// receives the whole marker array.
	/// </summary>
	internal IList FilterByKeyAndMarkers(AxisKind A_0, PatternKind2[] A_1)
	{
		IList list = this.GetSortedCopy();
		ArrayList arrayList = new ArrayList();
		foreach (ChartSeries2 item in list)
		{
			if (item.ContainsToken(A_1) && item.Visibility() == A_0)
			{
				arrayList.Add(item);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// An index at or beyond the filtered count returns null instead of throwing.
	/// </summary>
	internal ChartSeries2 GetFilteredAt(int A_0, AxisKind A_1, PatternKind2[] A_2)
	{
		if (this.FilterByKeyAndMarkers(A_1, A_2).Count > A_0)
		{
			return (ChartSeries2)this.FilterByKeyAndMarkers(A_1, A_2)[A_0];
		}
		return null;
	}

	/// <summary>
	/// Each segment is tested against every marker with NextToken equality, so one that matches two
	/// entries is added twice. The list is then sorted with ChartSeriesComparer, and the result is
	/// the first position where Equals holds, or -1.
	/// </summary>
	internal int IndexOfFiltered(ChartSeries2 A_0, AxisKind A_1, PatternKind2[] A_2)
	{
		ChartSeries2 current;

		ArrayList arrayList=new ArrayList();

		foreach (ChartSeries2 item in base.InnerList)
		{
			foreach (PatternKind2 marker in A_2)
			{
				if (item.NextToken() == marker && item.Visibility() == A_1)
				{
					arrayList.Add(item);
				}
			}
		}
		if (arrayList.Count > 0)
		{
			ChartSeriesComparer iComparer = new ChartSeriesComparer();
			arrayList.Sort(iComparer);
			for (int j = 0; j < arrayList.Count; j++)
			{
				current = (ChartSeries2)arrayList[j];
				if (A_0.Equals(current))
				{
					return j;
				}
			}
		}
		return -1;
	}

	internal ArrayList CollectAllChildren()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			ChartSeries2 current = (ChartSeries2)base.InnerList[i];
			for (int j = 0; j < current.ValueItems().Count; j++)
			{
				arrayList.Add(current.ValueItems()[j]);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Takes value items only from segments whose IsSmooth is false. CollectVisibleChildren takes
	/// the rest, so together they hold the same items as CollectAllChildren.
	/// </summary>
	internal ArrayList CollectActiveChildren()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			ChartSeries2 current = (ChartSeries2)base.InnerList[i];
			if (!current.IsSmooth())
			{
				for (int j = 0; j < current.ValueItems().Count; j++)
				{
					arrayList.Add(current.ValueItems()[j]);
				}
			}
		}
		return arrayList;
	}

	internal ArrayList CollectVisibleChildren()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			ChartSeries2 current = (ChartSeries2)base.InnerList[i];
			if (current.IsSmooth())
			{
				for (int j = 0; j < current.ValueItems().Count; j++)
				{
					arrayList.Add(current.ValueItems()[j]);
				}
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Builds the whole child list just to test whether it is empty.
	/// </summary>
	internal bool HasChildren
	{
		get
		{
			return this.CollectAllChildren().Count != 0;
		}
	}

	internal bool HasEnabledSegment
	{
		get
		{
			if (this.InnerList != null)
			{
				foreach (ChartSeries2 innerList in this.InnerList)
				{
					if (innerList.IsArithmeticOperator())
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}
	}

	/// <summary>
	/// Returns the larger of the segment count and the highest Order plus one. Three segments with
	/// orders 0, 1 and 5 give 6, which covers gaps left by Attach.
	/// </summary>
	internal int ExtentLength
	{
		get
		{
			int num = this.InnerList.Count;
			foreach (ChartSeries2 innerList in this.InnerList)
			{
				if (innerList.Order() + 1 > num)
				{
					num = innerList.Order() + 1;
				}
			}
			return num;
		}
	}

	#endregion
}
