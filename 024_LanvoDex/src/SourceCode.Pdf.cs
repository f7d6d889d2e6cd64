/// <summary>
/// Holds page elements in an ArrayList and returns itself as its own enumerator, so every loop over
/// one list shares a single position and sort state. Sorting is lazy: adds, inserts and clears mark
/// the list unsorted, and Reset calls ApplySort before it builds a fresh item enumerator. Each loop
/// therefore sees the current dimension and direction. Enumeration marks each passed element
/// visited but yields only elements whose content is not EmptySeries. Start resets the dimension,
/// sorts and wraps an enumerator in an ElementCursor; the IStateMachine CanMove, IsFinished and
/// State members read that cursor, so Start must run first. MarginWrapper copies a block's children
/// into a new element and strips LeftMargin from the wrapper's format, and PendingRule only passes
/// settings to its base.
/// </summary>
internal class PageElementList : System.Collections.IEnumerator, System.Collections.IEnumerable, IStateMachine
{
    /// <summary>
    /// Set only by Start and set to null by SetSortOrder or by a removal in RemoveElementsOf, so
    /// the IStateMachine members need a fresh Start after those calls.
    /// </summary>
    private ElementCursor cursor;
    /// <summary>
    /// Rebuilt on each Reset, so nested loops over the same list move each other's position.
    /// </summary>
    private System.Collections.IEnumerator itemEnumerator;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum sortDimension;
    private bool reverseSort;
    /// <summary>
    /// Set to false by Clear, Add, InsertFirst and a dimension change; ApplySort does work only
    /// while this is false.
    /// </summary>
    private bool isSorted;

    private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();

    internal PageElementList()
    {
        isSorted = false;
    }

    internal PageElementList(
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool reverse)
    {
        sortDimension = dimension;
        reverseSort = reverse;
        isSorted = false;
    }

    internal void Clear()
    {
        isSorted = false;
        items.Clear();
    }

    /// <summary>
    /// True as soon as one non-empty element's content is a TextBlock. Walking the list also resets
    /// the shared enumerator and marks the passed elements visited.
    /// </summary>
    internal bool CanMove()
    {
        bool result = false;
        System.Collections.IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                IPageElement element = (IPageElement)enumerator.Current;
                if ((element.Content() is TextBlock))
                {
                    result = true;
                    break;
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) disposable.Dispose();
        }
        return result;
    }

    /// <summary>
    /// Returns the mean GeometryHelper2.Distance from each non-empty element's content to item. For
    /// example, distances 2 and 4 give 6/2 = 3.
    /// </summary>
    internal double AverageMetric(PageItem item)
    {
        double result = 0.0d;
        float num = 0.0f;
        foreach (IPageElement s in this)
        {
            num++;
            result += GeometryHelper2.Distance(s.Content(), item);
        }
        // With no non-empty elements the count stays 0, so the method returns positive infinity
        // and never divides.
        if (num == 0.0f) return double.PositiveInfinity;
        return result/num;
    }

    /// <summary>
    /// Reset re-sorts the list and rebuilds itemEnumerator, so the returned list starts a fresh
    /// ordered pass.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
        System.Collections.IEnumerator result = this;
        result.Reset();
        itemEnumerator.Reset();
        return result;
    }

    /// <summary>
    /// Runs the explicit IStateMachine.Start and hands internal callers the list typed as that
    /// interface.
    /// </summary>
    internal IStateMachine Start2()
    {
        IStateMachine result = this;
        result.Start();
        return result;
    }

    internal bool IsEmpty()
    {
        return items.Count == 0;
    }

    /// <summary>
    /// Detach is called only on elements the enumerator yields; EmptySeries entries are passed
    /// over.
    /// </summary>
    internal void DetachAll()
    {
        System.Collections.IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                IPageElement s = (IPageElement)enumerator.Current;
                s.Detach();
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) disposable.Dispose();
        }
    }

    internal void Add(IPageElement element)
    {
        items.Add(element);
        isSorted = false;
    }

    internal void RemoveAllFrom(PageElementList other)
    {
        // Each item of other is removed here if present; Remove ignores items this list lacks.
        for (int i = other.Count - 1; i >= 0; i--) Remove((IPageElement)other.items[i]);
    }

    /// <summary>
    /// IndexOf finds only the first occurrence, so duplicates lose one copy per call. Removing
    /// keeps the order, so isSorted is left as it is.
    /// </summary>
    internal void Remove(IPageElement element)
    {
        int i = items.IndexOf(element);
        if (i != -1) items.RemoveAt(i);
    }

    internal void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    /// <summary>
    /// Unites the bounds of all elements whose content is not EmptySeries. For example, (0,0,10,10)
    /// and (5,5,10,10) give (0,0,15,15), and an empty list gives an empty rectangle. It indexes
    /// items directly, so it neither sorts nor marks elements visited.
    /// </summary>
    internal System.Drawing.RectangleF GetBounds()
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF();
        for (int i = 0;
            i < Count;
            ++i)
        {
            if (!(this[i].Content() is EmptySeries))
            {
                // RectangleF.IsEmpty is true when width or height is zero or less, so a degenerate
                // running rectangle is replaced by the next one rather than merged.
                if (bounds.IsEmpty)
                {
                    bounds = this[i].Content().Bounds();
                }
                else
                {
                    bounds = System.Drawing.RectangleF.Union(bounds, this[i].Content().Bounds());
                }
            }
        }
        return bounds;
    }

    internal void InsertFirst(IPageElement element)
    {
        items.Insert(0, element);
        isSorted = false;
    }

    internal bool Contains(IPageElement element)
    {
        return items.Contains(element);
    }

    /// <summary>
    /// True only when every element, EmptySeries ones included, reports IsComplete; an empty list
    /// gives true.
    /// </summary>
    internal bool State()
    {
        bool allComplete = true;
        for (int i = 0;
            i < Count;
            ++i)
        {
            if (!this[i].IsComplete()) return false;
        }
        return allComplete;
    }

    internal void RemoveElementsOf(PageElementList other)
    {
        bool flag = false;
        // Walking backward keeps RemoveAt from shifting indexes that are still to be checked.
        for (int i = items.Count - 1; i >= 0; i--)
        {
            if (other.items.Contains(this[i]))
            {
                items.RemoveAt(i);
                flag = true;
            }
        }
        if (!flag) return;
        // Any removal drops the enumerator and cursor, so GetEnumerator or Start must run again
        // before stepping.
        itemEnumerator = null;
        cursor = null;
    }

    /// <summary>
    /// Adds each item of other that is missing here and returns true if it added any.
    /// </summary>
    internal bool ContainsAll(PageElementList other)
    {
        bool result = false;
        int i = 0;
        for (i = 0; i < other.items.Count; i++)
        {
            if (!items.Contains(other[i]))
            {
                Add(other[i]);
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true only when the element was absent and has now been added.
    /// </summary>
    internal bool AddIfAbsent(IPageElement element)
    {
        if (!items.Contains(element))
        {
            Add(element);
            return true;
        }
        return false;
    }

    void System.Collections.IEnumerator.Reset()
    {
        // Sorting before the enumerator is rebuilt makes every pass read items in the current
        // order.
        ApplySort();
        itemEnumerator = items.GetEnumerator();
        itemEnumerator.Reset();
    }

    void IStateMachine.Start()
    {
        // Start always resets the dimension to Default but keeps reverseSort. A changed dimension
        // marks the list unsorted so ApplySort sorts it again.
        if (sortDimension != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default) isSorted = false;
        sortDimension = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default;
        ApplySort();
        cursor = new ElementCursor(GetEnumerator());
    }

    /// <summary>
    /// Marks each element visited as it passes, skipped EmptySeries ones included, and stops on the
    /// first non-empty one; it returns false at the end of the items.
    /// </summary>
    bool System.Collections.IEnumerator.MoveNext()
    {
        bool result = false;
        while (itemEnumerator.MoveNext())
        {
            ((IPageElement)itemEnumerator.Current).MarkVisited();
            if (!(((IPageElement)itemEnumerator.Current).Content() is EmptySeries))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    bool IStateMachine.CanMove()
    {
        return cursor.CanMove();
    }

    bool IStateMachine.IsFinished()
    {
        return cursor.IsFinished();
    }

    internal void SetSortOrder(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension,
        bool reverse)
    {
        // A re-sort runs when the dimension or direction changes, or when the list is still
        // unsorted.
        if ((sortDimension != dimension || reverseSort != reverse) ||
            (isSorted==false))
        {
            sortDimension = dimension;
            reverseSort = reverse;
            itemEnumerator = null;
            cursor = null;
            isSorted = false;
            ApplySort();
        }
    }

    internal void SetSortOrder(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension)
    {
        SetSortOrder(dimension, false);
    }

    /// <summary>
    /// Picks the comparer for the dimension, reversed on request.
    /// </summary>
    internal void ApplySort()
    {
        if (isSorted) return;
        System.Collections.IComparer comparer=null;
        if (reverseSort)
            comparer = SortComparers.ForDimensionReversed(sortDimension);
        else
            comparer = SortComparers.ForDimension(sortDimension);
        try
        {
            items.Sort(comparer);
            // If Sort throws, this stays false, so the next ApplySort tries again.
            isSorted = true;
        }
        catch (System.Exception)
        {
        }
    }

    object System.Collections.IEnumerator.Current
    {
        get { return itemEnumerator.Current; }
    }

    IPageElement IStateMachine.State
    {
        get { return cursor.Current(); }
    }

    internal int Count
    {
        get { return items.Count; }
    }

    internal IPageElement this[int index]
    {
        get { return (IPageElement)items[index]; }
    }
}

internal class MarginWrapper:BoundedElement
{
    internal MarginWrapper(FormatAttributes format):base (format)
    {
    }

    /// <summary>
    /// Builds the wrapper on the block's format, copies in the block's children, then drops
    /// LeftMargin from the wrapper's format when it is present.
    /// </summary>
    internal static MarginWrapper WrapWithMargin(Block block)
    {
        MarginWrapper wrapper=new MarginWrapper(block.Format());
        foreach (Block child in block)
        {
            wrapper.Accept(child);
        }
        if (wrapper.Format().HasAttribute(
            LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.
                LeftMargin))
        {
            wrapper.Format().RemoveAttribute(
                LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.
                    LeftMargin);
        }
        return wrapper;
    }
}

/// <summary>
/// Adds no members; it constructs its base with the given settings.
/// </summary>
internal class PendingRule:PageSetupBase
{
    internal PendingRule(LayoutSettings settings):base(settings)
    {
    }
}
