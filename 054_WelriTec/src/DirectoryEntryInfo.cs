/// <summary>
/// Bundles a DATADIR kind with a parent StorageNode and a StreamInfo content, all set once in the
/// constructor and exposed only through getters; the constructor takes the kind first but stores it
/// last.
/// </summary>
internal class DirectoryEntryInfo
{
    private StorageNode parent;

    private StreamInfo content;

    private Spire.CompoundFile.Doc.Native.DATADIR kind;

    public StorageNode GetParent()
    {
        return this.parent;
    }

    public StreamInfo GetContent()
    {
        return this.content;
    }

    public Spire.CompoundFile.Doc.Native.DATADIR GetKind()
    {
        return this.kind;
    }

    public DirectoryEntryInfo(Spire.CompoundFile.Doc.Native.DATADIR value1, StorageNode value2, StreamInfo value3)
    {
        this.parent = value2;
        this.content = value3;
        this.kind = value1;
    }
}
