/// <summary>
/// Tracks a position in an IndexedValueList together with the value read there. Advance steps
/// forward and reloads Current. HasMore is true once the position reaches or passes the item count.
/// </summary>
internal class SegmentEnumerator
{
	public int Position;

	public IndexedValueList Segments;

	public int Current;

	public SegmentEnumerator(IndexedValueList segments, int position, int current)
	{
		this.Segments = segments;
		this.Position = position;
		this.Current = current;
	}

	public bool HasMore()
	{
		return this.Segments.ItemCount() <= this.Position;
	}

	public void Advance()
	{
		this.Position++;
		this.Current = this.Segments.ValueAt(this.Position);
	}
}
