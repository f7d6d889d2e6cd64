/// <summary>
/// Two zero-filled arrays of 256 ushort entries, one slot per byte value.
/// </summary>
internal class LookupTables
{
    internal ushort[] Primary;
    internal ushort[] Secondary;

    public LookupTables()
    {
        Primary = new ushort[256];
        Secondary = new ushort[256];
    }
}
