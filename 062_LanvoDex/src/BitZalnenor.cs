/// <summary>
/// Static bit and byte helpers that no one can instantiate. SwapBytes reverses byte order for 16-,
/// 32- and 64-bit values, and the signed overloads go through the unsigned ones so the sign bit
/// moves like any other bit. SetBits sets the mask bits when the flag is true and clears them
/// otherwise. HasAnyBit tests whether any mask bit is set. CountBits counts set bits by adding
/// neighbouring fields of width 1, 2, 4, 8, 16 (and 32 for long) in parallel. ReverseBits mirrors a
/// byte's bit order with multiply-and-mask steps, so 0x01 becomes 0x80. ExclusiveOr returns A_0 XOR
/// A_1.
/// </summary>
internal class BitZalnenor
{
	private BitZalnenor()
	{
	}

	public static long SwapBytes(long A_0)
	{
		return ((A_0 & 0xFF) << 56) | ((A_0 & 0xFF00) << 40) | ((A_0 & 0xFF0000) << 24) | ((A_0 & 0xFF000000u) << 8) | ((A_0 & 0xFF00000000L) >> 8) | ((A_0 & 0xFF0000000000L) >> 24) | ((A_0 & 0xFF000000000000L) >> 40) | ((A_0 >> 56) & 0xFF);
	}

	public static int SwapBytes(int A_0)
	{
		return (int)SwapBytes((uint)A_0);
	}

	public static uint SwapBytes(uint A_0)
	{
		return ((A_0 & 0xFF) << 24) | ((A_0 & 0xFF00) << 8) | ((A_0 & 0xFF0000) >> 8) | ((A_0 & 0xFF000000u) >> 24);
	}

	public static short SwapBytes(short A_0)
	{
		return (short)SwapBytes((ushort)A_0);
	}

	public static ushort SwapBytes(ushort A_0)
	{
		return (ushort)(((A_0 & 0xFF) << 8) | ((A_0 & 0xFF00) >> 8));
	}

	public static int SetBits(int A_0, int A_1, bool A_2)
	{
		if (A_2)
		{
			return A_0 | A_1;
		}
		return A_0 & ~A_1;
	}

	public static bool HasAnyBit(int A_0, int A_1)
	{
		return (A_0 & A_1) != 0;
	}

	public static bool HasAnyBit(uint A_0, uint A_1)
	{
		return (A_0 & A_1) != 0;
	}

	public static bool HasAnyBit(ushort A_0, ushort A_1)
	{
		return (A_0 & A_1) != 0;
	}

	public static bool HasAnyBit(byte A_0, byte A_1)
	{
		return (A_0 & A_1) != 0;
	}

	public static int ExclusiveOr(int A_0, int A_1)
	{
		return A_0 ^ A_1;
	}

	public static int CountBits(int A_0)
	{
		A_0 = (A_0 & 0x55555555) + ((A_0 >> 1) & 0x55555555);
		A_0 = (A_0 & 0x33333333) + ((A_0 >> 2) & 0x33333333);
		A_0 = (A_0 & 0x0F0F0F0F) + ((A_0 >> 4) & 0x0F0F0F0F);
		A_0 = (A_0 & 0x00FF00FF) + ((A_0 >> 8) & 0x00FF00FF);
		A_0 = (A_0 & 0xFFFF) + ((A_0 >> 16) & 0xFFFF);
		return A_0;
	}

	public static int CountBits(long A_0)
	{
		A_0 = (A_0 & 0x5555555555555555L) + ((A_0 >> 1) & 0x5555555555555555L);
		A_0 = (A_0 & 0x3333333333333333L) + ((A_0 >> 2) & 0x3333333333333333L);
		A_0 = (A_0 & 0x0F0F0F0F0F0F0F0FL) + ((A_0 >> 4) & 0x0F0F0F0F0F0F0F0FL);
		A_0 = (A_0 & 0x00FF00FF00FF00FFL) + ((A_0 >> 8) & 0x00FF00FF00FF00FFL);
		A_0 = (A_0 & 0x0000FFFF0000FFFFL) + ((A_0 >> 16) & 0x0000FFFF0000FFFFL);
		A_0 = (A_0 & 0xFFFFFFFFL) + ((A_0 >> 32) & 0xFFFFFFFFL);
		return (int)A_0;
	}

	public static byte ReverseBits(byte A_0)
	{
		return (byte)((((A_0 * 2050ul) & 139536ul) | ((A_0 * 32800ul) & 558144ul)) * 65793ul >> 16);
	}
}
