// Written from its callers (the number-format tables DefinedNameCollection and FormatTable, XlsChart's record groups):
// a list sorted by key, typed by key and value; as the untyped SortedList, a missing key reads as no value.
using System.Collections;
using System.Collections.Generic;

internal class TypedSortedListEx<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
{
    private readonly SortedList<TKey, TValue> items = new SortedList<TKey, TValue>();

    public TValue this[TKey key]
    {
        get
        {
            TValue value;
            items.TryGetValue(key, out value);
            return value;
        }
        set { items[key] = value; }
    }

    public int Count
    {
        get { return items.Count; }
    }

    public bool IsFixedSize
    {
        get { return false; }
    }

    public bool IsSynchronized
    {
        get { return false; }
    }

    public void Add(TKey key, TValue value)
    {
        items.Add(key, value);
    }

    public bool Contains(TKey key)
    {
        return items.ContainsKey(key);
    }

    public int IndexOfKey(TKey key)
    {
        return items.IndexOfKey(key);
    }

    public TKey GetKey(int index)
    {
        return items.Keys[index];
    }

    public TValue GetByIndex(int index)
    {
        return items.Values[index];
    }

    public void Remove(TKey key)
    {
        items.Remove(key);
    }

    public void Clear()
    {
        items.Clear();
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
