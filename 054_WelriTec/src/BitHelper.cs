/// <summary>
/// Provides static bit and byte operations on fixed-width integers: reversing byte order, setting
/// or clearing masked bits, testing masks, counting set bits and mirroring the bits of a byte.
/// </summary>
internal class BitHelper
{
	/// <summary>
	/// Private so the all-static helper cannot be instantiated.
	/// </summary>
	private BitHelper()
	{
	}

	public static long ReverseBytes(long value)
	{
		// The top byte is masked after its shift because >> on long copies the sign bit into the
		// upper bits.
		return (value & 0xFF) << 56 | (value & 0xFF00) << 40 | (value & 0xFF0000) << 24 | (value & 0xFF000000L) << 8 | ((value & 0xFF00000000L) >> 8) | ((value & 0xFF0000000000L) >> 24) | ((value & 0xFF000000000000L) >> 40) | ((value >> 56) & 0xFF);
	}

	public static int ReverseBytes(int value)
	{
		return (int)ReverseBytes((uint)value);
	}

	public static uint ReverseBytes(uint value)
	{
		return ((value & 0xFF) << 24) | ((value & 0xFF00) << 8) | ((value & 0xFF0000) >> 8) | ((value & 0xFF000000u) >> 24);
	}

	public static short ReverseBytes(short value)
	{
		return (short)ReverseBytes((ushort)value);
	}

	public static ushort ReverseBytes(ushort value)
	{
		return (ushort)(((value & 0xFF) << 8) | ((value & 0xFF00) >> 8));
	}

	/// <summary>
	/// Example: value 0b1010 with mask 0b0011 gives 0b1011 when set and 0b1000 when cleared.
	/// </summary>
	public static int SetOrClearBits(int value, int mask, bool set)
	{
		if (set)
		{
			return value | mask;
		}
		return value & ~mask;
	}

	public static bool HasAnyBit(int value, int mask)
	{
		return (value & mask) != 0;
	}

	public static bool HasAnyBit(uint value, uint mask)
	{
		return (value & mask) != 0;
	}

	public static bool HasAnyBit(ushort value, ushort mask)
	{
		return (value & mask) != 0;
	}

	public static bool HasAnyBit(byte value, byte mask)
	{
		return (value & mask) != 0;
	}

	public static int ExclusiveOr(int left, int right)
	{
		return left ^ right;
	}

	public static int CountSetBits(int value)
	{
		// Adds the bit counts of pairs, then of nibbles, bytes and halves: 0b1011 becomes 0b0110
		// after this step, then 3.
		value = (value & 0x55555555) + ((value >> 1) & 0x55555555);
		value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
		value = (value & 0xF0F0F0F) + ((value >> 4) & 0xF0F0F0F);
		value = (value & 0xFF00FF) + ((value >> 8) & 0xFF00FF);
		value = (value & 0xFFFF) + ((value >> 16) & 0xFFFF);
		return value;
	}

	public static int CountSetBits(long value)
	{
		value = (value & 0x5555555555555555L) + ((value >> 1) & 0x5555555555555555L);
		value = (value & 0x3333333333333333L) + ((value >> 2) & 0x3333333333333333L);
		value = (value & 0xF0F0F0F0F0F0F0FL) + ((value >> 4) & 0xF0F0F0F0F0F0F0FL);
		value = (value & 0xFF00FF00FF00FFL) + ((value >> 8) & 0xFF00FF00FF00FFL);
		value = (value & 0xFFFF0000FFFFL) + ((value >> 16) & 0xFFFF0000FFFFL);
		value = (value & 0xFFFFFFFFL) + ((value >> 32) & 0xFFFFFFFFL);
		return (int)value;
	}

	public static byte ReverseBits(byte value)
	{
		// Two multiplies and masks put each bit at its mirrored place, and the multiply by 0x10101
		// merges them; the shift and byte cast keep the result, so 1 becomes 128.
		return (byte)((((value * 2050uL) & 0x22110uL) | ((value * 32800uL) & 0x88440uL)) * 0x10101uL >> 16);
	}
}
