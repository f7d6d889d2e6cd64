/// <summary>
/// Holds two 16-bit version parts and a 32-bit length.
/// </summary>
internal struct TableRecord2
{
	public ushort Major;

	public ushort Minor;

	public uint Length;
}
