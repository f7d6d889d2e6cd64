/// <summary>
/// The .msg storage entry members: EntryBase2 (storages) and EntryWriter (streams) override them, and the
/// entry loaders call them on the PropertyValue that EntryFactory/IPathResolver.Resolve returns for a child.
/// Name() is PropertyValue's own. A plain property value is no storage entry.
/// </summary>
internal partial class PropertyValue
{
    // Reads the entry from the storage and writes what it holds into the writer.
    public virtual void Load(PropertyWriter2 writer, ArchiveEntry entry, StreamStorage storage)
    {
        throw new System.NotSupportedException();
    }

    // A fresh entry of the same kind (EntryFactory keeps prototypes).
    public virtual PropertyValue CreateEntry()
    {
        throw new System.NotSupportedException();
    }

    // The property tag the entry's value is stored under.
    public virtual long Size()
    {
        throw new System.NotSupportedException();
    }
}
