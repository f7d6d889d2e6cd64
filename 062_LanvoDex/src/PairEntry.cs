/// <summary>
/// Pairs an unsigned 16-bit key with a signed 16-bit value.
/// </summary>
internal struct PairEntry
{
	public ushort Key;

	public short Value;
}
