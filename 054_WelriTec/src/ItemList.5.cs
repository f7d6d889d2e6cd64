/*
 * ArrayList whose typed indexer casts each read item to TableRowWrapper, so an item of another
 * type fails only when read through it.
 */
using System.Collections;

internal class ItemList : ArrayList
{
    public ItemList()
    {
    }

    public TableRowWrapper this[int index]
    {
        get
        {
            return (TableRowWrapper)base[index];
        }
        set
        {
            base[index] = value;
        }
    }
}
