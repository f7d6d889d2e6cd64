// Written from its callers (DataStore.LoadPageNode/SaveNode/TryRemoveItem/DeleteEntry/RemoveEntry, PstWriter,
// ContentReader, TableWriter, ValueReaderBase, NodeRecord, TnefWriter): a block of a pst file as DataStore
// reads and writes it (data block, block list, block tree, subnode leaf or index).
// The callers switch on its kind; DataBlock, BlockBuilder, BlockPage, RecordTable and ArchiveIndex implement it.
// Members in the property form most callers use (DataStore.SaveNode/TryRemoveItem); the implementers that
// keep method pairs answer them explicitly.
internal interface IStorageRecord
{
    BorderStyle Header { get; }

    // The block trailer (cb, wSig, dwCRC, bid); SaveNode sets it when the block is written.
    EntryLocation Metadata { get; set; }

    // The number of data bytes the block holds (the trailer's cb).
    int ContentLength { get; }

    // The bytes between the block data and its trailer (up to the 64-byte boundary), or null.
    byte[] Padding { get; }

    // Drops one reference to the block and, once unreferenced, frees it and releases the blocks it addresses.
    void Release(DataStore store);

    // The node data writes NodeReader/NodeRecord/TnefWriter make on a node's data record (a data block,
    // block list or block tree): append data at the end, replace the data block with the given id,
    // and remove one fixed-size item (a table row). Each returns the record saved in its place.
    BlockHandle WriteData(NodeId nodeId, byte[] data, DataStore store);

    BlockHandle WriteData(NodeId nodeId, AddressPair blockId, byte[] data, DataStore store);

    BlockHandle RemoveItem(int index, ushort itemSize, DataStore store);
}
