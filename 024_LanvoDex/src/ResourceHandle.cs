/// <summary>
/// Pairs an integer identifier with a raw native pointer value.
/// </summary>
internal struct ResourceHandle
{
    public int Id;
    public System.IntPtr Pointer;
}
