/// <summary>
/// Holds a read position into an IndexedSource2 together with the value read there. IsExhausted
/// compares Position with Source.nvt(). Advance increments Position, then refreshes Current from
/// Source.nvs.
/// </summary>
internal class SourceCursor
{
    public int Position;

    public IndexedSource2 Source;

    public int Current;

    public SourceCursor(IndexedSource2 source, int position, int current)
    {
        Source = source;
        Position = position;
        Current = current;
    }

    public bool IsExhausted()
    {
        return Source.nvt() <= Position;
    }

    public void Advance()
    {
        Position++;
        Current = Source.nvs(Position);
    }
}
