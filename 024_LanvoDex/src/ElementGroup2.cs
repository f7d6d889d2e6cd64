/*
 * Holds CellCursor items in an ArrayList, sorts them lazily by a page-element dimension, and
 * serves them both as a forward enumeration and through a SortCursor that moves back and forth.
 * The group is its own enumerator: GetEnumerator resets and returns this, so every foreach and
 * every helper loop here shares one position. Enumeration sorts first when needed and skips items
 * whose current element is a MarkerElement. SortBy and ExceptWith drop the enumerator and cursor,
 * so those must be rebuilt before use.
 */
using LanvoDex.General.Find;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

[DefaultMember("Item")]
internal class ElementGroup2 : IEnumerator, IEnumerable, IElementContainer
{
    /// <summary>
    /// Built only by ResetCursor. MoveToNext, MoveToPrevious and CurrentItem use it without a null
    /// check, so ResetCursor or WithDefaultSort must run first.
    /// </summary>
    private SortCursor cursor;
    /// <summary>
    /// Position used by the IEnumerator members. Each Reset replaces it, and SortBy and ExceptWith
    /// set it to null.
    /// </summary>
    private IEnumerator enumerator;
    private PageElementSortDimensionEnum sortDimension;
    private bool useOrderComparer;
    /// <summary>
    /// Add, InsertFirst, ClearItems and any change of sort key clear this flag. ApplySort sorts
    /// only while it is false, so repeated resets on an unchanged list skip the sort.
    /// </summary>
    private bool isSorted;
    private readonly ArrayList items = new ArrayList();
    internal ElementGroup2()
    {
        this.isSorted = false;
    }

    internal ElementGroup2(PageElementSortDimensionEnum dimension, bool useOrder)
    {
        this.sortDimension = dimension;
        this.useOrderComparer = useOrder;
        this.isSorted = false;
    }

    internal void ClearItems()
    {
        this.isSorted = false;
        this.items.Clear();
    }

    /// <summary>
    /// Walks the enumeration, so the list is sorted first and marker items are skipped. The loop
    /// stops at the first item whose element is an ElementSequence.
    /// </summary>
    internal bool HasSpecialElement()
    {
        bool flag = false;
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellCursor item = (CellCursor) enumerator.Current;
                if (item.Current() is ElementSequence)
                {
                    flag = true;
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
        return flag;
    }

    /// <summary>
    /// Returns the mean of BoxRelations.VerticalGapRatio between each non-marker item's element and
    /// the given element. For example, ratios of 1.0 and 3.0 give 4.0 / 2 = 2.0.
    /// </summary>
    internal double AverageMeasure(Element3 element)
    {
        double num = 0.0;
        float num2 = 0f;
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellCursor item = (CellCursor) enumerator.Current;
                num2 += 1f;
                num += BoxRelations.VerticalGapRatio(item.Current(), element);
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
        // With no non-marker items this returns infinity instead of dividing by zero.
        if (num2 == 0f)
        {
            return double.PositiveInfinity;
        }
        return (num / ((double) num2));
    }

    public IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        this.enumerator.Reset();
        return enumerator;
    }

    /// <summary>
    /// Switches to the Default dimension and builds a fresh cursor before handing out the container
    /// view.
    /// </summary>
    internal IElementContainer WithDefaultSort()
    {
        IElementContainer container = this;
        container.ResetCursor();
        return container;
    }

    internal bool IsEmpty()
    {
        return (this.items.Count == 0);
    }

    internal void RunOnElements()
    {
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellCursor item = (CellCursor) enumerator.Current;
                item.AddDefaultItem();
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

    internal void Add(CellCursor item)
    {
        this.items.Add(item);
        this.isSorted = false;
    }

    /// <summary>
    /// Removes each item of other from this group, working from other's last item back to its
    /// first. Items this group does not hold are ignored.
    /// </summary>
    internal void RemoveRange(ElementGroup2 other)
    {
        int num = other.ElementCount() - 1;
        while (num >= 0)
        {
            int num3 = num;
            num = num3 - 1;
            this.Remove((CellCursor) other.items[num3]);
        }
    }

    /// <summary>
    /// Only the first matching entry is removed, so an item added twice stays once.
    /// </summary>
    internal void Remove(CellCursor item)
    {
        int index = this.items.IndexOf(item);
        if (index != -1)
        {
            this.items.RemoveAt(index);
        }
    }

    internal void RemoveAt(int index)
    {
        this.items.RemoveAt(index);
    }

    /// <summary>
    /// Returns the union of the bounds of every non-marker item, or RectangleF.Empty when there are
    /// none. Items are read by index, so ProcessItems is not called.
    /// </summary>
    internal RectangleF GetBounds()
    {
        RectangleF empty = RectangleF.Empty;
        for (int i = 0; i < this.ElementCount(); i++)
        {
            if (this.ItemAt(i).Current() is MarkerElement)
            {
                continue;
            }
            // IsEmpty is also true for a rectangle with zero width or height. Such a first bound
            // is replaced by the next one rather than merged with it.
            if (empty.IsEmpty)
            {
                empty = this.ItemAt(i).Current().GetBounds();
            }
            else
            {
                empty = RectangleF.Union(empty, this.ItemAt(i).Current().GetBounds());
            }
        }
        return empty;
    }

    internal void InsertFirst(CellCursor item)
    {
        this.items.Insert(0, item);
        this.isSorted = false;
    }

    internal bool Contains(CellCursor item)
    {
        return this.items.Contains(item);
    }

    /// <summary>
    /// Returns false as soon as one item reports no more items; an empty group gives true.
    /// </summary>
    internal bool AllVisible()
    {
        bool flag = true;
        for (int i = 0; i < this.ElementCount(); i++)
        {
            if (!this.ItemAt(i).HasMoreItems())
            {
                return false;
            }
        }
        return flag;
    }

    internal void ExceptWith(ElementGroup2 other)
    {
        bool flag = false;
        // Walking backward keeps the lower indices valid after each RemoveAt.
        for (int i = this.items.Count - 1; i >= 0; i--)
        {
            if (other.items.Contains(this.ItemAt(i)))
            {
                this.items.RemoveAt(i);
                flag = true;
            }
        }
        // Removal keeps the remaining order, so isSorted still holds. The old enumerator and
        // cursor, however, no longer match the list.
        if (flag)
        {
            this.enumerator = null;
            this.cursor = null;
        }
    }

    /// <summary>
    /// Appends other's items that are not yet present, in other's order, and reports whether any
    /// were added. Each Add marks the list unsorted.
    /// </summary>
    internal bool UnionWith(ElementGroup2 other)
    {
        bool flag = false;
        for (int i = 0; i < other.items.Count; i++)
        {
            if (!this.items.Contains(other.ItemAt(i)))
            {
                this.Add(other.ItemAt(i));
                flag = true;
            }
        }
        return flag;
    }

    internal bool AddIfAbsent(CellCursor item)
    {
        if (!this.items.Contains(item))
        {
            this.Add(item);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sort before taking the enumerator, because ArrayList.Sort changes the list version and an
    /// enumerator taken earlier would throw on its next move.
    /// </summary>
    void IEnumerator.Reset()
    {
        this.ApplySort();
        this.enumerator = this.items.GetEnumerator();
        this.enumerator.Reset();
    }

    /// <summary>
    /// Changing away from another dimension forces a re-sort. The cursor then wraps a new
    /// enumeration that is already sorted.
    /// </summary>
    void IElementContainer.ResetCursor()
    {
        if (this.sortDimension != PageElementSortDimensionEnum.Default)
        {
            this.isSorted = false;
        }
        this.sortDimension = PageElementSortDimensionEnum.Default;
        this.ApplySort();
        this.cursor = new SortCursor(this.GetEnumerator());
    }

    /// <summary>
    /// ProcessItems runs on every visited item, markers included, before the marker test decides
    /// whether to yield it.
    /// </summary>
    bool IEnumerator.MoveNext()
    {
        while (this.enumerator.MoveNext())
        {
            CellCursor item = this.enumerator.Current as CellCursor;
            item.ProcessItems();
            if (!(item.Current() is MarkerElement))
            {
                return true;
            }
        }
        return false;
    }

    bool IElementContainer.MoveToNext()
    {
        return this.cursor.MoveToNext();
    }

    bool IElementContainer.MoveToPrevious()
    {
        return this.cursor.MoveToPrevious();
    }

    /// <summary>
    /// Resets only when the list is unsorted or the dimension or comparer choice differs, then
    /// sorts at once with the new key.
    /// </summary>
    internal void SortBy(PageElementSortDimensionEnum dimension, bool useOrder)
    {
        if (!this.isSorted || (this.sortDimension != dimension)
            || (this.useOrderComparer != useOrder))
        {
            this.sortDimension = dimension;
            this.useOrderComparer = useOrder;
            this.enumerator = null;
            this.cursor = null;
            this.isSorted = false;
            this.ApplySort();
        }
    }

    internal void SortBy(PageElementSortDimensionEnum dimension)
    {
        this.SortBy(dimension, false);
    }

    internal void ApplySort()
    {
        if (!this.isSorted)
        {
            IComparer iComparer;
            if (this.useOrderComparer)
            {
                iComparer = SortComparerFactory.GetOrderComparer(this.sortDimension);
            }
            else
            {
                iComparer = SortComparerFactory.GetComparer(this.sortDimension);
            }
            // An exception from the comparer is swallowed and isSorted stays false, so the next
            // ApplySort tries again.
            try
            {
                this.items.Sort(iComparer);
                this.isSorted = true;
            }
            catch (Exception)
            {
            }
        }
    }

    object IEnumerator.Current
    {
        get
        {
            return this.enumerator.Current;
        }
    }

    CellCursor IElementContainer.CurrentItem()
    {
        return this.cursor.CurrentItem();
    }

    internal int ElementCount()
    {
        return this.items.Count;
    }

    internal CellCursor ItemAt(int index)
    {
        return (CellCursor) this.items[index];
    }
}
