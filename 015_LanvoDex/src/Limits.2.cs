/// <summary>
/// Holds the cap of 72 on the starting list capacity used when SegmentedCharMap loads its segments.
/// </summary>
internal class Limits
{
	public const int DefaultCapacity = 72;
}
