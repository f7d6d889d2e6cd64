/*
 * Builds lookup tables for canonical Huffman codes from per-symbol code lengths, and decodes one
 * symbol at a time from an Inflater's bit buffer. Build calls CountCodes to count lengths and size
 * the array, then BuildTree fills a 512-entry primary table indexed by 9 peeked bits, with
 * subtables behind it for codes of 10 to 15 bits. An entry holds symbol<<4 | length, or for a
 * subtable link -(offset)<<4 | the longest length there. The static constructor builds the fixed
 * deflate literal and distance tables once, for all callers.
 */
using System;
using LanvoDex.Actions;

internal class HuffmanTree
{
	private static int maxBitLength;
	private short[] tree;
	private static HuffmanTree fixedLiteralTree;
	private static HuffmanTree fixedDistanceTree;

	/// <summary>
	/// These are the fixed deflate lengths: literals 0-143 take 8 bits, 144-255 take 9, 256-279
	/// take 7 and 280-287 take 8, and all 32 distance codes take 5.
	/// </summary>
	static HuffmanTree()
	{
		maxBitLength = 15;
		try
		{
			byte[] lengths = new byte[288];
			int i = 0;
			while (i < 144)
			{
				lengths[i++] = 8;
			}
			while (i < 256)
			{
				lengths[i++] = 9;
			}
			while (i < 280)
			{
				lengths[i++] = 7;
			}
			while (i < 288)
			{
				lengths[i++] = 8;
			}
			fixedLiteralTree = new HuffmanTree(lengths);
			lengths = new byte[32];
			i = 0;
			while (i < 32)
			{
				lengths[i++] = 5;
			}
			fixedDistanceTree = new HuffmanTree(lengths);
		}
		catch (Exception innerException)
		{
			throw new Exception(PdfNamedAction.b("誇欸歀欼歸殸㰇", 3), innerException);
		}
	}

	public HuffmanTree(byte[] codeLengths)
	{
		Build(codeLengths);
	}

	/// <summary>
	/// Assigns canonical first codes left-justified in 16 bits, so a length-n code steps by
	/// 1&lt;&lt;(16-n). Each 9-bit prefix used by codes of 10 or more bits adds 1&lt;&lt;(bits-9)
	/// subtable slots; for example, one 10-bit prefix adds 2.
	/// </summary>
	private int CountCodes(int[] blCount, int[] nextCode, byte[] codeLengths, out int treeSize)
	{
		int code = 0;
		treeSize = 512;
		for (int i = 0; i < codeLengths.Length; i++)
		{
			int bits = codeLengths[i];
			if (bits > 0)
			{
				blCount[bits]++;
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
				treeSize = treeSize + (end - start >> 16 - bits);
			}
		}
		return code;
	}

	private short[] BuildTree(int[] blCount, int[] nextCode, byte[] codeLengths, int code, int treeSize)
	{
		short[] result = new short[treeSize];
		int treePointer = 512;
		int increment = 128;
		// Going from the longest length down gives each shared 9-bit prefix one link, sized for
		// its longest code.
		for (int bits = maxBitLength; bits >= 10; bits--)
		{
			int start = code & 0x1FF80;
			code -= blCount[bits] << 16 - bits;
			int end = code & 0x1FF80;
			for (int i = end; i < start; i += increment)
			{
				result[DeflateTables.aonw(i)] = (short)(-treePointer << 4 | bits);
				treePointer += 1 << bits - 9;
			}
		}
		for (int symbol = 0; symbol < codeLengths.Length; symbol++)
		{
			int bits = codeLengths[symbol];
			if (bits == 0)
			{
				continue;
			}
			code = nextCode[bits];
			int reversed = DeflateTables.aonw(code);
			if (bits > 9)
			{
				int subTree = result[reversed & 511];
				int subTreeEnd = 1 << (subTree & 15);
				subTree = -(subTree >> 4);
				// Fills every subtable slot whose index matches this code's remaining bits,
				// stepping by 1<<bits.
				do
				{
					result[subTree | reversed >> 9] = (short)(symbol << 4 | bits);
					reversed += 1 << bits;
				}
				while (reversed < subTreeEnd);
			}
			else
			{
				// A short code is repeated in every primary entry that ends in it, so an 8-bit
				// code lands in two of the 512.
				do
				{
					result[reversed] = (short)(symbol << 4 | bits);
					reversed += 1 << bits;
				}
				while (reversed < 512);
			}
			nextCode[bits] = code + (1 << 16 - bits);
		}
		return result;
	}

	private void Build(byte[] codeLengths)
	{
		int[] blCount = new int[maxBitLength + 1];
		int[] nextCode = new int[maxBitLength + 1];
		int treeSize;
		int code = CountCodes(blCount, nextCode, codeLengths, out treeSize);
		tree = BuildTree(blCount, nextCode, codeLengths, code, treeSize);
	}

	public int DecodeSymbol(Inflater input)
	{
		int lookahead;
		int symbol;
		if ((lookahead = input.PeekBits(9)) >= 0)
		{
			symbol = tree[lookahead];
			if (symbol >= 0)
			{
				input.SkipBits(symbol & 0xF);
				return symbol >> 4;
			}
			int subTree = -(symbol >> 4);
			int bits = symbol & 0xF;
			if ((lookahead = input.PeekBits(bits)) >= 0)
			{
				symbol = tree[subTree | lookahead >> 9];
				input.SkipBits(symbol & 0xF);
				return symbol >> 4;
			}
			// Fewer bits than the subtable's length are buffered, so the lookup uses what remains
			// and returns -1 if the code needs more bits than that.
			int available = input.BufferedBits();
			lookahead = input.PeekBits(available);
			symbol = tree[subTree | lookahead >> 9];
			if ((symbol & 0xF) > available)
			{
				return -1;
			}
			input.SkipBits(symbol & 0xF);
			return symbol >> 4;
		}
		int availixneNex = input.BufferedBits();
		lookahead = input.PeekBits(availixneNex);
		symbol = tree[lookahead];
		if (symbol < 0)
		{
			return -1;
		}
		if ((symbol & 0xF) > availixneNex)
		{
			return -1;
		}
		input.SkipBits(symbol & 0xF);
		return symbol >> 4;
	}

	public static HuffmanTree GetFixedLiteralTable()
	{
		return fixedLiteralTree;
	}

	public static HuffmanTree GetFixedDistanceTable()
	{
		return fixedDistanceTree;
	}
}
