/// <summary>
/// Pairs a four-character tag with a 16-bit offset for NameIndex.Read. RecordHeader3 keeps an
/// offset from construction; Read adds it to A_0 and then reads a format and a signed value.
/// </summary>
internal class NamedIndex
{
    public string Name;

    public ushort Offset;

    public NamedIndex(string A_0, ushort A_1)
    {
        Offset = A_1;
        Name = A_0;
    }
}
internal class RecordHeader3
{
    private ushort offset;

    private ushort format;

    private short value;

    public RecordHeader3(ushort A_0)
    {
        offset = A_0;
    }

    public void Read(int A_0, BigEndianReader2 A_1)
    {
        A_1.hnj(A_0 + offset);
        format = A_1.hnr();
        // Value stays 0 until Read has been called.
        value = A_1.hnq();
    }

    public short Value
    {
        get
        {
            return value;
        }
    }
}
