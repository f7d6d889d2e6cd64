/// <summary>
/// Holds a 17-byte counts array, a 256-byte values array and an optimized flag. The accessors
/// return the arrays themselves, so callers fill the table in place.
/// </summary>
internal class HuffmanTable
{
    private readonly byte[] counts = new byte[17];
    private readonly byte[] values = new byte[256];

    private bool optimized;

    internal HuffmanTable()
    {
    }

    internal byte[] Counts()
    {
        return counts;
    }

    internal byte[] Values()
    {
        return values;
    }

    public bool Optimized()
    {
        return optimized;
    }

    public void Optimized(bool A_0)
    {
        optimized = A_0;
    }
}
