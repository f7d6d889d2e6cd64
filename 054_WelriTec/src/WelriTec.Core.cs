/// <summary>
/// Static bit helpers. They reverse the byte order of 16-, 32- and 64-bit integers, set, clear,
/// test and XOR flag masks, count set bits by summing adjacent bit fields, and reverse the bit
/// order of one byte. The signed 16- and 32-bit overloads cast to the unsigned type and delegate,
/// so sign extension cannot spill into the shifted bytes. The private constructor keeps the class
/// from being instantiated.
/// </summary>
internal class CoreExtensions
{
	private CoreExtensions()
	{
	}

	public static long ReverseBytes(long i)
	{
		// The last term shifts right arithmetically and then masks to 0xFF, which drops the copied
		// sign bits; for example 0x0102030405060708 becomes 0x0807060504030201.
		return (i & 0xFFL) << 56 | (i & 0xFF00L) << 40 | (i & 0xFF0000L) << 24 | (i & 0xFF000000L) << 8 | (i & 0xFF00000000L) >> 8 | (i & 0xFF0000000000L) >> 24 | (i & 0xFF000000000000L) >> 40 | i >> 56 & 0xFFL;
	}

	public static int ReverseBytes(int i)
	{
		// For example -2 (0xFFFFFFFE) becomes 0xFEFFFFFF, which is -16777217.
		return (int)ReverseBytes((uint)i);
	}

	public static uint ReverseBytes(uint i)
	{
		return (i & 0xFFu) << 24 | (i & 0xFF00u) << 8 | (i & 0xFF0000u) >> 8 | (i & 0xFF000000u) >> 24;
	}

	public static short ReverseBytes(short i)
	{
		return (short)ReverseBytes((ushort)i);
	}

	public static ushort ReverseBytes(ushort i)
	{
		return (ushort)((i & 0xFF) << 8 | (i & 0xFF00) >> 8);
	}

	public static int SetOrClearBits(int bitVector, int flag, bool isSet)
	{
		// A flag with several bits sets or clears all of them together.
		if (isSet)
		{
			return bitVector | flag;
		}

		return bitVector & ~flag;
	}

	public static bool Intersects(int bitVector, int bit)
	{
		// True when any bit of the mask is present, not only when all of them are.
		return (bitVector & bit) != 0;
	}

	public static bool Intersects(uint bitVector, uint bit)
	{
		return (bitVector & bit) != 0;
	}

	public static bool Intersects(ushort bitVector, ushort bit)
	{
		return (bitVector & bit) != 0;
	}

	public static bool Intersects(byte bitVector, byte bit)
	{
		return (bitVector & bit) != 0;
	}

	public static int FlipBits(int a, int b)
	{
		return a ^ b;
	}

	public static int CountSetBits(int x)
	{
		// Each step adds neighbouring fields of doubling width (2, 4, 8, 16, 32 bits); for 11
		// (binary 1011) the first step gives pair counts 1 and 2, and the second gives 3.
		x = (x & 0x55555555) + (x >> 1 & 0x55555555);
		x = (x & 0x33333333) + (x >> 2 & 0x33333333);
		x = (x & 0xF0F0F0F) + (x >> 4 & 0xF0F0F0F);
		x = (x & 0xFF00FF) + (x >> 8 & 0xFF00FF);
		x = (x & 0xFFFF) + (x >> 16 & 0xFFFF);
		return x;
	}

	public static int CountSetBits(long x)
	{
		x = (x & 0x5555555555555555L) + (x >> 1 & 0x5555555555555555L);
		x = (x & 0x3333333333333333L) + (x >> 2 & 0x3333333333333333L);
		x = (x & 0xF0F0F0F0F0F0F0FL) + (x >> 4 & 0xF0F0F0F0F0F0F0FL);
		x = (x & 0xFF00FF00FF00FFL) + (x >> 8 & 0xFF00FF00FF00FFL);
		x = (x & 0xFFFF0000FFFFL) + (x >> 16 & 0xFFFF0000FFFFL);
		x = (x & 0xFFFFFFFFL) + (x >> 32 & 0xFFFFFFFFL);
		// The 64-bit sum is at most 64, so the cast to int cannot lose it.
		return (int)x;
	}

	public static byte ReverseBits(byte b)
	{
		// Multiplying spreads copies of the byte, the masks keep each bit at its mirrored
		// position, and the last multiply gathers them into bits 16 to 23; for example 0x01
		// becomes 0x80.
		return (byte)(((b * 0x802UL & 0x22110UL) | (b * 0x8020UL & 0x88440UL)) * 0x10101UL >> 16);
	}
}
