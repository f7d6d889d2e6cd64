/// <summary>
/// Pairs an unsigned 16-bit Left value with a signed 16-bit adjustment.
/// </summary>
internal struct KerningPair
{
	public ushort Left;

	public short Adjustment;
}
