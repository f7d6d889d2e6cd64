/*
 * Keeps an unordered set of objects in an IDictionary whose keys come from
 * NullSafe.ValueOrMarker(item) and whose values are the items themselves. Equality follows that
 * dictionary: a default Hashtable, or for CreateCaseInsensitive the table from
 * CaseInsensitiveTableFactory.
 */
using System.Collections;

internal class ObjectSet : IDictionaryView
{
    private readonly IDictionary _items;

    public ObjectSet()
    {
        this._items = new Hashtable();
    }

    public ObjectSet(int capacity)
    {
        this._items = new Hashtable(capacity);
    }

    private ObjectSet(IDictionary items)
    {
        this._items = items;
    }

    public bool Add(object item)
    {
        object key = NullSafe.ValueOrMarker(item);
        // For a duplicate, the item stored first stays in place and the call returns false.
        if (this._items.Contains(key))
        {
            return false;
        }
        this._items.Add(key, item);
        return true;
    }

    public void Clear()
    {
        this._items.Clear();
    }

    public bool Contains(object item)
    {
        return this._items.Contains(NullSafe.ValueOrMarker(item));
    }

    public IEnumerator GetEnumerator()
    {
        // Enumerates the stored values, so callers get the original items rather than the derived
        // keys.
        return this._items.Values.GetEnumerator();
    }

    public bool Remove(object item)
    {
        object key = NullSafe.ValueOrMarker(item);
        if (!this._items.Contains(key))
        {
            return false;
        }
        this._items.Remove(key);
        return true;
    }

    public int Count
    {
        get { return this._items.Count; }
    }

    public static ObjectSet CreateCaseInsensitive()
    {
        return new ObjectSet(CaseInsensitiveTableFactory.CreateCaseInsensitiveTable());
    }
}
