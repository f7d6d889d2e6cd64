/*
 * List of ItemBase whose ToArray copies the items in index order into a new array.
 */
using System.Collections.ObjectModel;

internal class ItemCollection4 : Collection<ItemBase>
{
    public ItemCollection4()
    {
    }

    internal ItemBase[] ToArray()
    {
        // An empty collection gives a new zero-length array.
        if (Count <= 0)
        {
            return new ItemBase[0];
        }

        ItemBase[] items = new ItemBase[Count];
        for (int i = 0; i < Count; i++)
        {
            items[i] = base[i];
        }
        return items;
    }
}
