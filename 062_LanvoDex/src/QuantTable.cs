/// <summary>
/// Table of 64 coefficients.
/// </summary>
internal class QuantTable
{
    /// <summary>
    /// Created with 64 zeroed entries; the indexer reads and writes this array directly.
    /// </summary>
    internal short[] Table = new short[64];

    public QuantTable()
    {
    }

    public short this[int index]
    {
        get { return Table[index]; }
        set { Table[index] = value; }
    }
}
