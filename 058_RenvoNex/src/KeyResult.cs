// Written from its callers (TnefWriter, TableWriter, PstWriter, NodeRecord, ContentReader): the 32-bit
// reference a pst table cell or heap header holds for a value stored out of line. Its low 5 bits give the
// node type: 0 means a heap id in this node (index and block as PropertyTag reads them), any other
// type means the value is a subnode, named by the whole value as a node id.
internal sealed class KeyResult
{
    private readonly uint value;

    internal KeyResult(uint value)
    {
        this.value = value;
    }

    internal ErrorCode2 NodeType()
    {
        return (ErrorCode2)(int)(value & 31u);
    }

    internal NodeId ToNodeId()
    {
        return new NodeId(value);
    }

    internal PropertyTag ToHeapId()
    {
        return new PropertyTag(value);
    }
}
