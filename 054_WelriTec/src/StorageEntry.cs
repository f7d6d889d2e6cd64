/*
 * Holds one record of a directory type, a storage and a stream element, set once by the
 * constructor and read back through the three getters.
 */
using Spire.CompoundFile.Doc.Native;

internal class StorageEntry
{
    private sprṴ storage;

    private ElementInfo stream;

    private DATADIR dirType;
    public sprṴ GetStorage()
    {
        return this.storage;
    }
    public ElementInfo GetStream()
    {
        return this.stream;
    }
    public DATADIR GetDirType()
    {
        return this.dirType;
    }
    public StorageEntry(DATADIR dirType, sprṴ storage, ElementInfo stream)
    {
        this.storage = storage;
        this.stream = stream;
        this.dirType = dirType;
    }
}
