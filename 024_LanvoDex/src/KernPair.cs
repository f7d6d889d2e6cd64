/// <summary>
/// Pairs a ushort key with a signed short adjustment.
/// </summary>
internal struct KernPair
{
	public ushort Key;
	public short Adjust;
}
