/// <summary>
/// Mutable record of a character, an integer offset and a byte array; the parameterless constructor
/// leaves them '\0', zero and null, and each property reads and writes its field directly.
/// </summary>
internal class ScanState
{
    private char symbol;
    private int offset;
    private byte[] bytes;

    public ScanState()
    {
    }

    public ScanState(char symbol, int offset, byte[] bytes)
    {
        this.symbol = symbol;
        this.offset = offset;
        this.bytes = bytes;
    }

    public char Symbol
    {
        get { return symbol; }
        set { symbol = value; }
    }

    public int Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    public byte[] Bytes
    {
        get { return bytes; }
        set { bytes = value; }
    }
}
