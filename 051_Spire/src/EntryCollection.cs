/*
 * A list of PositionedItem entries searched by position plus a name compared without regard to
 * case. Entries whose Owner is null never match, so they are stored but can't be found.
 * ResolveCode returns the matching owner's Attributes, and IndexOfEntry returns where that entry
 * sits in the list.
 */
using System.Collections;

internal class EntryCollection : IEnumerable
{
    private ArrayList entries = new ArrayList();

    public EntryCollection()
    {
    }

    public IEnumerator GetEnumerator()
    {
        return entries.GetEnumerator();
    }

    public int Add(PositionedItem item)
    {
        return entries.Add(item);
    }

    /// <summary>
    /// Returns the Attributes of the first match. With no match it returns 15, so a caller can't
    /// tell a missing entry from an owner whose Attributes is 15.
    /// </summary>
    public int ResolveCode(int position, string name)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Position == position
                && string.Compare(this[i].Name, name, true) == 0
                && this[i].Owner != null)
            {
                return this[i].Owner.Attributes;
            }
        }

        return 15;
    }

    /// <summary>
    /// Uses the same match rule as ResolveCode, so a result of i means this[i].Owner.Attributes
    /// equals what ResolveCode returns.
    /// </summary>
    public int IndexOfEntry(int position, string name)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Position == position
                && string.Compare(this[i].Name, name, true) == 0
                && this[i].Owner != null)
            {
                return i;
            }
        }

        return -1;
    }

    public PositionedItem this[int index]
    {
        get
        {
            return entries[index] as PositionedItem;
        }
        set
        {
            entries[index] = value;
        }
    }

    public int Count
    {
        get
        {
            return entries.Count;
        }
    }
}
