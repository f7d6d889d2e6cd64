/// <summary>
/// Reads bytes whole or bit by bit, most significant bit first: position names the current byte,
/// bitIndex the next bit in it, and reads past the end give zero.
/// </summary>
internal class BitReader
{
	private byte[] data;

	private int bitIndex = 7;

	internal int position;

	internal BitReader(byte[] data)
	{
		this.data = data;
	}

	internal short ReadByte()
	{
		if (position < data.Length)
		{
			return (short)(data[position++] & 0xFF);
		}
		return 0;
	}

	internal void FillBuffer(short[] buffer)
	{
		for (int i = 0; i < buffer.Length; i++)
		{
			if (position < data.Length)
			{
				buffer[i] = (short)(data[position++] & 0xFF);
			}
		}
	}

	internal int ReadBit()
	{
		int start = position;
		short value = ReadByte();
		short mask = (short)(1 << bitIndex);
		int result = (value & mask) >> bitIndex;
		bitIndex--;
		if (bitIndex != -1)
		{
			// Steps back onto the same byte until all eight of its bits are used; Skip gets -1, or
			// 0 at the end, where ReadByte did not advance.
			Skip(start - position);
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

	internal void Skip(int count)
	{
		position += count;
	}

	internal void AlignToByte()
	{
		if (bitIndex != 7)
		{
			ReadBits(bitIndex + 1);
		}
	}

	internal bool IsNearEnd()
	{
		return position == data.Length || (data.Length - position < 11);
	}
}
