/*
 * Typed ArrayList of ConfigValue items. The indexer casts on read, so an item of another type
 * added through the ArrayList constructor or base methods fails there.
 */
using System.Collections;

internal class PropertyList : ArrayList
{
    internal PropertyList()
    {
    }

    internal PropertyList(int capacity)
        : base(capacity)
    {
    }

    internal PropertyList(ArrayList items)
        : base((ICollection)items)
    {
    }

    internal PropertyList(params ConfigValue[] items)
        : base(items.Length)
    {
        foreach (ConfigValue item in items)
        {
            Add(item);
        }
    }

    public new ConfigValue this[int index]
    {
        get { return (ConfigValue)base[index]; }
        set { base[index] = value; }
    }
}
