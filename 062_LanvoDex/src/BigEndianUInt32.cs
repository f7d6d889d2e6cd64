/*
 * Wraps a 32-bit value stored with its bytes swapped: FromUInt32 reverses the byte order, ToUInt32
 * returns the stored value unchanged, and ToBytes writes the stored value most significant byte
 * first.
 */
using System.Runtime.CompilerServices;

internal struct BigEndianUInt32
{
	private uint value;

	[SpecialName]
	public static BigEndianUInt32 FromUInt32(uint A_0)
	{
		// Reverses all four bytes, e.g. 0x11223344 is stored as 0x44332211.
		return new BigEndianUInt32(){value = (A_0 & 0xFFu) << 24 | (A_0 & 0xFF00u) << 8 | (A_0 & 0xFF0000u) >> 8 | A_0 >> 24};
	}

	[SpecialName]
	public static uint ToUInt32(BigEndianUInt32 A_0)
	{
		return A_0.value;
	}

	[SpecialName]
	public static byte[] ToBytes(BigEndianUInt32 A_0)
	{
		byte[] array = new byte[4];
		long num = A_0.value;
		long num2 = 255L;
		array[3] = (byte)(num & num2);
		long num3 = num >> 8 & 255;
		array[2] = (byte)num3;
		long num4 = num >> 16 & 255;
		array[1] = (byte)num4;
		num2 = num >> 24 & 255;
		array[0] = (byte)num2;
		return array;
	}
}
