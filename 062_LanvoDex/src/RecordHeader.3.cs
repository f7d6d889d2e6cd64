/// <summary>
/// Immutable holder pairing a record's id with its offset, size and a 64-bit length, all set once
/// in the constructor and exposed through read-only properties.
/// </summary>
internal class RecordHeader
{
    private readonly int offset;
    private readonly int size;
    private readonly int id;
    private readonly long length;

    public RecordHeader(int id, int offset, int size, long length)
    {
        this.id = id;
        this.offset = offset;
        this.size = size;
        this.length = length;
    }

    public int Id
    {
        get { return id; }
    }

    public int Offset
    {
        get { return offset; }
    }

    public int Size
    {
        get { return size; }
    }

    public long Length
    {
        get { return length; }
    }
}
