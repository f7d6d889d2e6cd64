// The path lookup of EntryList (015) that ResourceContainerBase.FindEntry calls: the entries are keyed by their part path.
internal partial class EntryList
{
    public ArchiveEntry FindByPath(string path)
    {
        return (ArchiveEntry)_entries[path];
    }
}
