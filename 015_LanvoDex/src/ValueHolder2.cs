/// <summary>
/// Value struct wrapping a single PackedPoint.
/// </summary>
internal struct ValueHolder2
{
    public PackedPoint Point;
}
