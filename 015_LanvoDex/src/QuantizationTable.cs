/// <summary>
/// Holds 64 shorts behind an indexer; an index outside 0 to 63 throws IndexOutOfRangeException.
/// </summary>
internal class QuantizationTable
{
    internal short[] Values = new short[64];

    public short this[int index]
    {
        get
        {
            return Values[index];
        }
        set
        {
            Values[index] = value;
        }
    }
}
