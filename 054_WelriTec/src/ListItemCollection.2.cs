/*
 * Holds ListItem objects in an ArrayList and stores only clones, so neither added items nor the
 * source of Clone share instances with the collection.
 */
using System.Collections;

internal class ListItemCollection
{
    private readonly ArrayList items = new ArrayList();

    internal ListItemCollection Clone()
    {
        ListItemCollection copy = new ListItemCollection();
        for (int i = 0; i < Count; i++)
            copy.Add(this[i].Clone());
        return copy;
    }

    internal void Add(ListItem item)
    {
        Add(item, 1);
    }

    /// <summary>
    /// Appends nArgCnt separate clones of item; zero or a negative count adds nothing.
    /// </summary>
    internal void Add(ListItem item, int nArgCnt)
    {
        for (int i = 0; i < nArgCnt; i++)
        {
            items.Add(item.Clone());
        }
    }

    internal void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    internal void RemoveLast()
    {
        RemoveAt(Count - 1);
    }

    internal void SetCount(int count)
    {
        // Example: with 5 items, SetCount(3) removes the last 2, and SetCount(7) gives diff -2 and
        // appends 2 new items.
        int diff = Count - count;
        if (diff > 0)
        {
            for (int i = 0; i < diff; i++)
                RemoveLast();
        }
        else if (diff < 0)
        {
            for (int i = diff; i < 0; i++)
                Add(new ListItem());
        }
    }

    internal ListItem this[int index]
    {
        get
        {
            return (ListItem)items[index];
        }
    }

    internal int Count
    {
        get
        {
            return items.Count;
        }
    }
}
