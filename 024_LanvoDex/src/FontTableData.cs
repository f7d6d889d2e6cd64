/// <summary>
/// Holds two unsigned 16-bit arrays as plain settable properties. Both start null, and nothing here
/// checks their contents or lengths.
/// </summary>
internal class FontTableData
{
    private ushort[] firstTable;

    private ushort[] secondTable;

    public ushort[] FirstTable
    {
        get
        {
            return firstTable;
        }
        set
        {
            firstTable = value;
        }
    }

    public ushort[] SecondTable
    {
        get
        {
            return secondTable;
        }
        set
        {
            secondTable = value;
        }
    }

    public FontTableData()
    {
    }
}
