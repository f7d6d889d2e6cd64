/*
 * Abstract base for JPEG Huffman entropy passes. Subclasses implement the start, per-MCU and
 * finish steps, and this class supplies the table arithmetic. BuildDerivedTable reads the DC (ftn)
 * or AC (fto) table in DecoderContext and assigns canonical codes, giving per-symbol code and
 * length arrays. GenerateOptimalTable builds code lengths from symbol frequencies, limits them to
 * 16 bits and writes the counts and symbol order back into a table. Errors are reported through
 * DecoderContext.ebj with a J_MESSAGE_CODE.
 */
using System;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal abstract class HuffmanDecoderBase
{
	protected static int MaxTableCount = 10;

	/// <summary>
	/// Upper bound for code lengths during tree building, before they are cut down to 16.
	/// </summary>
	private static int MaxCodeLength = 32;

	protected JpegDecoderContext DecoderContext;

	public abstract void StartPass(bool gatherStatistics);

	public abstract bool ProcessMcu(ComponentSpec[][] mcuData);

	public abstract void FinishPass();

	protected void BuildDerivedTable(bool isDc, int tableIndex, ref HuffmanTable table)
	{
		if (tableIndex < 0 || tableIndex >= 4)
		{
			DecoderContext.ebj(J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tableIndex });
		}
		HuffmanCodeTable codeTable = isDc ? DecoderContext.ftn[tableIndex] : DecoderContext.fto[tableIndex];
		if (codeTable == null)
		{
			DecoderContext.ebj(J_MESSAGE_CODE.JERR_NO_HUFF_TABLE, new object[] { tableIndex });
		}
		if (table == null)
		{
			table = new HuffmanTable();
		}
		int count = 0;
		// Holds one length per symbol in table order, plus room for the zero terminator after 256
		// symbols.
		char[] sizes = new char[257];
		for (int length = 1; length <= 16; length++)
		{
			int symbols = codeTable.aaxg()[length];
			if (symbols < 0 || count + symbols > 256)
			{
				DecoderContext.ebj(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
			}
			while (symbols-- != 0)
			{
				sizes[count++] = (char)length;
			}
		}
		sizes[count] = '\0';
		int lastCount = count;
		int code = 0;
		int size = sizes[0];
		count = 0;
		int[] codes = new int[257];
		// Canonical assignment: codes of one length are consecutive, and the code is shifted left
		// at each new length. For example, one length-2 and two length-3 symbols get 00, 010 and
		// 011.
		while (sizes[count] != 0)
		{
			while (sizes[count] == size)
			{
				codes[count++] = code;
				code++;
			}
			// If the counter reaches 2^size, the lengths ask for more codes than that many bits
			// can hold.
			if (code >= 1 << size)
			{
				DecoderContext.ebj(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
			}
			code <<= 1;
			size++;
		}
		// Clearing the lengths makes a nonzero length below mean a symbol was listed twice.
		Array.Clear(table.CodeLengths, 0, table.CodeLengths.Length);
		// DC symbols are the values 0–15, while AC symbols use the full byte range.
		int maxSymbol = isDc ? 15 : 255;
		for (count = 0; count < lastCount; count++)
		{
			int symbol = codeTable.aaxh()[count];
			if (symbol < 0 || symbol > maxSymbol || table.CodeLengths[symbol] != 0)
			{
				DecoderContext.ebj(J_MESSAGE_CODE.JERR_BAD_HUFF_TABLE);
			}
			table.Codes[symbol] = codes[count];
			table.CodeLengths[symbol] = sizes[count];
		}
	}

	protected void GenerateOptimalTable(HuffmanCodeTable table, long[] frequencies)
	{
		byte[] bits = new byte[MaxCodeLength + 1];
		int[] codeSizes = new int[257];
		int[] others = new int[257];
		for (int i = 0; i < 257; i++)
		{
			others[i] = -1;
		}
		// Pseudo-symbol 256 with count 1 takes one of the longest codes. It is removed again
		// below, so no real symbol gets the all-ones code of that length.
		frequencies[256] = 1L;
		while (true)
		{
			int first = -1;
			long smallest = 1000000000L;
			for (int i = 0; i <= 256; i++)
			{
				// The <= test sends ties to the higher index. The frequencies array is consumed,
				// leaving one nonzero entry when the loop ends.
				if (frequencies[i] != 0 && frequencies[i] <= smallest)
				{
					smallest = frequencies[i];
					first = i;
				}
			}
			int second = -1;
			smallest = 1000000000L;
			for (int i = 0; i <= 256; i++)
			{
				if (frequencies[i] != 0 && frequencies[i] <= smallest && i != first)
				{
					smallest = frequencies[i];
					second = i;
				}
			}
			if (second < 0)
			{
				break;
			}
			// The first node absorbs the second. Every symbol on both chains goes one level
			// deeper, and the second chain is appended to the first.
			frequencies[first] += frequencies[second];
			frequencies[second] = 0L;
			codeSizes[first]++;
			while (others[first] >= 0)
			{
				first = others[first];
				codeSizes[first]++;
			}
			others[first] = second;
			codeSizes[second]++;
			while (others[second] >= 0)
			{
				second = others[second];
				codeSizes[second]++;
			}
		}
		for (int i = 0; i <= 256; i++)
		{
			if (codeSizes[i] != 0)
			{
				if (codeSizes[i] > MaxCodeLength)
				{
					DecoderContext.ebj(J_MESSAGE_CODE.JERR_HUFF_CLEN_OVERFLOW);
				}
				bits[codeSizes[i]]++;
			}
		}
		int length = MaxCodeLength;
		for (; length > 16; length--)
		{
			while (bits[length] > 0)
			{
				// Takes two codes at this length, gives one to length-1, and splits a shorter code
				// into two. For example, bits[17]=2 and bits[15]=1 become bits[16]=3 with the same
				// total.
				int shorter = length - 2;
				while (bits[shorter] == 0)
				{
					shorter--;
				}
				bits[length] -= 2;
				bits[length - 1]++;
				bits[shorter + 1] += 2;
				bits[shorter]--;
			}
		}
		while (bits[length] == 0)
		{
			length--;
		}
		// Drops pseudo-symbol 256 from the longest length in use.
		bits[length]--;
		Buffer.BlockCopy(bits, 0, table.aaxg(), 0, table.aaxg().Length);
		int position = 0;
		for (int codeLength = 1; codeLength <= MaxCodeLength; codeLength++)
		{
			// Orders symbols by code length, then by value. The bound of 255 leaves out the
			// pseudo-symbol.
			for (int symbol = 0; symbol <= 255; symbol++)
			{
				if (codeSizes[symbol] == codeLength)
				{
					table.aaxh()[position] = (byte)symbol;
					position++;
				}
			}
		}
		table.aaxi(false);
	}

	protected class HuffmanTable
	{
		public int[] Codes = new int[256];

		/// <summary>
		/// A length of 0 marks a symbol with no code.
		/// </summary>
		public char[] CodeLengths = new char[256];
	}
}
