/// <summary>
/// Groups a RecordKey, comparer objects and delegates, int flags and a 64-bit length.
/// </summary>
internal struct RecordHeader
{
	public RecordKey Header;

	public ItemComparer Body;

	public ComparisonHandler Footer;

	public ItemComparerFn Anchor;

	public int Flags;

	public long Length;
}
