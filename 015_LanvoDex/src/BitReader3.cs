/// <summary>
/// Reads a byte array one bit at a time, highest bit first, and also byte by byte. ReadBit steps
/// BytePosition back until all eight bits of a byte are used, so bit and byte reads share one
/// position. Reads past the end give zero.
/// </summary>
internal class BitReader3
{
	private byte[] data;

	internal int BytePosition;

	private int bitIndex = 7;

	internal BitReader3(byte[] buffer)
	{
		data = buffer;
	}

	internal short ReadByte()
	{
		if (BytePosition >= data.Length)
		{
			return 0;
		}
		return (short)(data[BytePosition++] & 0xFF);
	}

	internal void ReadShorts(short[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			if (BytePosition < data.Length)
			{
				values[i] = (short)(data[BytePosition++] & 0xFF);
			}
		}
	}

	internal int ReadBit()
	{
		int start = BytePosition;
		short value = ReadByte();
		short mask = (short)(1 << bitIndex);
		int result = (value & mask) >> bitIndex;
		bitIndex--;
		if (bitIndex != -1)
		{
			// Undoes the advance made by ReadByte, unless it ran past the end and did not advance.
			SkipBytes(start - BytePosition);
		}
		else
		{
			bitIndex = 7;
		}
		return result;
	}

	internal int ReadBits(int count)
	{
		int result = 0;
		for (int i = 0; i < count; i++)
		{
			result = (result << 1) | ReadBit();
		}
		return result;
	}

	internal void SkipBytes(int count)
	{
		BytePosition += count;
	}

	internal void AlignToByte()
	{
		if (bitIndex != 7)
		{
			// With bitIndex 4, this reads the 5 remaining bits so that the next read starts on a
			// new byte.
			ReadBits(bitIndex + 1);
		}
	}

	internal bool IsNearEnd()
	{
		if (BytePosition != data.Length)
		{
			return data.Length - BytePosition < 11;
		}
		return true;
	}
}
