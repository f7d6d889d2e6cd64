// Written from its caller (062 FileFormatRegistry: extension / format-id string -> FileFormat): a string-keyed table.
using System;
using System.Collections;

/// <summary>
/// A string-keyed table over a Hashtable. The indexer gives null for a key not held (FileFormatRegistry reads that as
/// Unknown). The registry builds it with false: keys are then compared ignoring case, so "PNG" finds "png".
/// </summary>
internal class KeyedTable
{
    private readonly Hashtable items;

    public KeyedTable(bool caseSensitive)
    {
        items = caseSensitive ? new Hashtable() : new Hashtable(StringComparer.OrdinalIgnoreCase);
    }

    public object this[string key]
    {
        get { return items[key]; }
        set { items[key] = value; }
    }

    public bool Contains(string key)
    {
        return items.ContainsKey(key);
    }

    public void Add(string key, object value)
    {
        items.Add(key, value);
    }
}
