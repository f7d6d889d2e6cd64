/*
 * Holds ItemLocation entries in a list that is sorted lazily, with a comparer picked from a sort
 * dimension and an alternate flag. Every Add or insert clears the sorted flag. The collection is
 * its own enumerator, so only one enumeration can run at a time. Starting a new one sorts the list
 * and restarts the shared inner enumerator. The ILayerStateful view resets the dimension to
 * Default and wraps a fresh enumeration in a SortedCursor, which IsActive, IsVisible and Layer
 * forward to.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Security;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class ElementCollection3 : IEnumerator, IEnumerable, ILayerStateful
{
	/// <summary>
	/// Built only by Reset2. It is cleared whenever membership or sort settings change, so the next
	/// AsSortable call starts afresh.
	/// </summary>
	private SortedCursor cursor;

	/// <summary>
	/// Shared inner enumerator over items. Every foreach over this collection resets it, so a
	/// nested or concurrent foreach restarts an outer one.
	/// </summary>
	private IEnumerator enumerator;

	private readonly ArrayList items = new ArrayList();

	private PageElementSortDimensionEnum sortDimension;

	private bool alternate;

	private bool sorted;

	internal ElementCollection3()
	{
		sorted = false;
	}

	internal ElementCollection3(PageElementSortDimensionEnum dimension, bool alternateOrder)
	{
		sortDimension = dimension;
		alternate = alternateOrder;
		sorted = false;
	}

	internal void ClearItems()
	{
		sorted = false;
		items.Clear();
	}

	internal bool AnyOfType()
	{
		// Uses the self-enumeration, so EmptyProperties items are skipped and any enumeration in
		// progress is restarted.
		foreach (object item in this)
		{
			if (!(((ItemLocation)item).Item is ElementList3))
			{
				continue;
			}
			return true;
		}
		return false;
	}

	internal double AverageOf(LayoutElement element)
	{
		double total = 0.0;
		float count = 0f;
		// Only non-EmptyProperties items are counted, because enumeration skips them. For example,
		// distances 2 and 4 give 6 / 2 = 3.
		foreach (ItemLocation item in this)
		{
			count += 1f;
			total += GeometryComparer.GetDistance(item.Item, element);
		}
		if (!(count == 0f))
		{
			return total / (double)count;
		}
		// With no enumerable items, the average is infinite rather than a divide-by-zero.
		return double.PositiveInfinity;
	}

	public IEnumerator GetEnumerator()
	{
		((IEnumerator)this).Reset();
		// After the explicit Reset, this restarts the inner enumerator a second time; the Reset
		// sorts first.
		enumerator.Reset();
		return this;
	}

	internal ILayerStateful AsSortable()
	{
		((ILayerStateful)this).Reset2();
		return this;
	}

	internal bool IsEmpty()
	{
		return items.Count == 0;
	}

	internal void DetachAll()
	{
		foreach (ItemLocation item in this)
		{
			item.Reset();
		}
	}

	internal void Add(ItemLocation item)
	{
		items.Add(item);
		sorted = false;
	}

	internal void RemoveEachFrom(ElementCollection3 other)
	{
		// Walks other's raw list backwards, including EmptyProperties items. Removal does not
		// disturb sort order, so the sorted flag is left alone.
		for (int i = other.Count() - 1; i >= 0; i--)
		{
			RemoveItem((ItemLocation)other.items[i]);
		}
	}

	internal void RemoveItem(ItemLocation item)
	{
		int index = items.IndexOf(item);
		if (index != -1)
		{
			items.RemoveAt(index);
		}
	}

	internal void RemoveAt(int index)
	{
		items.RemoveAt(index);
	}

	internal RectangleF GetUnionBounds()
	{
		RectangleF result = default(RectangleF);
		// Uses the indexer, so every stored item is checked, not only those that enumeration
		// yields.
		for (int i = 0; i < Count(); i++)
		{
			if (!(this[i].Item is EmptyProperties))
			{
				continue;
			}
			// RectangleF.IsEmpty is also true for a zero-width or zero-height bound. In that case
			// the next bound replaces the result instead of being unioned with it.
			if (result.IsEmpty)
			{
				result = this[i].Item.Bounds();
				continue;
			}
			result = RectangleF.Union(result, this[i].Item.Bounds());
		}
		return result;
	}

	internal void InsertFirst(ItemLocation item)
	{
		items.Insert(0, item);
		sorted = false;
	}

	internal bool ContainsItem(ItemLocation item)
	{
		return items.Contains(item);
	}

	internal bool AllVisible()
	{
		// Checks each stored item through the indexer. An empty collection returns true.
		for (int i = 0; i < Count(); i++)
		{
			if (!this[i].HasNext())
			{
				return false;
			}
		}
		return true;
	}

	internal void RemoveNotIn(ElementCollection3 other)
	{
		bool removed = false;
		for (int i = items.Count - 1; i >= 0; i--)
		{
			if (!other.items.Contains(this[i]))
			{
				items.RemoveAt(i);
				removed = true;
			}
		}
		// Dropping the enumerator and cursor forces the next GetEnumerator or AsSortable call to
		// rebuild them.
		if (removed)
		{
			enumerator = null;
			cursor = null;
		}
	}

	internal bool AddMissingFrom(ElementCollection3 other)
	{
		bool added = false;
		for (int i = 0; i < other.items.Count; i++)
		{
			if (!items.Contains(other[i]))
			{
				// Each Add clears the sorted flag, so the next enumeration re-sorts.
				Add(other[i]);
				added = true;
			}
		}
		return added;
	}

	internal bool TryAdd(ItemLocation item)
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
		enumerator = items.GetEnumerator();
		enumerator.Reset();
	}

	bool IEnumerator.MoveNext()
	{
		if (enumerator.MoveNext())
		{
			// Items holding EmptyProperties are passed over. If only such items remain,
			// enumeration ends.
			while (((ItemLocation)enumerator.Current).Item is EmptyProperties)
			{
				if (!enumerator.MoveNext())
				{
					return false;
				}
			}
			((ItemLocation)enumerator.Current).Normalize();
			return true;
		}
		return false;
	}

	bool ILayerStateful.IsActive()
	{
		return cursor.MoveNext();
	}

	bool ILayerStateful.IsVisible()
	{
		return cursor.TryDequeue();
	}

	void ILayerStateful.Reset2()
	{
		// The sorted flag is cleared only when the dimension actually changes; the alternate flag
		// is kept as it is.
		if (sortDimension != PageElementSortDimensionEnum.Default)
		{
			sorted = false;
		}
		sortDimension = PageElementSortDimensionEnum.Default;
		Sort();
		cursor = new SortedCursor(GetEnumerator());
	}

	internal void ApplySort(PageElementSortDimensionEnum dimension, bool alternateOrder)
	{
		// Changes nothing when both settings already match, so the current order and cursor
		// survive.
		if (alternate != alternateOrder || sortDimension != dimension)
		{
			sortDimension = dimension;
			alternate = alternateOrder;
			enumerator = null;
			cursor = null;
			sorted = false;
			Sort();
		}
	}

	internal void ApplySort(PageElementSortDimensionEnum dimension)
	{
		ApplySort(dimension, alternateOrder: false);
	}

	internal void Sort()
	{
		try
		{
			// The comparer is resolved even when the list is already sorted.
			IComparer comparer = ((!alternate) ? PageElementComparers.GetSortComparer(sortDimension) : PageElementComparers.GetAlternateSortComparer(sortDimension));
			if (!sorted)
			{
				// If the comparer throws, the exception is swallowed and sorted stays false, so
				// the next call tries again.
				items.Sort(comparer);
				sorted = true;
			}
		}
		catch (Exception)
		{
		}
	}

	[SpecialName]
	ItemLocation ILayerStateful.Layer()
	{
		return cursor.Current();
	}

	object IEnumerator.Current
	{
		get
		{
			return enumerator.Current;
		}
	}

	[SpecialName]
	internal int Count()
	{
		return items.Count;
	}

	internal ItemLocation this[int index]
	{
		get
		{
			return (ItemLocation)items[index];
		}
	}
}
