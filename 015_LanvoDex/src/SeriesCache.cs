/// <summary>
/// Stores DataLabel objects by index, and all of them share one DataLabelAttributes store. Register
/// adds a label under its own index and replaces any earlier one. GetOrCreateItem returns the
/// stored label, or creates, indexes and stores a new one.
/// </summary>
internal class SeriesCache
{
    private readonly DataLabelAttributes seriesStore = new DataLabelAttributes();
    /// <summary>
    /// A lookup of a missing key in a Hashtable returns null, and GetOrCreateItem relies on that to
    /// detect a label that is absent.
    /// </summary>
    private readonly System.Collections.Hashtable items = new System.Collections.Hashtable();
    private GdiObjectPair model;
    internal DataLabelAttributes SeriesStore
    {
        get
        {
            return seriesStore;
        }
    }
    public GdiObjectPair Model
    {
        get
        {
            if (model == null)
            {
                model = new GdiObjectPair();
            }
            return model;
        }
    }
    internal void Register(DataLabel label)
    {
        items[label.GetIndex()] = label;
    }
    internal DataLabel GetOrCreateItem(int index)
    {
        if (items[index] == null)
        {
            // New labels are built on the shared seriesStore.
            DataLabel label = new DataLabel(seriesStore);
            label.SetIndex(index);
            items[index] = label;
        }
        return (DataLabel) items[index];
    }
}
