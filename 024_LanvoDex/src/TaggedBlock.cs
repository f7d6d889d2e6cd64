/// <summary>
/// Exposes a freshly created, empty PdfDictionary only through its explicit IPdfWrapper property.
/// </summary>
internal class TaggedBlock
{
    char symbol;

    int count;

    byte[] data;

    public TaggedBlock()
    {
    }

    public TaggedBlock(char A_0, int A_1, byte[] A_2)
    {
        symbol = A_0;
        count = A_1;
        data = A_2;
    }

    public char Symbol
    {
        get { return symbol; }
        set { symbol = value; }
    }

    public int Count
    {
        get { return count; }
        set { count = value; }
    }

    public byte[] Data
    {
        get { return data; }
        set { data = value; }
    }
}
