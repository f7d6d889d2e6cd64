/*
 * Writes a collection of archive entries as one embedded-stream property keyed by the
 * constructor's id. LoadEntries loads each entry into a value that the property returns for the
 * entry's name. A format handler from the OfficeFileTypes singleton then adds a data reference and
 * two strings, and the writer receives the finished property. CreateEntry copies the id and name
 * into a new instance.
 */
using Spire.License;

internal class ItemCollectionWriter : EntryBase2
{
    private long axl;
    private string axk;

    public ItemCollectionWriter(long id, string name)
    {
        axl = id;
        axk = name;
    }
    protected override void LoadEntries(PropertyWriter2 writer, ArchiveEntry entry, DocumentItemCollection items, StreamStorage storage)
    {
        // A null or empty collection writes nothing, not even an empty property.
        if (items == null || items.Count <= 0)
        {
            return;
        }
        EmbeddedStreamProperty property = new EmbeddedStreamProperty(axl);
        foreach (ArchiveEntry item in items)
        {
            PropertyValue value = property.nkh(item.Name());
            value.Load(property, item, storage);
        }
        IDisplayName handler = OfficeFileTypes.GetInstance().CreateFormatHandler(writer, entry, items);
        if (handler != null)
        {
            FolderItem folder = handler as FolderItem;
            if (folder != null)
            {
                folder.__n5feceb66ffc86f38d952786c(Storage);
            }
            property.SetDataReference(handler.__n5feceb66ffc86f38d952786c(entry, items, storage));
            property.nki(handler.__n5feceb66ffc86f38d952786c());
            property.nki(handler.DisplayName);
        }
        // Size() returns axl, so the length passed here equals the constructor's id.
        writer.__n5feceb66ffc86f38d952786c(property, PropertyItem.DefaultTypeCode, Size());
    }
    public override PropertyValue CreateEntry()
    {
        return new ItemCollectionWriter(axl, axk);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Name()
    {
        return axk;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override long Size()
    {
        return axl;
    }
}
