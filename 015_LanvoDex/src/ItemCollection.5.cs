/*
 * Stores SortEntry items in CollectionBase's list and casts them back when indexed.
 */
using System.Collections;

internal class ItemCollection : CollectionBase
{
    public void Add(SortEntry item)
    {
        List.Add(item);
    }

    public SortEntry this[int index]
    {
        get { return (SortEntry) List[index];}
    }
}
