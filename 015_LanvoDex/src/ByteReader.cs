/// <summary>
/// Walks a SegmentedByteBuffer one byte index at a time: Position starts at -1 so the first
/// MoveNext lands on index 0, and MoveNext refuses to pass the last byte, returning false instead.
/// </summary>
internal class ByteReader
{
    protected SegmentedByteBuffer Source;

    protected int Position;

    public ByteReader(SegmentedByteBuffer A_0)
    {
        this.Source = A_0;
        this.Position = -1;
    }

    public bool MoveNext()
    {
        if (this.Position < this.Source.CurrentLength - 1L)
        {
            this.Position++;
            return true;
        }
        return false;
    }

    public int GetPosition()
    {
        return this.Position;
    }

    public long GetLength()
    {
        return this.Source.CurrentLength;
    }

    public SegmentedByteBuffer GetSource()
    {
        return this.Source;
    }
}
