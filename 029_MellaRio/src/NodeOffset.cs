/// <summary>
/// Holds a SplitSegment together with a three-axis float offset from it.
/// </summary>
internal class NodeOffset
{
	internal SplitSegment Segment;

	internal float OffsetX;

	internal float OffsetY;

	internal float OffsetZ;

	internal NodeOffset(SplitSegment segment, float offsetX, float offsetY, float offsetZ)
	{
		Segment = segment;
		OffsetX = offsetX;
		OffsetY = offsetY;
		OffsetZ = offsetZ;
	}

	/// <summary>
	/// OffsetZ is not set here, so it keeps the float field default of zero, like X and Y.
	/// </summary>
	internal NodeOffset(SplitSegment segment)
	{
		Segment = segment;
		OffsetX = 0f;
		OffsetY = 0f;
	}
}
