// IStorageRecord's members (property form, as DataStore calls them) under DataBlock's own names.
internal partial class DataBlock
{
    int IStorageRecord.ContentLength
    {
        get { return this.Size; }
    }

    byte[] IStorageRecord.Padding
    {
        get { return this.ExtraData; }
    }

    void IStorageRecord.Release(DataStore store)
    {
        this.ShrinkItem(store);
    }

    BlockHandle IStorageRecord.WriteData(NodeId nodeId, byte[] data, DataStore store)
    {
        return this.AppendData(nodeId, data, store);
    }

    BlockHandle IStorageRecord.WriteData(NodeId nodeId, AddressPair blockId, byte[] data, DataStore store)
    {
        return this.StoreData(nodeId, blockId, data, store);
    }
}
