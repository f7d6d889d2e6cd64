/// <summary>
/// Packs four or two short values into a big-endian integer and shifts values, left when direction
/// is 0 and right otherwise, then masks the result.
/// </summary>
internal class ByteConverter
{
	public const int Zero = 0;

	public const int One = 1;

	public int ToInt32(short[] values)
	{
		return values[0] << 24 | values[1] << 16 | values[2] << 8 | values[3];
	}

	public int ToInt16(short[] values)
	{
		return values[0] << 8 | values[1];
	}

	public long ShiftLong(long value, int shift, int direction)
	{
		if (direction == 0)
		{
			value <<= shift;
		}
		else
		{
			value >>= shift;
		}
		long mask = 4294967295L;
		return value & mask;
	}

	public int ShiftInt(int value, int shift, int direction)
	{
		if (direction == 0)
		{
			value <<= shift;
		}
		else
		{
			value >>= shift;
		}
		// Keeps only the low 8 bits: ShiftInt(0x1234, 4, 0) returns 0x40.
		int mask = 255;
		return value & mask;
	}
}
