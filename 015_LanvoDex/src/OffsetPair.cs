/// <summary>
/// Pairs an integer offset with a native-sized handle.
/// </summary>
internal struct OffsetPair
{
	public int Offset;

	public nint Handle;
}
