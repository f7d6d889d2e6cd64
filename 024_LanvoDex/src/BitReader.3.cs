/// <summary>
/// Packs big-endian integers from short arrays holding one byte per element, and shifts a value
/// left when direction is 0 or right otherwise, then masks the result to 32 or 8 bits.
/// </summary>
internal class BitReader
{
	public const int ModeZero = 0;

	public const int ModeOne = 1;

	public int ReadInt32BigEndian(short[] bytes)
	{
		return bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3];
	}

	public int ReadInt16BigEndian(short[] bytes)
	{
		return bytes[0] << 8 | bytes[1];
	}

	public long ShiftMasked32(long value, int shift, int direction)
	{
		if (direction == 0)
		{
			value <<= shift;
		}
		else
		{
			value >>= shift;
		}
		// Keeps only the low 32 bits, so shifting 0xFFFFFFFF left by 4 yields 0xFFFFFFF0.
		long mask = 4294967295L;
		return value & mask;
	}

	public int ShiftMasked8(int value, int shift, int direction)
	{
		if (direction == 0)
		{
			value <<= shift;
		}
		else
		{
			value >>= shift;
		}
		int mask = 255;
		return value & mask;
	}
}
