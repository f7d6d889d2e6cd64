/*
 * Stores AttributeMap items in insertion order in an ArrayList and offers a count, indexed reads
 * and enumeration; Add only appends, and nothing removes items.
 */
using System.Collections;

internal class ItemCollection : IEnumerable
{
    private readonly ArrayList items = new ArrayList();

    internal int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    internal AttributeMap this[int index]
    {
        get
        {
            // The cast holds because Add is the only writer and takes AttributeMap; an index
            // outside 0..Count-1 makes ArrayList throw ArgumentOutOfRangeException.
            return (AttributeMap) this.items[index];
        }
    }

    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    internal void Add(AttributeMap item)
    {
        this.items.Add(item);
    }
}
