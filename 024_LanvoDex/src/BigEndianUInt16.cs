/// <summary>
/// Swaps the two bytes of a 16-bit value on creation, so FromBigEndian(0x1234) stores and returns
/// 0x3412.
/// </summary>
struct BigEndianUInt16
{
	private ushort value;

	public static BigEndianUInt16 FromBigEndian(ushort source)
	{
		return new BigEndianUInt16
		{
			value = (ushort)(((source & 0xFF) << 8) | (source >> 8))
		};
	}

	public static ushort ToUInt16(BigEndianUInt16 source)
	{
		return source.value;
	}
}
