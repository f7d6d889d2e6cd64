// Written from its callers (DataStore.LoadPageNode/SaveNode, PstWriter, ContentReader, TableWriter, ValueReaderBase):
// a block of a pst file as DataStore reads and writes it (data block, block list, block tree, subnode leaf or index).
// The callers switch on its kind; DataBlock, BlockPage, RecordTable and ArchiveIndex implement it.
internal interface IStorageRecord
{
    BorderStyle Header { get; }
}
