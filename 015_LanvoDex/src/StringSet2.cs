/*
 * Stores each string as both key and value of a Hashtable, so lookups use ordinal string hashing,
 * and enumeration yields keys in hash order rather than the order they were added. The lock flag
 * is only stored: Add, Remove and Clear never check it.
 */
using System.Collections;

/// <summary>
/// A set of strings that can be locked.
/// </summary>
internal partial class StringSet2 : IEnumerable
{
    private bool isLocked;
    private Hashtable items;

    public StringSet2()
    {
        items = new Hashtable();
    }

    public void Add(string item)
    {
        // Throws ArgumentException for a duplicate string and ArgumentNullException for null.
        items.Add(item, item);
    }

    public void Remove(string item)
    {
        // Removing an absent string does nothing, but a null string throws ArgumentNullException.
        items.Remove(item);
    }

    public bool Contains(string item)
    {
        return items.ContainsKey(item);
    }

    public int Count
    {
        get { return items.Keys.Count; }
    }

    public void Clear()
    {
        items.Clear();
    }

    public bool IsLocked
    {
        get { return isLocked; }
    }

    internal void Unlock()
    {
        isLocked = false;
    }

    internal void Lock()
    {
        isLocked = true;
    }

    public IEnumerator GetEnumerator()
    {
        return items.Keys.GetEnumerator();
    }
}
