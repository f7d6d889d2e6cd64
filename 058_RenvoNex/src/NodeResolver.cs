/// <summary>
/// Abstract base that locates a node in a PageFile and sets up a BlockTreeReader over it;
/// subclasses walk matches through AdvanceToNextMatch. One constructor finds the entry directly by
/// node id. The other searches an owner block tree for the matching StreamSet.
/// </summary>
internal abstract class NodeResolver {
    protected readonly EntryRecord2 identity;
    protected readonly StreamSet parent;
    protected readonly PageFile context;
    protected readonly BlockTreeReader cursor;
    
    internal NodeResolver(uint depth, PageFile selector)
    {
        this.identity = selector.FindEntry(new NodeId(depth));
        context = selector;
        cursor = new BlockTreeReader(new NodeId(depth), selector);
    }

    /// <summary>
    /// Leaves identity null; the first constructor leaves parent null instead.
    /// </summary>
    internal NodeResolver(BlockReference ownerToSearchFrom, uint depth, PageFile selector)
    {
        context = selector;
        NodeId depthHolder = new NodeId(depth);
        parent = _searchOwner(ownerToSearchFrom, depthHolder);
        cursor = new BlockTreeReader(ownerToSearchFrom, new NodeId(depth), selector);
    }
    
    internal abstract PropertyRecord AdvanceToNextMatch();
    
    /// <summary>
    /// Depth-first search. A leaf returns its first StreamSet whose packed Start equals the id. A
    /// branch recurses into each child in order and returns the first non-null hit. Other node
    /// kinds yield null.
    /// </summary>
    private StreamSet _searchOwner(BlockReference ownerToSearch, NodeId currentDepth)
    {
        StreamSet firstMatch;
        LocatorRecord parentEntity;
        Chunk parentNode;
        EntryTable currentEntity;
        Collection2 parentOwner;
        parentEntity = context.FindRecord(ownerToSearch);
        parentNode = context.ReadNode(parentEntity);
        if (parentNode.Kind() == FilterOperator.Leaf)
        {
            currentEntity = ((EntryTable)parentNode);
            foreach (StreamSet currentComponent in currentEntity.Items) {
                if (currentComponent.Start.Packed() != currentDepth.Packed) {
                    continue;
                }
                return currentComponent;
            }
            return null;
        }
        if (parentNode.Kind() == FilterOperator.Branch)
        {
            parentOwner = ((Collection2)parentNode);
            foreach (SectionPair child in parentOwner.Entries())
            {
                firstMatch = _searchOwner(child.Sequence, currentDepth);
                if (firstMatch != null)
                {
                    return firstMatch;
                }
            }
        }
        return null;
    }
}
