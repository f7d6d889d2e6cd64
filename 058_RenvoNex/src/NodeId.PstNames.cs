// The names the .pst reader/writer (PstStore, PstWriter, TableWriter, PstFile, TnefWriter) use for
// NodeId's members: the packed 32-bit node id (Id) and the node type in its low 5 bits (NodeType,
// as the ErrorCode2 node-type enum), and a constructor from that enum; the twin NodeId.cs has these
// names for the same values.
internal partial class NodeId
{
    public NodeId(ErrorCode2 type, uint nodeIndex)
        : this((ExtendedCodeKind)(int)type, nodeIndex)
    {
    }

    public uint Id()
    {
        return Packed;
    }

    public ErrorCode2 NodeType()
    {
        return (ErrorCode2)(int)(Packed & 31u);
    }
}
