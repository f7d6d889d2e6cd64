/*
 * Collection that rejects null items and appends any others to the base list, returning the added
 * item's index.
 */
using LanvoDex;

class ObjectList : PdfCollection
{
    public ObjectList()
    { }

    public int AddItem(CollectionItem action)
    {
        if (action == null)
            throw new System.ArgumentNullException("action");
        return base.List.Add(action);
    }
}
