/*
 * Keeps layout items in an ArrayList and sorts them lazily by a dimension and comparer choice,
 * with a flag recording whether the current order is still valid. The list is its own enumerator:
 * a loop re-sorts if needed, restarts one shared inner enumerator, updates each item and skips
 * placeholders, so nested loops over one instance share a position. A separate cursor, built after
 * switching to the default sort, backs the Cursor2 members. Sort changes and IntersectWith drop
 * the cached enumerator and cursor.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageElementList : IEnumerator, IEnumerable, Cursor2
{
	private ElementCursor cursor;

	private IEnumerator enumerator;

	private PageElementSortDimensionEnum sortDimension;

	private bool useSortComparer;

	/// <summary>
	/// Reset to false when items are added or inserted, on Clear, and when sort settings change;
	/// removals keep it, since deleting items leaves the order sorted.
	/// </summary>
	private bool isSorted;

	private readonly ArrayList elements = new ArrayList();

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
		elements.Clear();
	}

	internal bool HasFormattedElements()
	{
		foreach (LayoutItem item in this)
		{
			if (item.Element is ElementList2)
			{
				return true;
			}
		}
		return false;
	}

	internal double GetAverageRatio(LayoutElement element)
	{
		double sum = 0d;
		float count = 0f;
		foreach (LayoutItem item in this)
		{
			count++;
			sum += LayoutGeometry.GetVerticalGap(item.Element, element);
		}
		// Count covers only non-placeholder items, so an empty or all-placeholder list reports
		// positive infinity rather than computing zero divided by zero.
		if (count == 0f)
		{
			return double.PositiveInfinity;
		}
		return sum / count;
	}

	public IEnumerator GetEnumerator()
	{
		// Returns this instance, so every foreach shares one position; Reset sorts and creates a
		// fresh inner enumerator.
		IEnumerator result = this;
		result.Reset();
		enumerator.Reset();
		return result;
	}

	internal Cursor2 WithDefaultSort()
	{
		Cursor2 result = this;
		result.Source();
		return result;
	}

	internal bool IsEmpty()
	{
		return elements.Count == 0;
	}

	internal void RefreshAll()
	{
		foreach (LayoutItem item in this)
		{
			item.Refresh();
		}
	}

	internal void AddElement(LayoutItem item)
	{
		elements.Add(item);
		isSorted = false;
	}

	internal void RemoveRange(PageElementList other)
	{
		for (int i = other.Count - 1; i >= 0; i--)
		{
			RemoveElement((LayoutItem)other.elements[i]);
		}
	}

	internal void RemoveElement(LayoutItem item)
	{
		int index = elements.IndexOf(item);
		if (index != -1)
		{
			elements.RemoveAt(index);
		}
	}

	internal void RemoveElementAt(int index)
	{
		elements.RemoveAt(index);
	}

	internal RectangleF GetBounds()
	{
		RectangleF bounds = default(RectangleF);
		for (int i = 0; i < Count; i++)
		{
			// Placeholders add no area, and the first real item's bounds seed the union, so an
			// all-placeholder list yields an empty rectangle.
			if (this[i].Element is PlaceholderElement)
			{
				continue;
			}
			if (bounds.IsEmpty)
			{
				bounds = this[i].Element.Bounds;
			}
			else
			{
				bounds = RectangleF.Union(bounds, this[i].Element.Bounds);
			}
		}
		return bounds;
	}

	internal void InsertFirst(LayoutItem item)
	{
		elements.Insert(0, item);
		isSorted = false;
	}

	internal bool ContainsElement(LayoutItem item)
	{
		return elements.Contains(item);
	}

	internal bool AllValid()
	{
		for (int i = 0; i < Count; i++)
		{
			if (!this[i].IsValid())
			{
				return false;
			}
		}
		return true;
	}

	internal void IntersectWith(PageElementList other)
	{
		bool changed = false;
		// Iterates from the end so that RemoveAt does not shift the indices still to be checked.
		for (int i = elements.Count - 1; i >= 0; i--)
		{
			if (!other.elements.Contains(this[i]))
			{
				elements.RemoveAt(i);
				changed = true;
			}
		}
		if (changed)
		{
			enumerator = null;
			cursor = null;
		}
	}

	internal bool UnionWith(PageElementList other)
	{
		bool changed = false;
		for (int i = 0; i < other.elements.Count; i++)
		{
			if (!elements.Contains(other[i]))
			{
				AddElement(other[i]);
				changed = true;
			}
		}
		return changed;
	}

	internal bool TryAddElement(LayoutItem item)
	{
		if (!elements.Contains(item))
		{
			AddElement(item);
			return true;
		}
		return false;
	}

	void IEnumerator.Reset()
	{
		SortElements();
		enumerator = elements.GetEnumerator();
		enumerator.Reset();
	}

	void Cursor2.Source()
	{
		if (sortDimension != PageElementSortDimensionEnum.Default)
		{
			isSorted = false;
		}
		sortDimension = PageElementSortDimensionEnum.Default;
		SortElements();
		cursor = new ElementCursor(GetEnumerator());
	}

	bool IEnumerator.MoveNext()
	{
		while (enumerator.MoveNext())
		{
			LayoutItem item = (LayoutItem)enumerator.Current;
			// Each item is updated before the placeholder check, so skipped placeholders are
			// updated too.
			item.Update();
			if (!(item.Element is PlaceholderElement))
			{
				return true;
			}
		}
		return false;
	}

	bool Cursor2.HasFormattedElements()
	{
		return cursor.MoveNext();
	}

	bool Cursor2.Location()
	{
		return cursor.Advance();
	}

	internal void SetSortOrder(PageElementSortDimensionEnum dimension, bool sortComparer)
	{
		// The same settings on an already sorted list return early and keep the cached enumerator
		// and cursor.
		if (isSorted && sortDimension == dimension && useSortComparer == sortComparer)
		{
			return;
		}
		sortDimension = dimension;
		useSortComparer = sortComparer;
		enumerator = null;
		cursor = null;
		isSorted = false;
		SortElements();
	}

	internal void SetSortDimension(PageElementSortDimensionEnum dimension)
	{
		SetSortOrder(dimension, false);
	}

	internal void SortElements()
	{
		if (isSorted)
		{
			return;
		}
		IComparer comparer = useSortComparer ? ElementComparers.CreateSortComparer(sortDimension) : ElementComparers.CreateComparer(sortDimension);
		// If the comparer throws, the exception is swallowed and isSorted stays false, so the next
		// call tries again on whatever order the failed sort left.
		try
		{
			elements.Sort(comparer);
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
			return enumerator.Current;
		}
	}

	LayoutItem Cursor2.AllValid
	{
		get
		{
			// Valid only after WithDefaultSort has built the cursor and before a sort change or
			// IntersectWith clears it.
			return cursor.Current;
		}
	}

	internal int Count
	{
		get
		{
			return elements.Count;
		}
	}

	internal LayoutItem this[int index]
	{
		get
		{
			return (LayoutItem)elements[index];
		}
	}
}
