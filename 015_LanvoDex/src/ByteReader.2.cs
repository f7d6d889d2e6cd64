/// <summary>
/// Wraps a ByteSource3 with a cursor that starts at -1, so the first MoveNext lands on byte 0;
/// MoveNext advances only while the position is below vuk() minus one, and subclasses read the byte
/// at the position.
/// </summary>
internal class ByteReader
{
    protected ByteSource3 source;

    protected int position;

    public ByteReader(ByteSource3 A_0)
    {
        this.source = A_0;
        this.position = -1;
    }

    public bool MoveNext()
    {
        if (this.position < this.source.vuk() - 1L)
        {
            this.position++;
            return true;
        }
        return false;
    }

    public int Position
    {
        get { return this.position; }
    }

    public long Length
    {
        get { return this.source.vuk(); }
    }

    public ByteSource3 Source
    {
        get { return this.source; }
    }
}
