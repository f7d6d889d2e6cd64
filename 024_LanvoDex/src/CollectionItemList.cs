/*
 * A typed list on top of CollectionBase: AddItem appends an item, and the indexer casts the stored
 * entry back to CollectionItem.
 */
using System.Collections;

internal class CollectionItemList : CollectionBase
{
    public CollectionItemList()
    {
    }

    public void AddItem(CollectionItem item)
    {
        List.Add(item);
    }

    public CollectionItem this[int index]
    {
        get
        {
            return (CollectionItem)List[index];
        }
    }
}
