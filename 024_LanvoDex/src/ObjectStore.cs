/// <summary>
/// Stores ItemRecord entries in an ElementStore2, passing oyk() with each, and reads them back by
/// index as ItemRecord.
/// </summary>
internal class ObjectStore
{
    #region Fields
    private readonly ElementStore2 items = new ElementStore2();
    #endregion

    #region Methods
    internal void Add(ItemRecord item)
    {
        this.items.aouu(item.oyk(), item);
    }

    internal ItemRecord Get(int index)
    {
        return (ItemRecord) this.items.aouw(index);
    }
    #endregion
}
