/*
 * Keeps ListItem objects in an ArrayList in insertion order, with count, indexed get and set,
 * enumeration, add and removal. Duplicate builds a new list from each item's Clone result, so the
 * copy holds those results rather than the original item references.
 */
using System.Collections;

internal class ItemList2 : System.Collections.IEnumerable
{
    private readonly ArrayList items = new ArrayList();

    public ItemList2()
    {
    }

    public int Count
    {
        get { return items.Count; }
    }

    public ListItem this[int index]
    {
        // The value is cast back to ListItem; an index outside 0 to Count-1 throws from the
        // ArrayList.
        get { return (ListItem)items[index]; }
        set { items[index] = value; }
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public void Add(ListItem item)
    {
        items.Add(item);
    }

    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    public void Clear()
    {
        items.Clear();
    }

    public ItemList2 Duplicate()
    {
        ItemList2 copy = new ItemList2();

        foreach (ListItem item in items)
        {
            copy.Add(item.Clone());
        }

        return copy;
    }
}
