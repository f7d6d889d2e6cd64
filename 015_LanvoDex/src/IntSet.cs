/*
 * Stores each integer as both key and value of a Hashtable, so membership tests and removal are
 * hash lookups, and enumeration yields keys in hash order rather than the order they were added.
 * The lock flag is only stored: Add, Remove and Clear never check it.
 */
using System.Collections;

/// <summary>
/// A set of integers that can be locked.
/// </summary>
internal class IntSet : IEnumerable
{
    private bool isLocked;
    private Hashtable items;

    public IntSet()
    {
        items = new Hashtable();
    }

    public void Add(int item)
    {
        // Hashtable.Add throws ArgumentException if the integer is already present.
        items.Add(item, item);
    }

    public void Remove(int item)
    {
        // Removing an integer that is absent does nothing.
        items.Remove(item);
    }

    public bool Contains(int item)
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
