/*
 * Keeps style entries in an integer-keyed sorted list under their style ids, readable by position
 * or by id, and can copy itself with each entry cloned.
 */
using System;
using WelriTec.Documents;
using WelriTec;

internal class StyleCollection2
{
    private IntSortedList items = new IntSortedList();

    internal int Count
    {
        get
        {
            return items.Count();
        }
    }
    internal StyleEntry this[int index]
    {
        get
        {
            return (StyleEntry)items.ValueAt(index);
        }
    }
    internal StyleEntry this[StyleIdentifier index]
    {
        get
        {
            return (StyleEntry)items.Get((int)index);
        }
    }

    internal void Clear()
    {
        items.Clear();
    }

    internal void Add(StyleEntry style)
    {
        // Entries are keyed by their own style id, so the id indexer finds them under StyleId().
        items.Set((int)style.StyleId(), style);
    }

    internal StyleCollection2 Clone()
    {
        StyleCollection2 clone;
        // The clone gets a new list holding each entry's Clone result under the same key, so it
        // does not keep the original list.
        clone = (StyleCollection2)this.MemberwiseClone();
        clone.items = new IntSortedList();
        for (int i = 0; i < this.items.Count(); i++)
        {
            StyleEntry style = (StyleEntry)this.items.ValueAt(i);
            clone.items.Add(this.items.KeyAt(i), style.Clone());
        }
        return clone;
    }
}
