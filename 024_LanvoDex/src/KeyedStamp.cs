/// <summary>
/// Holds an unsigned size, a NativePoint key and an integer slot.
/// </summary>
internal struct KeyedStamp
{
    public uint size;
    public NativePoint key;
    public int slot;
}
