/// <summary>
/// Reverses the four bytes of a 32-bit value on creation, so FromBigEndian(0x11223344) stores
/// 0x44332211, which ToUInt32 returns unchanged.
/// </summary>
struct BigEndianUInt32
{
	private uint value;

	public static BigEndianUInt32 FromBigEndian(uint source)
	{
		return new BigEndianUInt32
		{
			value = ((source & 0xFFu) << 24) | ((source & 0xFF00u) << 8) | ((source & 0xFF0000u) >> 8) | (source >> 24)
		};
	}

	public static uint ToUInt32(BigEndianUInt32 source)
	{
		return source.value;
	}

	/// <summary>
	/// Emits the stored value high byte first, so a stored 0x44332211 gives bytes 44 33 22 11.
	/// </summary>
	public static byte[] ToBytes(BigEndianUInt32 source)
	{
		byte[] array = new byte[4];
		long value = source.value;
		array[3] = (byte)(value & 0xFF);
		array[2] = (byte)((value >> 8) & 0xFF);
		array[1] = (byte)((value >> 16) & 0xFF);
		array[0] = (byte)((value >> 24) & 0xFF);
		return array;
	}
}
