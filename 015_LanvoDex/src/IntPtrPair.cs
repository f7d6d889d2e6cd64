/// <summary>
/// Pairs an int count with a native-sized pointer value.
/// </summary>
internal struct IntPtrPair
{
    public int Count;
    public nint Pointer;
}
