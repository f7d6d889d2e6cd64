// IStorageRecord's members (property form, as DataStore calls them) under ArchiveIndex's own names:
// the trailer is read through Metadata and set through Source, the padding is the Payload.
internal partial class ArchiveIndex
{
    EntryLocation IStorageRecord.Metadata
    {
        get { return this.Metadata; }
        set { this.Source = value; }
    }

    int IStorageRecord.ContentLength
    {
        get { return this.Size; }
    }

    byte[] IStorageRecord.Padding
    {
        get { return this.Payload; }
    }

    void IStorageRecord.Release(DataStore store)
    {
        this.WriteEntries(store);
    }

    // A subnode index holds no node data of its own.
    BlockHandle IStorageRecord.WriteData(NodeId nodeId, byte[] data, DataStore store)
    {
        throw new System.NotSupportedException("A subnode block holds no node data.");
    }

    BlockHandle IStorageRecord.WriteData(NodeId nodeId, AddressPair blockId, byte[] data, DataStore store)
    {
        throw new System.NotSupportedException("A subnode block holds no node data.");
    }

    BlockHandle IStorageRecord.RemoveItem(int index, ushort itemSize, DataStore store)
    {
        throw new System.NotSupportedException("A subnode block holds no node data.");
    }
}
