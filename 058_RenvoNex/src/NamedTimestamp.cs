internal partial class NamedTimestamp : EntryWriter
{
    private long koc;
    private string kod;

    public NamedTimestamp(long timestamp, string label)
    {
        koc = timestamp;
        kod = label;
    }

    public override PropertyValue CreateEntry()
    {
        return new NamedTimestamp(koc, kod);
    }

    public override void Load(PropertyWriter2 writer, ArchiveEntry entry, StreamStorage storage)
    {
        // The buffer is sized to the entry's content length and filled from the stream named after
        // the entry; the item then takes the stored timestamp, via Size, as its size argument.
        byte[] data = new byte[entry.ContentLength()];
        storage.GetStream(entry.Name()).Read(data, 0, (int)entry.ContentLength());
        PropertyItem item = new PropertyItem(entry.Name(), Size(), PropertyItem.DefaultTypeCode, data);
        writer.__n5feceb66ffc86f38d952786c(item, PropertyItem.DefaultTypeCode, Size());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Name()
    {
        return kod;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override long Size()
    {
        // This is the stored timestamp, not a byte count, and Load passes it to the writer as the
        // item's size.
        return koc;
    }
}
