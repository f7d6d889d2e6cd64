/// <summary>
/// Holds two 16-bit values and a 32-bit total, alongside four integer size constants.
/// </summary>
internal struct BlockSizes
{
	public const int SizeTiny = 2;

	public const int SizeSmall = 2;

	public const int SizeLarge = 4;

	public const int SizeHuge = 8;

	public short First;

	public short Second;

	public uint Total;
}
