/*
 * Keeps an ordered list of CellReference2 entries for a NamedStyle, looked up by Owner key with a
 * linear scan in which the first match wins. IndexOfKey creates and appends a missing entry, while
 * FindByKey returns null instead, so the caller chooses whether a lookup may grow the list.
 */
using System.Collections;
#pragma warning disable 1591
#pragma warning disable 108

internal class EntryList6 : System.Collections.CollectionBase
{
    private NamedStyle parentStyle;

    internal NamedStyle Parent
    {
        get { return parentStyle; }
    }

    internal EntryList6(NamedStyle parent)
    {
        parentStyle = parent;
    }

    public CellReference2 this[int index]
    {
        get { return (CellReference2)InnerList[index]; }
    }

    public CellReference2 FindByKey(CommentKind key)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Owner == key)
            {
                return this[i];
            }
        }

        return null;
    }

    public int IndexOfKey(CommentKind key)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Owner == key)
            {
                return i;
            }
        }

        // With no match, a new entry bound to this list is appended, and its index, equal to the
        // old Count, is returned.
        CellReference2 entry = new CellReference2(this, key);
        return AddEntry(entry);
    }

    internal int AddEntry(CellReference2 entry)
    {
        InnerList.Add(entry);
        return Count - 1;
    }

    /// <summary>
    /// Copies are rebound to this list and appended after any existing entries, since nothing is
    /// cleared first. A key already present is then found at its earlier position.
    /// </summary>
    internal void CopyEntries(EntryList6 source)
    {
        for (int i = 0; i < source.Count; i++)
        {
            CellReference2 original = source[i];
            CellReference2 copy = new CellReference2(this, original.Owner);
            copy.CopyFrom(original);
            InnerList.Add(copy);
        }
    }
}
