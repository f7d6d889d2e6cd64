/*
 * Wraps a list of strings that is created on first access. It offers indexed reads, a count, a
 * membership test and enumeration, and no member adds or removes items.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>Read-only list of strings.</summary>
internal class StringList : IEnumerable<string>
{
    private List<string> items;

    internal StringList()
    {
    }

    public string Item(int index)
    {
        // An index outside 0..Count-1 throws ArgumentOutOfRangeException.
        return Items[index];
    }

    public int Count
    {
        get
        {
            return Items.Count;
        }
    }

    public bool Contains3(string value)
    {
        // Membership uses default string equality, which is ordinal and case-sensitive.
        return Items.Contains(value);
    }

    private List<string> Items
    {
        get
        {
            if (items == null)
            {
                items = new List<string>();
            }

            return items;
        }
    }

    public IEnumerator<string> GetEnumerator()
    {
        return Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
