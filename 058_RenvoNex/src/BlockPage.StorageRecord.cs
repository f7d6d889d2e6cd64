// IStorageRecord's members (property form, as DataStore calls them) over BlockPage's method pairs:
// the trailer is Metadata(), the data size EncodedSize(), the padding Payload(); Shrink releases it.
internal partial class BlockPage
{
    EntryLocation IStorageRecord.Metadata
    {
        get { return this.Metadata(); }
        set { this.Metadata(value); }
    }

    int IStorageRecord.ContentLength
    {
        get { return this.EncodedSize(); }
    }

    byte[] IStorageRecord.Padding
    {
        get { return this.Payload(); }
    }

    void IStorageRecord.Release(DataStore store)
    {
        this.Shrink(store);
    }

    BlockHandle IStorageRecord.WriteData(NodeId nodeId, AddressPair blockId, byte[] data, DataStore store)
    {
        return this.UpdateBlock(nodeId, blockId, data, store);
    }

    // A block tree removes no items itself (nor does its twin BlockChainWriter): row tables live in
    // data blocks and block lists.
    BlockHandle IStorageRecord.RemoveItem(int index, ushort itemSize, DataStore store)
    {
        throw new System.NotSupportedException("Items can be removed from a data block or a block list only.");
    }
}
