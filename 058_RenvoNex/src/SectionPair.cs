/// <summary>
/// Holds a NodeId made from the given id and a BlockReference made from the offset and mode, both
/// fixed once constructed.
/// </summary>
internal class SectionPair
{
    private readonly NodeId size;
    private readonly BlockReference sequence;

    public SectionPair(uint id, ulong offset, EncryptionMode mode)
    {
        sequence = new BlockReference(offset, mode);
        size = new NodeId(id);
    }

    public BlockReference Sequence
    {
        get { return sequence; }
    }

    public NodeId Size
    {
        get { return size; }
    }
}
