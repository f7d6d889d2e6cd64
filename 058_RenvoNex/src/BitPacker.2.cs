/// <summary>
/// Holds bytes expanded to one bit per byte and packs them back.
/// </summary>
internal class BitPacker
{
	private readonly BitCodec _codec;
	private readonly byte[] _data;

	internal BitPacker(byte[] source, BitCodec codec)
	{
		_codec = codec;
		_data = ToBits(source);
	}

	/// <summary>
	/// Gets the expanded bits.
	/// </summary>
	public byte[] Data
	{
		get
		{
			return _data;
		}
	}

	internal BitCodec Codec
	{
		get
		{
			return _codec;
		}
	}

	/// <summary>
	/// Packs the bits back into bytes.
	/// </summary>
	public byte[] Pack()
	{
		return FromBits(_data);
	}

	private byte[] ToBits(byte[] source)
	{
		byte[] bits = new byte[source.Length * 8];
		for (int index = 0; index < source.Length; index++)
		{
			byte position = 0;
			// Walks from the high bit down, so bits are stored most significant first; 0xA0
			// expands to 1,0,1,0,0,0,0,0.
			for (int mask = 128; mask > 0; mask /= 2)
			{
				if ((source[index] & mask) == 0)
					bits[index * 8 + position] = 0;
				else
					bits[index * 8 + position] = 1;

				position++;
			}
		}

		return bits;
	}

	private byte[] FromBits(byte[] bits)
	{
		int length = bits.Length / 8;
		// A trailing partial group still gets a byte, its unused low bits left 0; 10 bits give 2
		// bytes.
		if (bits.Length % 8 != 0)
			length++;

		byte[] result = new byte[length];
		int byteIndex = 0;
		int bitIndex = 0;
		for (int index = 0; index < bits.Length; index++)
		{
			// Only an exact 1 sets a bit; any other value counts as 0.
			if (bits[index] == 1)
				result[byteIndex] |= (byte)(1 << 7 - bitIndex);

			bitIndex++;
			if (bitIndex == 8)
			{
				bitIndex = 0;
				byteIndex++;
			}
		}

		return result;
	}
}
