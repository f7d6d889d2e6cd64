/*
 * Stores LinkInfo items in an AttributeMap keyed by each item's Name, so they can be reached by
 * name or by position, and enumerates the stored values. Add and SetItem both use Name as the key:
 * Add goes through the map's Add method, SetItem through its indexer. Duplicate builds a new
 * collection from each item's Clone result, keyed by the clone's Name.
 */
using System.Collections;

internal class NamedItemCollection : System.Collections.IEnumerable
{
    private readonly AttributeMap items = new AttributeMap();

    internal NamedItemCollection()
    {
    }

    public int Count
    {
        get { return items.Count; }
    }

    public LinkInfo this[string name]
    {
        get { return (LinkInfo)items[name]; }
    }

    public LinkInfo this[int index]
    {
        get { return (LinkInfo)items.GetByIndex(index); }
    }

    public IEnumerator GetEnumerator()
    {
        // Enumeration yields the LinkInfo values, not key-value pairs, which is why Duplicate can
        // loop with foreach over LinkInfo.
        return items.GetValueList().GetEnumerator();
    }

    public void Add(LinkInfo item)
    {
        items.Add(item.Name, item);
    }

    internal void SetItem(LinkInfo item)
    {
        items[item.Name] = item;
    }

    public bool Contains(string name)
    {
        return items.Contains(name);
    }

    public int IndexOf(string name)
    {
        return items.IndexOfKey(name);
    }

    public void Remove(string name)
    {
        items.Remove(name);
    }

    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    public void Clear()
    {
        items.Clear();
    }

    internal NamedItemCollection Duplicate()
    {
        NamedItemCollection copy = new NamedItemCollection();

        // This loops through this collection's own enumerator, so items are copied in the map's
        // value order.
        foreach (LinkInfo item in this)
        {
            copy.Add(item.Clone());
        }

        return copy;
    }

}
