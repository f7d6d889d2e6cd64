/// <summary>
/// Eight long fields covering start, end, size, position, limit, base, extent and mark.
/// </summary>
internal struct Int64Block
{
	public long Start;

	public long End;

	public long Size;

	public long Position;

	public long Limit;

	public long Base;

	public long Extent;

	public long Mark;
}
