/*
 * Builds a decoding table from per-symbol Huffman code lengths and decodes one symbol at a time
 * from a BufferedStreamReader. The first 512 entries are looked up with 9 peeked bits. Each entry
 * packs symbol << 4 | code length, while a negative entry packs a subtable offset and bit count
 * for codes longer than 9 bits. The static constructor prebuilds the fixed DEFLATE decoders for
 * the 288 literal/length symbols and the 32 distance symbols.
 */
using System;
using LanvoDex.Actions;

internal class HuffmanDecoder
{
	private static int maxBitLength;

	private short[] tree;

	private static HuffmanDecoder fixedLiteralDecoder;

	private static HuffmanDecoder fixedDistanceDecoder;

	static HuffmanDecoder()
	{
		maxBitLength = 15;
		try
		{
			byte[] lengths = new byte[288];
			int index = 0;
			while (index < 144)
			{
				lengths[index++] = 8;
			}
			while (index < 256)
			{
				lengths[index++] = 9;
			}
			while (index < 280)
			{
				lengths[index++] = 7;
			}
			while (index < 288)
			{
				lengths[index++] = 8;
			}
			fixedLiteralDecoder = new HuffmanDecoder(lengths);
			lengths = new byte[32];
			index = 0;
			while (index < 32)
			{
				lengths[index++] = 5;
			}
			fixedDistanceDecoder = new HuffmanDecoder(lengths);
		}
		catch (Exception innerException)
		{
			throw new Exception(PdfNamedAction.b("", 0), innerException);
		}
	}

	public HuffmanDecoder(byte[] codeLengths)
	{
		this.Build(codeLengths);
	}

	private int ComputeCodes(int[] blCount, int[] nextCode, byte[] codeLengths, out int treeSize)
	{
		int code = 0;
		// Codes accumulate left-aligned in 16 bits, and 512 covers the direct table. For each
		// length of 10 or more, every 9-bit prefix spanned adds 1 << (bits - 9) entries. For
		// example, at 10 bits one prefix step of 128 shifted right by 6 adds 2.
		treeSize = 512;
		for (int i = 0; i < codeLengths.Length; i++)
		{
			int length = codeLengths[i];
			if (length > 0)
			{
				blCount[length]++;
			}
		}
		for (int bits = 1; bits <= maxBitLength; bits++)
		{
			nextCode[bits] = code;
			code += blCount[bits] << 16 - bits;
			if (bits >= 10)
			{
				int start = nextCode[bits] & 0x1FF80;
				int end = code & 0x1FF80;
				treeSize += end - start >> 16 - bits;
			}
		}
		return code;
	}

	private short[] BuildTree(int[] blCount, int[] nextCode, byte[] codeLengths, int code, int treeSize)
	{
		short[] result = new short[treeSize];
		int treePointer = 512;
		// Lengths 15 down to 10 are walked back from the final code, writing a subtable pointer
		// for each 9-bit prefix they use. 128 is one such prefix step in the left-aligned code.
		int increment = 128;
		for (int bits = maxBitLength; bits >= 10; bits--)
		{
			int end = code & 0x1FF80;
			code -= blCount[bits] << 16 - bits;
			int start = code & 0x1FF80;
			for (int i = start; i < end; i += increment)
			{
				result[(int)NumericHelper.aecq(i)] = (short)(-treePointer << 4 | bits);
				treePointer += 1 << bits - 9;
			}
		}
		for (int symbol = 0; symbol < codeLengths.Length; symbol++)
		{
			int length = codeLengths[symbol];
			if (length == 0)
			{
				continue;
			}
			code = nextCode[length];
			int reversed = NumericHelper.aecq(code);
			if (length > 9)
			{
				int subTree = result[reversed & 0x1FF];
				int subTreeEnd = 1 << (subTree & 0xF);
				subTree = -(subTree >> 4);
				do
				{
					result[subTree | reversed >> 9] = (short)(symbol << 4 | length);
					reversed += 1 << length;
				}
				while (reversed < subTreeEnd);
			}
			else
			{
				// Short codes fill every direct entry that shares their low bits. For example, a
				// 7-bit code starting below 128 fills 512 / 128 = 4 entries.
				do
				{
					result[reversed] = (short)(symbol << 4 | length);
					reversed += 1 << length;
				}
				while (reversed < 512);
			}
			nextCode[length] = code + (1 << 16 - length);
		}
		return result;
	}

	private void Build(byte[] codeLengths)
	{
		int[] blCount = new int[maxBitLength + 1];
		int[] nextCode = new int[maxBitLength + 1];
		int treeSize;
		int code = this.ComputeCodes(blCount, nextCode, codeLengths, out treeSize);
		tree = this.BuildTree(blCount, nextCode, codeLengths, code, treeSize);
	}

	public int DecodeSymbol(BufferedStreamReader input)
	{
		int lookahead;
		int symbol;
		// A negative 9-bit peek triggers the fallback: the count from input.sjp() is peeked
		// instead. The method returns -1 when the matched code needs a subtable or is longer than
		// those bits.
		if ((lookahead = input.sju(9)) < 0)
		{
			int availixneNex = input.sjp();
			lookahead = input.sju(availixneNex);
			symbol = tree[lookahead];
			if (symbol < 0)
			{
				return -1;
			}
			if ((symbol & 0xF) > availixneNex)
			{
				return -1;
			}
			input.sjp(symbol & 0xF);
			return symbol >> 4;
		}
		symbol = tree[lookahead];
		if (symbol >= 0)
		{
			input.sjp(symbol & 0xF);
			return symbol >> 4;
		}
		int subTree = -(symbol >> 4);
		int subTreeBits = symbol & 0xF;
		if ((lookahead = input.sju(subTreeBits)) >= 0)
		{
			symbol = tree[subTree | (lookahead >> 9)];
			input.sjp(symbol & 0xF);
			return symbol >> 4;
		}
		int remainingBits = input.sjp();
		lookahead = input.sju(remainingBits);
		symbol = tree[subTree | (lookahead >> 9)];
		if ((symbol & 0xF) > remainingBits)
		{
			return -1;
		}
		input.sjp(symbol & 0xF);
		return symbol >> 4;
	}

	public static HuffmanDecoder FixedLiteralDecoder
	{
		get
		{
			return fixedLiteralDecoder;
		}
	}

	public static HuffmanDecoder FixedDistanceDecoder
	{
		get
		{
			return fixedDistanceDecoder;
		}
	}
}
