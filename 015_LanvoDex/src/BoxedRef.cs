/// <summary>
/// Value struct pairing a PackedPoint with an integer index.
/// </summary>
internal struct BoxedRef
{
    public PackedPoint Point;
    public int Index;
}
