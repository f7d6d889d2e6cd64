/// <summary>
/// Keeps DataLabelAccessor items keyed by their GetIndex() value, and every accessor it creates
/// shares the one DataLabelSettings instance. GetItem returns the stored item, or for an unknown
/// index a new accessor with that index that is not stored, so each later lookup of that index
/// creates another one.
/// </summary>
internal class ItemIndex
{
    private readonly DataLabelSettings settings = new DataLabelSettings();

    private readonly IntObjectMap items = new IntObjectMap();

    internal DataLabelSettings Factory
    {
        get { return this.settings; }
    }

    internal void AddItem(DataLabelAccessor item)
    {
        this.items.aovi(item.GetIndex(), item);
    }

    internal DataLabelAccessor GetItem(int index)
    {
        DataLabelAccessor item = (DataLabelAccessor)this.items.aovk(index);
        if (item != null)
        {
            return item;
        }
        item = new DataLabelAccessor(this.settings);
        item.SetIndex(index);
        return item;
    }
}
