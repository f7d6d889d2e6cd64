/// <summary>
/// Pairs an owning NativeRect with an integer index and a PartStyle.
/// </summary>
internal struct CellEntry
{
    public NativeRect Owner;
    public int Index;
    public PartStyle Style;
}
