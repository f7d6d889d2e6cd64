/// <summary>
/// Holds a header rectangle, a uint count and an array of BufferEntry items.
/// </summary>
internal struct SegmentTable
{
	public IntRectangle Header;

	public uint Count;

	public BufferEntry[] Entries;
}
