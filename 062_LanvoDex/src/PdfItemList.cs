/// <summary>
/// Keeps two parallel sequences in step: the base collection's List of CollectionItem objects, and
/// a PdfArray holding a PdfReferenceHolder around each item, which GetElement returns. Every change
/// goes through a private Do method that edits the array first and then the list at the same index,
/// so position i in one always matches position i in the other. Items must also implement
/// IPdfWrapper, because each one is cast to it before wrapping.
/// </summary>
internal class PdfItemList : LanvoDex.PdfCollection, IPdfWrapper
{
    private PdfArray array = new PdfArray();
    public PdfItemList()
    {
    }

    /// <summary>
    /// Returns the index that List.Add reports for the new item.
    /// </summary>
    public int Add(CollectionItem item)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85c48",17));
        }

        return this.DoAdd(item);
    }

    public void Insert(int index, CollectionItem item)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85bf1",16));
        }

        this.DoInsert(index, item);
    }

    public void Remove(CollectionItem item)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85e65",6));
        }

        this.DoRemove(item);
    }

    public void RemoveAt(int index)
    {
        this.DoRemoveAt(index);
    }

    public int IndexOf(CollectionItem item)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85e6c",1));
        }

        return this.List.IndexOf(item);
    }

    public bool Contains(CollectionItem item)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85e6c",1));
        }

        return this.List.Contains(item);
    }

    public void Clear()
    {
        this.DoClear();
    }

    /// <summary>
    /// The indexer is read-only. To replace an item, call RemoveAt and then Insert so both
    /// sequences change together.
    /// </summary>
    public CollectionItem this[int index]
    {
        get
        {
            return (CollectionItem)this.List[index];
        }
    }

    private int DoAdd(CollectionItem item)
    {
        // The cast runs before array.Add. An item that is not an IPdfWrapper throws
        // InvalidCastException before either sequence changes.
        this.array.Add(new PdfReferenceHolder((IPdfWrapper)item));
        return this.List.Add(item);
    }

    private void DoInsert(int index, CollectionItem item)
    {
        this.array.Insert(index, new PdfReferenceHolder((IPdfWrapper)item));
        this.List.Insert(index, item);
    }

    private void DoRemove(CollectionItem item)
    {
        // The position is found only in List and then used for both sequences. This relies on the
        // two staying aligned.
        int index = this.List.IndexOf(item);
        this.array.RemoveAt(index);
        this.List.RemoveAt(index);
    }

    private void DoRemoveAt(int index)
    {
        this.array.RemoveAt(index);
        this.List.RemoveAt(index);
    }

    private void DoClear()
    {
        this.array.Clear();
        this.List.Clear();
    }

    [System.Runtime.CompilerServices.SpecialName]
    PdfObject IPdfWrapper.GetElement()
    {
        return this.array;
    }
}
