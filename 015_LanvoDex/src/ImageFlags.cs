/// <summary>
/// Two signed 16-bit offsets and a uint of flags, with size constants 2, 2, 4 and 8.
/// </summary>
internal struct ImageFlags
{
	public const int Size2A = 2;

	public const int Size2B = 2;

	public const int Size4 = 4;

	public const int Size8 = 8;

	public short OffsetX;

	public short OffsetY;

	public uint Flags;
}
