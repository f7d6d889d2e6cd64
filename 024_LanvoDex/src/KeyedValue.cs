/// <summary>
/// Pairs a NativePoint key with an integer index.
/// </summary>
internal struct KeyedValue
{
    public NativePoint key;
    public int index;
}
