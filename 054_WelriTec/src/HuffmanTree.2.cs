/*
 * Decodes Deflate-style Huffman codes from per-symbol code lengths, reading one symbol at a time
 * from a DeflateReader. Build runs in two steps. BuildCodes counts the codes of each length, gives
 * each length its first code left-aligned in 16 bits, and sizes the table. BuildTable then fills a
 * 512-entry first level, indexed by 9 lookahead bits, and adds second-level blocks for codes
 * longer than 9 bits. Each entry holds a code length in its low 4 bits; the bits above hold either
 * a symbol or a negated subtree offset. Two shared static instances hold the fixed literal/length
 * and distance codes.
 */
using System;

internal class HuffmanTree
{
	private static int maxBits;

	private short[] table;

	private static HuffmanTree literalTree;

	private static HuffmanTree distanceTree;

	static HuffmanTree()
	{
		maxBits = 15;
		try
		{
			// Fixed literal/length code lengths: symbols 0–143 get 8 bits, 144–255 get 9, 256–279
			// get 7, and 280–287 get 8.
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
			literalTree = new HuffmanTree(lengths);
			lengths = new byte[32];
			i = 0;
			while (i < 32)
			{
				lengths[i++] = 5;
			}
			distanceTree = new HuffmanTree(lengths);
		}
		catch (Exception ex)
		{
			throw new Exception(WelriTec.BookmarkStart.b("", 16), ex);
		}
	}

	public HuffmanTree(byte[] lengths)
	{
		Build(lengths);
	}

	/// <summary>
	/// For the fixed literal lengths: nextCode[7]=0 and code becomes 24&lt;&lt;9=12288;
	/// nextCode[8]=12288 and code becomes 12288+(152&lt;&lt;8)=51200; nextCode[9]=51200 and code
	/// becomes 51200+(112&lt;&lt;7)=65536, a complete code. No length reaches 10, so tableSize
	/// stays at 512.
	/// </summary>
	private int BuildCodes(int[] counts, int[] nextCode, byte[] lengths, out int tableSize)
	{
		int code = 0;
		tableSize = 512;
		for (int i = 0; i < lengths.Length; i++)
		{
			int length = lengths[i];
			if (length > 0)
			{
				counts[length]++;
			}
		}
		for (int bits = 1; bits <= maxBits; bits++)
		{
			nextCode[bits] = code;
			code += counts[bits] << (16 - bits);
			if (bits >= 10)
			{
				// The mask keeps the 9-bit prefix, plus bit 16 for a running total of 65536. Each
				// distinct prefix covered by codes of this length adds a block of 1 << (bits - 9)
				// entries.
				int start = nextCode[bits] & 0x1FF80;
				int end = code & 0x1FF80;
				tableSize += (end - start) >> (16 - bits);
			}
		}
		return code;
	}

	private short[] BuildTable(int[] counts, int[] nextCode, byte[] lengths, int code, int tableSize)
	{
		short[] result = new short[tableSize];
		int subtreeIndex = 512;
		int increment = 128;
		// Walks lengths from longest to 10, undoing the sums from BuildCodes to recover each
		// length's range. Steps of 128 move one 9-bit prefix at a time.
		for (int bits = maxBits; bits >= 10; bits--)
		{
			int end = code & 0x1FF80;
			code -= counts[bits] << (16 - bits);
			int start = code & 0x1FF80;
			for (int i = start; i < end; i += increment)
			{
				result[BitReverser.afei(i)] = (short)(-subtreeIndex << 4 | bits);
				subtreeIndex += 1 << (bits - 9);
			}
		}
		for (int symbol = 0; symbol < lengths.Length; symbol++)
		{
			int bits = lengths[symbol];
			if (bits == 0)
			{
				continue;
			}
			code = nextCode[bits];
			int reversed = BitReverser.afei(code);
			if (bits <= 9)
			{
				do
				{
					// A code of 9 bits or fewer ignores the remaining lookahead bits, so every
					// slot reached by stepping 1 << bits below 512 gets the same entry.
					result[reversed] = (short)(symbol << 4 | bits);
					reversed += 1 << bits;
				}
				while (reversed < 512);
			}
			else
			{
				// The first-level pointer's low 4 bits give its subtree's code length, which
				// bounds the fill loop.
				int entry = result[reversed & 511];
				int limit = 1 << (entry & 15);
				entry = -(entry >> 4);
				do
				{
					result[entry | reversed >> 9] = (short)(symbol << 4 | bits);
					reversed += 1 << bits;
				}
				while (reversed < limit);
			}
			// Each symbol of a given length takes the next consecutive code.
			nextCode[bits] = code + (1 << (16 - bits));
		}
		return result;
	}

	private void Build(byte[] lengths)
	{
		int[] counts = new int[maxBits + 1];
		int[] nextCode = new int[maxBits + 1];
		int tableSize;
		int code = BuildCodes(counts, nextCode, lengths, out tableSize);
		table = BuildTable(counts, nextCode, lengths, code, tableSize);
	}

	/// <summary>
	/// Returns -1 when the remaining input has fewer bits than the matched code needs.
	/// </summary>
	public int ReadSymbol(DeflateReader input)
	{
		int lookahead;
		int symbol;
		int available;
		if ((lookahead = input.afja(9)) >= 0)
		{
			symbol = table[lookahead];
			if (symbol >= 0)
			{
				input.afiy(symbol & 15);
				return symbol >> 4;
			}
			int subtree = -(symbol >> 4);
			int bitLength = symbol & 15;
			if ((lookahead = input.afja(bitLength)) >= 0)
			{
				symbol = table[subtree | lookahead >> 9];
				input.afiy(symbol & 15);
				return symbol >> 4;
			}
			// Near the end of input, only the bits that remain are peeked, and a match is accepted
			// only if its length fits in them.
			available = input.afiv();
			lookahead = input.afja(available);
			symbol = table[subtree | lookahead >> 9];
			if ((symbol & 15) > available)
			{
				return -1;
			}
			input.afiy(symbol & 15);
			return symbol >> 4;
		}
		available = input.afiv();
		lookahead = input.afja(available);
		symbol = table[lookahead];
		if (symbol < 0 || (symbol & 15) > available)
		{
			return -1;
		}
		input.afiy(symbol & 15);
		return symbol >> 4;
	}

	public static HuffmanTree GetLiteralTree()
	{
		return literalTree;
	}

	public static HuffmanTree GetDistanceTree()
	{
		return distanceTree;
	}
}
