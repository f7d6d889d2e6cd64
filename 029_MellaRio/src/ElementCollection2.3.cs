/*
 * Keeps an ordered list of ChartFormat items that belong to one SheetModel owner. Every item this
 * list creates gets the list itself as its parent. Items are added by copying another list, by
 * padding up to an index, or by AddItem. AddItem places items whose GetVisible is false ahead of
 * every visible item and appends visible ones at the end. Items go through InnerList directly, so
 * the CollectionBase On* hooks do not run.
 */
using System;
using System.Collections;
using System.Reflection;

internal class ContentList : CollectionBase
{
    private SheetModel owner;

    internal ContentList(SheetModel owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Each source item is copied into a new ChartFormat parented to this list, so the two lists
    /// never share item objects.
    /// </summary>
    internal void AddRange(ContentList other)
    {
        for(int i = 0; i < other.Count; i++)
        {
            ChartFormat item = new ChartFormat(this);
            item.CopyFrom(other[i]);
            base.InnerList.Add(item);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SheetModel GetOwner()
    {
        return this.owner;
    }

    public ChartFormat this[int index]
    {
        get { return (ChartFormat)base.InnerList[index]; }
    }

    /// <summary>
    /// Pads the list with new empty items until index exists. For example, with Count 2 and index
    /// 4, three items are added at positions 2, 3 and 4, and the last one is returned. For a
    /// negative index no item is added, and the indexer throws.
    /// </summary>
    internal ChartFormat GetOrCreateItem(int index)
    {
        if(index >= base.Count)
        {
            for(int num = base.Count; num <= index; num++)
            {
                ChartFormat item = new ChartFormat(this);
                base.InnerList.Add(item);
            }
        }
        return this[index];
    }

    /// <summary>
    /// A visible item is appended. A non-visible item is inserted just before the first visible
    /// one, or appended when there is none, which keeps all non-visible items ahead of the visible
    /// ones. In every branch the return value is Count - 1.
    /// </summary>
    internal int AddItem(ChartFormat item)
    {
        int result;
        if(item.GetVisible())
        {
            base.InnerList.Add(item);
            result = base.Count - 1;
        }
        else
        {
            for(int i = 0; i < base.InnerList.Count; i++)
            {
                ChartFormat existing = (ChartFormat)base.InnerList[i];
                if(existing.GetVisible())
                {
                    base.InnerList.Insert(i, item);
                    result = base.Count - 1;
                    return result;
                }
            }
            base.InnerList.Add(item);
            result = base.Count - 1;
        }
        return result;
    }

    internal void InsertItem(int index, ChartFormat item)
    {
        base.InnerList.Insert(index, item);
    }

    /// <summary>
    /// Returns true as soon as one visible item is found; an empty list gives false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool AnyMatch()
    {
        bool result = false;
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while(enumerator.MoveNext())
            {
                ChartFormat item = (ChartFormat)enumerator.Current;
                if(item.GetVisible())
                {
                    result = true;
                    break;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if(disposable != null)
            {
                disposable.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first item whose visibility equals the argument, or null when none matches or
    /// the list is empty.
    /// </summary>
    internal ChartFormat FindItem(bool visible)
    {
        ChartFormat result = null;
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while(enumerator.MoveNext())
            {
                ChartFormat item = (ChartFormat)enumerator.Current;
                if(item.GetVisible() == visible)
                {
                    result = item;
                    break;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if(disposable != null)
            {
                disposable.Dispose();
            }
        }
        return result;
    }

    internal void RemoveItem(ChartFormat item)
    {
        base.InnerList.Remove(item);
    }

    internal ContentList Clone(bool deep)
    {
        return new ContentList(this.owner);
    }
}
