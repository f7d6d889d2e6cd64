/*
 * Keeps a sortable set of list cursors and acts as its own enumerator. GetEnumerator sorts if
 * needed, starts a fresh ArrayList enumerator and returns the list itself. Each MoveNext advances
 * the cursor it visits and skips cursors now on an EmptyCell. The IStateToggle members read
 * through a PageElementCursor that AsCursor builds over that same walk. Removals and order changes
 * drop both enumerators.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.HtmlConverter.Adapter;
using LanvoDex.Xps.Schema;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

internal class PageElementList : IEnumerator, IEnumerable, IStateToggle
{
	/// <summary>
	/// Set only by Reset3, so AsCursor must run before IsEnabled, HasNext or Target.
	/// </summary>
	private PageElementCursor cursor;

	/// <summary>
	/// Replaced on every reset and cleared when items are removed or the order changes, since an
	/// ArrayList enumerator fails after modification.
	/// </summary>
	private IEnumerator itemEnumerator;

	private PageElementSortDimensionEnum sortDimension;

	private bool useSortComparer;

	private bool isSorted;

	private readonly ArrayList items = new ArrayList();

	internal PageElementList()
	{
		isSorted = false;
	}

	internal PageElementList(PageElementSortDimensionEnum dimension, bool sortComparer)
	{
		sortDimension = dimension;
		useSortComparer = sortComparer;
		isSorted = false;
	}

	internal void Clear()
	{
		isSorted = false;
		items.Clear();
	}

	/// <summary>
	/// True as soon as any visited cursor is on an ElementGroup3. The walk advances every cursor it
	/// passes.
	/// </summary>
	internal bool IsFullyProcessed()
	{
		bool result = false;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ListCursor item = (ListCursor)enumerator.Current;
				if (item.Current is ElementGroup3)
				{
					result = true;
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Mean distance from each non-empty element to the given one. For example, distances 2 and 4
	/// give 3.0. A list with nothing to visit gives positive infinity instead of dividing by zero.
	/// </summary>
	internal double AverageMeasure(LayoutElement element)
	{
		double num = 0.0;
		float num2 = 0f;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ListCursor item = (ListCursor)enumerator.Current;
				num2 += 1f;
				num += FloatComparer.Distance(item.Current, element);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (num2 == 0f)
		{
			return double.PositiveInfinity;
		}
		return num / (double)num2;
	}

	/// <summary>
	/// Returns this same object, so a nested walk restarts and shares the outer walk's position.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		IEnumerator list = this;
		list.Reset();
		itemEnumerator.Reset();
		return list;
	}

	internal IStateToggle AsCursor()
	{
		IStateToggle toggle = this;
		toggle.Reset3();
		return toggle;
	}

	internal bool IsEmpty()
	{
		return items.Count == 0;
	}

	internal void ProcessEach()
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ListCursor item = (ListCursor)enumerator.Current;
				item.Initialize();
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	internal void Add(ListCursor item)
	{
		items.Add(item);
		isSorted = false;
	}

	internal void RemoveAllOf(PageElementList other)
	{
		for (int num = other.GetCount() - 1; num >= 0; num--)
		{
			Remove((ListCursor)other.items[num]);
		}
	}

	internal void Remove(ListCursor item)
	{
		int num = items.IndexOf(item);
		if (num != -1)
		{
			items.RemoveAt(num);
		}
	}

	internal void RemoveAt(int index)
	{
		items.RemoveAt(index);
	}

	/// <summary>
	/// Reads items by index, so unlike enumeration it does not advance the cursors. EmptyCell items
	/// are left out. While the running union is still empty, the next bounds replace it.
	/// </summary>
	internal RectangleF GetBounds()
	{
		RectangleF result = default(RectangleF);
		for (int i = 0; i < GetCount(); i++)
		{
			if (this[i].Current is EmptyCell)
			{
				continue;
			}
			if (result.IsEmpty)
			{
				result = this[i].Current.Bounds();
			}
			else
			{
				result = RectangleF.Union(result, this[i].Current.Bounds());
			}
		}
		return result;
	}

	internal void InsertFirst(ListCursor item)
	{
		items.Insert(0, item);
		isSorted = false;
	}

	internal bool Contains(ListCursor item)
	{
		return items.Contains(item);
	}

	internal bool AllMatch()
	{
		bool result = true;
		for (int i = 0; i < GetCount(); i++)
		{
			if (!this[i].HasMore())
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps only items also in other. Scanning backwards keeps RemoveAt from shifting indices not
	/// yet checked.
	/// </summary>
	internal void RemoveIntersection(PageElementList other)
	{
		bool flag = false;
		for (int num = items.Count - 1; num >= 0; num--)
		{
			if (other.items.Contains(this[num]))
			{
				continue;
			}
			items.RemoveAt(num);
			flag = true;
		}
		if (flag)
		{
			itemEnumerator = null;
			cursor = null;
		}
	}

	/// <summary>
	/// True if at least one item from other was appended.
	/// </summary>
	internal bool AddMissing(PageElementList other)
	{
		bool result = false;
		for (int i = 0; i < other.items.Count; i++)
		{
			if (items.Contains(other[i]))
			{
				continue;
			}
			Add(other[i]);
			result = true;
		}
		return result;
	}

	internal bool TryAdd(ListCursor item)
	{
		if (!items.Contains(item))
		{
			Add(item);
			return true;
		}
		return false;
	}

	void IEnumerator.Reset()
	{
		Sort();
		itemEnumerator = items.GetEnumerator();
		itemEnumerator.Reset();
	}

	/// <summary>
	/// Forces the Default dimension but keeps the chosen comparer kind. The sorted flag is cleared
	/// only when the dimension changes.
	/// </summary>
	void IStateToggle.Reset3()
	{
		if (sortDimension != PageElementSortDimensionEnum.Default)
		{
			isSorted = false;
		}
		sortDimension = PageElementSortDimensionEnum.Default;
		Sort();
		cursor = new PageElementCursor(GetEnumerator());
	}

	bool IEnumerator.MoveNext()
	{
		while (itemEnumerator.MoveNext())
		{
			ListCursor item = (ListCursor)itemEnumerator.Current;
			item.Advance();
			if (!(item.Current is EmptyCell))
			{
				return true;
			}
		}
		return false;
	}

	bool IStateToggle.IsEnabled()
	{
		return cursor.IsEnabled();
	}

	bool IStateToggle.HasNext()
	{
		return cursor.HasNext();
	}

	internal void SetSortOrder(PageElementSortDimensionEnum dimension, bool sortComparer)
	{
		// Re-sorts only when the list is unsorted or either setting differs. For example, flipping
		// sortComparer under the same dimension still re-sorts.
		if (!isSorted || sortDimension != dimension || useSortComparer != sortComparer)
		{
			sortDimension = dimension;
			useSortComparer = sortComparer;
			itemEnumerator = null;
			cursor = null;
			isSorted = false;
			Sort();
		}
	}

	internal void SetSortDimension(PageElementSortDimensionEnum dimension)
	{
		SetSortOrder(dimension, false);
	}

	/// <summary>
	/// If sorting throws, isSorted stays false and the next call tries again.
	/// </summary>
	internal void Sort()
	{
		if (isSorted)
		{
			return;
		}
		IComparer comparer;
		if (useSortComparer)
		{
			comparer = PageElementComparerFactory.CreateSortComparer(sortDimension);
		}
		else
		{
			comparer = PageElementComparerFactory.CreateComparer(sortDimension);
		}
		try
		{
			items.Sort(comparer);
			isSorted = true;
		}
		catch (Exception)
		{
		}
	}

	object IEnumerator.Current
	{
		get
		{
			return itemEnumerator.Current;
		}
	}

	ListCursor IStateToggle.Target()
	{
		return cursor.Target();
	}

	internal int GetCount()
	{
		return items.Count;
	}

	internal ListCursor this[int index] => (ListCursor)items[index];
}
