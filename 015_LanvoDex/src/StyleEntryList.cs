/*
 * Keeps StyleEntry items in insertion order. Adding is limited to this assembly, while anyone may
 * read the count, index into the list or enumerate it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

[DefaultMember("Item")]
internal class StyleEntryList : IEnumerable<StyleEntry>
{
    private List<StyleEntry> items = new List<StyleEntry>();

    internal void Add(StyleEntry entry)
    {
        items.Add(entry);
    }

    public bool HasItems()
    {
        return items.Count != 0;
    }

    public int Count()
    {
        return items.Count;
    }

    public StyleEntry GetItem(int index)
    {
        // The index goes straight to the list, so values outside 0 to Count() - 1 throw
        // ArgumentOutOfRangeException.
        return items[index];
    }

    public IEnumerator<StyleEntry> GetEnumerator()
    {
        // Calling Add during an enumeration makes the list enumerator throw on its next step.
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
