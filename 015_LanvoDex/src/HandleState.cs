/// <summary>
/// Records a native-sized handle, whether it is owned, and an owner count-and-pointer pair.
/// </summary>
internal struct HandleState
{
    public nint Handle;
    public bool IsOwned;
    public IntPtrPair Owner;
}
