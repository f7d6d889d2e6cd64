/*
 * Endpoint subclass that also holds an ordered EntryList of child endpoints. Count, Add and the
 * indexer all forward to that one list, and Items hands out the list itself rather than a copy.
 */
using System.Collections;

internal class IndexedList : Endpoint
{
    private EntryList entries;

    public IndexedList(int start, int length)
        : base(start, length)
    {
        this.entries = new EntryList();
    }

    public int Count
    {
        get
        {
            return this.entries.Count;
        }
    }

    public void Add(Endpoint item)
    {
        this.entries.__n6b86b273ff34fce19d6b804e(item);
    }

    public Endpoint this[int index]
    {
        get
        {
            return this.entries.mqe(index);
        }
    }

    public IEnumerable Items
    {
        get
        {
            return this.entries;
        }
    }
}
