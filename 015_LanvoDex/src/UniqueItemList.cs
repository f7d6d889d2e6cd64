/*
 * Keeps a set of distinct items in a SortedList keyed by the item itself, with null replaced by
 * the CollectionKeys sentinel so that it can be stored. Add and Remove report whether the set
 * changed. Enumeration yields the stored values in the list's sort order, so a null item comes
 * back as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class UniqueItemList : IItemSet
{
    private readonly SortedList items;
    
    public UniqueItemList()
    {
        items = new SortedList();
    }
    
    private UniqueItemList(SortedList list)
    {
        items = list;
    }

    public bool Add(object item)
    {
        object a = CollectionKeys.NormalizeKey(item);
        // A duplicate add leaves the first stored value in place and returns false.
        if (items.Contains(a))
        {
            return false;
        }

        items.Add(a, item);
        return true;
    }

    public void Clear()
    {
        items.Clear();
    }

    public bool Contains(object item)
    {
        return items.Contains(CollectionKeys.NormalizeKey(item));
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetValueList().GetEnumerator();
    }

    public bool Remove(object item)
    {
        item = CollectionKeys.NormalizeKey(item);
        if (!items.Contains(item))
        {
            return false;
        }

        items.Remove(item);
        return true;
    }

    public int Count
    {
        get { return items.Count; }
    }

    public static UniqueItemList CreateEmpty()
    {
        return new UniqueItemList(new SortedList(EmptySortedListSource.aalo));
    }

    public static UniqueItemList CreateDefault()
    {
        return new UniqueItemList(new SortedList(SeededSortedListSource.umx));
    }
}
