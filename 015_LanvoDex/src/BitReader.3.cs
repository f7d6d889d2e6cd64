/*
 * Reads single bits from a stream one byte at a time, tracking a position from 0 to 7 within the
 * byte last read. ReadBits builds multi-bit values from repeated ReadBit calls, with the first bit
 * read as the highest bit, and accepts only the most-significant-bit-first order.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class BitReader
{
	private const int BitsPerByte = 8;

	private readonly BinaryReader reader;

	private readonly bool mostSignificantBitFirst;

	private byte currentByte;

	private int bitPosition;

	public BitReader(Stream stream, bool msbFirst)
	{
		reader = new BinaryReader(stream);
		currentByte = 0;
		bitPosition = 0;
		mostSignificantBitFirst = msbFirst;
	}

	public bool ReadBit()
	{
		// A new byte is fetched only at position 0, so eight consecutive calls share one byte; at
		// end of stream BinaryReader.ReadByte throws.
		if (bitPosition == 0)
		{
			currentByte = reader.ReadByte();
		}
		bool result = IsCurrentBitSet();
		bitPosition++;
		if (bitPosition == 8)
		{
			bitPosition = 0;
		}
		return result;
	}

	public long ReadBits(int count)
	{
		if (!mostSignificantBitFirst)
		{
			throw new NotSupportedException(PdfNamedAction.b("胄짼ண댮ᜰ첲⼴ܶ뤸蜺堼伾뼀謂⇄ञ准퀈埊ࠌऎ", 3));
		}
		if (count < 0 || count > 63)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("胄짼ண댮ᜰ첲⼴ܶ뿸", 3));
		}
		if (count == 0)
		{
			return 0L;
		}
		long result = 0L;
		// Example: count 3 with bits 1, 0, 1 adds masks 4 and 1, giving 5.
		long mask = 1L << (count - 1);
		for (int i = 0; i < count; i++)
		{
			if (ReadBit())
			{
				result += mask;
			}
			mask >>= 1;
		}
		return result;
	}

	private bool IsCurrentBitSet()
	{
		return UnitConverter.qid(currentByte, CurrentMask());
	}

	private static long GetMask(int shift, int width, bool msbFirst)
	{
		// Example: shift 3, width 8 gives 0x80 >> 3 = 0x10 when msbFirst, else 1 << 3 = 0x08.
		long mask = ((!msbFirst) ? 1 : (1 << width - 1));
		for (int i = 0; i < shift; i++)
		{
			mask = ((!msbFirst) ? (mask << 1) : (mask >> 1));
		}
		return mask;
	}

	private byte CurrentMask()
	{
		return (byte)GetMask(bitPosition, 8, mostSignificantBitFirst);
	}
}
