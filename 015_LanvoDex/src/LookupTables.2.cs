internal partial class LookupTables
{
    internal ushort[] LowTable;

    internal ushort[] HighTable;

    /// <summary>
    /// Both tables get 256 entries, one for each possible byte value.
    /// </summary>
    public LookupTables()
    {
        LowTable = new ushort[256];
        HighTable = new ushort[256];
    }
}
