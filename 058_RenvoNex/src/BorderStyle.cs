/// <summary>
/// Implicit values Style0 to Style4 run 0 to 4.
/// </summary>
internal enum BorderStyle
{
    Style0,
    Style1,
    Style2,
    Style3,
    Style4,
    // The pst block kinds, under the names the block readers/writers use (TnefWriter switches on the
    // numbers with the class each one is: 0 DataBlock, 1 BlockBuilder, 2 BlockPage, 3 RecordTable,
    // 4 ArchiveIndex; DataStore.LoadPageNode makes them from block type/level).
    Data = Style0,
    DataBlock = Style0,
    Default = Style0,
    Extended = Style1,
    BlockBuilder = Style1,
    BlockList = Style1,
    Tree = Style1,
    DoubleExtended = Style2,
    Extended2 = Style2,
    BlockPage = Style2,
    BlockTree = Style2,
    Node_Structure = Style2,
    Paged = Style2,
    SubnodeLeaf = Style3,
    RecordTable = Style3,
    Leaf = Style3,
    SubnodeIndex = Style4,
    ArchiveIndex = Style4,
    Index = Style4,
    Branch = Style4,
}
