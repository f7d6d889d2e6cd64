/*
 * Reads a stream one bit at a time, keeping one byte buffered and stepping through its eight bits
 * in the order chosen at construction. ReadBits builds a number from repeated ReadBit calls.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal class BitReader
{
	private const int BitsPerByte = 8;

	private readonly BinaryReader reader;

	private readonly bool mostSignificantFirst;

	private byte currentByte;

	private int bitPosition;

	public BitReader(Stream stream, bool mostSignificantFirst)
	{
		reader = new BinaryReader(stream);
		currentByte = 0;
		bitPosition = 0;
		this.mostSignificantFirst = mostSignificantFirst;
	}

	public bool ReadBit()
	{
		// A new byte is fetched only when the previous one is used up, so reading past the end of
		// the stream throws EndOfStreamException from BinaryReader.
		if (bitPosition == 0)
		{
			currentByte = reader.ReadByte();
		}
		bool bit = IsCurrentBitSet();
		bitPosition++;
		if (bitPosition == BitsPerByte)
		{
			bitPosition = 0;
		}
		return bit;
	}

	public long ReadBits(int count)
	{
		if (!mostSignificantFirst)
		{
			throw new NotSupportedException(PdfNamedAction.DecryptString("誔誖識誚誜趞誠解誢誤誦誨說説誮誰課", 13));
		}
		// Capping at 63 bits keeps the top mask at most 1L << 62, so the result stays
		// non-negative.
		if (count < 0 || count > 63)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("誔誖識誚誜趞誠解誢誤誦誨說説誮誰課", 13));
		}
		if (count == 0)
		{
			return 0L;
		}
		long result = 0L;
		long mask = 1L << (count - 1);
		for (int i = 0; i < count; i++)
		{
			// Bits fill the result from the top down: for the byte 0xB0 and a count of 3, the bits
			// 1, 0, 1 add 4 and 1, giving 5.
			result += ReadBit() ? mask : 0L;
			mask >>= 1;
		}
		return result;
	}

	private bool IsCurrentBitSet()
	{
		return BitZalnenor.HasAnyBit(currentByte, GetCurrentMask());
	}

	private static long GetMask(int position, int width, bool mostSignificantFirst)
	{
		long mask = mostSignificantFirst ? (1 << (width - 1)) : 1;
		for (int i = 0; i < position; i++)
		{
			mask = mostSignificantFirst ? (mask >> 1) : (mask << 1);
		}
		return mask;
	}

	private byte GetCurrentMask()
	{
		return (byte)GetMask(bitPosition, BitsPerByte, mostSignificantFirst);
	}
}
