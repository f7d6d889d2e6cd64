/// <summary>
/// Holds the state shared by readers that pull property records out of a node: the DataStore, a
/// NodeReader for the node's own data, and the entry that locates its subnodes. Which constructor
/// runs decides whether that entry comes from the store's index or from a search under a given
/// address.
/// </summary>
internal abstract class ValueReaderBase
{
    /// <summary>
    /// Set only by the id constructor; it stays null otherwise, and subclasses then use rootNode.
    /// </summary>
    protected readonly IndexEntry primaryRef;
    /// <summary>
    /// Set only by the address constructor; it is null when FindLayout finds no matching id.
    /// </summary>
    protected readonly StreamLayout rootNode;
    protected readonly DataStore resolver;
    protected readonly NodeReader bufferReader;

    /// <summary>
    /// Reads the next property record.
    /// </summary>
    /// <returns>The next property record, or null when none is left.</returns>
    internal abstract PropertyRecord ReadNextRecord();

    internal ValueReaderBase(uint nodeId, DataStore store)
    {
        primaryRef = store.GetEntry(new NodeId(nodeId));
        this.resolver = store;
        this.bufferReader = new NodeReader(new NodeId(nodeId), store);
    }

    internal ValueReaderBase(AddressPair address, uint nodeId, DataStore store)
    {
        this.resolver = store;
        NodeId node = new NodeId(nodeId);
        this.rootNode = FindLayout(address, node);
        this.bufferReader = new NodeReader(address, new NodeId(nodeId), store);
    }

    /// <summary>
    /// Searches depth first: an ArchiveIndex is followed entry by entry, a RecordTable is matched
    /// on id, and the first match wins.
    /// </summary>
    private StreamLayout FindLayout(AddressPair address, NodeId node)
    {
        BlockLocator locator = resolver.GetItem(address);
        IStorageRecord record = resolver.LoadPageNode(locator);
        if (record.Header == BorderStyle.RecordTable)
        {
            foreach (StreamLayout layout in ((RecordTable)record).GetEntries())
            {
                if (layout.Header.Id == node.Id)
                {
                    return layout;
                }
            }
        }
        else if (record.Header == BorderStyle.ArchiveIndex)
        {
            foreach (SectionEntry entry in ((ArchiveIndex)record).Entries)
            {
                StreamLayout result = FindLayout(entry.Reference, node);
                if (result != null)
                {
                    return result;
                }
            }
        }
        return null;
    }
}
