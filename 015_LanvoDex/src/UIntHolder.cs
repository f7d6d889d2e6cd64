/// <summary>
/// Value struct wrapping a single unsigned integer.
/// </summary>
internal struct UIntHolder
{
    public uint Value;
}
