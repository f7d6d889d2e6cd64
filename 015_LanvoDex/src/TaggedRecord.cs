/// <summary>
/// Unsigned tag, a PackedPoint and an integer index.
/// </summary>
internal struct TaggedRecord
{
    public uint Tag;
    public PackedPoint Point;
    public int Index;
}
