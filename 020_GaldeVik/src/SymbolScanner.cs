/*
 * Finds groups of numeric symbols in the document's current run row and records each group as an
 * item. CountSymbols calls FindSymbol repeatedly. FindSymbol slides along the row, testing for a
 * start guard and a quiet zone, and passes each candidate to DecodeSymbol. DecodeSymbol reads
 * four-width groups, turns each into a table index with LookupSymbol, and maps that index to a
 * character. ToDigits then converts the characters to ASCII digits.
 */
using System;
using System.Text;

internal class SymbolScanner
{
	private const int MinRunCount = 13;

	private const int MaxRunCount = 32;

	internal static int CountSymbols(Document2 document)
	{
		int count = 0;
		int start = 0;
		BarcodeItem item = null;
		// Each search resumes one run past the previous item's span, so found items never overlap,
		// and the loop ends when no further match exists.
		while ((item = FindSymbol(document, start)) != null)
		{
			start = item.Span + 1;
			document.AddItem(item);
			count++;
		}
		return count;
	}

	private static BarcodeItem FindSymbol(Document2 document, int start)
	{
		int row = document.GetRowIndex();
		RunList runs = document.GetRow(row);
		while (start + 13 <= runs.Count)
		{
			int quietZone = runs.Get(start);
			int firstBar = runs.Get(start + 1);
			int firstSpace = runs.Get(start + 2);
			int guardBar = runs.Get(start + 3);
			// Example: a first bar of 2 and a space of 2 give a unit of 2, so the guard bar must
			// be within 0.6 of 4 and the leading run wider than 12.
			float module = (firstBar + firstSpace) / 2f;
			if (Math.Abs(guardBar - 2f * module) < module * 0.3 && quietZone > module * 6f)
			{
				BarcodeItem item = DecodeSymbol(start, runs);
				if (item != null)
				{
					return item;
				}
			}
			start++;
		}
		return null;
	}

	private static BarcodeItem DecodeSymbol(int start, RunList runs)
	{
		int index = start;
		if (13 + index - 1 > runs.Count)
		{
			return null;
		}
		int quietZone = runs.Get(index);
		index++;
		IntList2 widths = new IntList2();
		while (index < runs.Count && widths.Count <= MaxRunCount)
		{
			widths.Add(runs.Get(index));
			index++;
		}
		if (widths.Count < 13)
		{
			return null;
		}
		// The three guard widths cover four units (one, one and two), hence the divisor; widths 2,
		// 2 and 4 give a unit of 2.
		float module = (widths.Get(0) + widths.Get(1) + widths.Get(2)) / 4f;
		if (quietZone < module * 6f)
		{
			return null;
		}
		int offset = 3;
		StringBuilder symbols = new StringBuilder();
		while (true)
		{
			int symbol = LookupSymbol(ServiceLocator.GetTableSaver().GetLeftData('\u0080'), widths, offset, 4, module);
			if (symbol < 0)
			{
				return null;
			}
			symbols.Append((char)ServiceLocator.GetTableSaver().GetRightData('\u0080').Get(symbol));
			offset += 4;
			// A group ends after two symbols if the following width exceeds six units; otherwise
			// it must reach five symbols.
			if (symbols.Length == 2 && widths.Get(offset) > module * 6f)
			{
				return new BarcodeItem(ToDigits(symbols), start + 1, start + offset, '\u0080', '\u0081', EncodingMode.Supplement);
			}
			if (symbols.Length == 5)
			{
				if (offset + 1 > widths.Count)
				{
					return null;
				}
				if (!(widths.Get(offset) > module * 6f))
				{
					return null;
				}
				return new BarcodeItem(ToDigits(symbols), start + 1, start + offset, '\u0080', '\u0081', EncodingMode.Supplement);
			}
			if (offset + 6 >= widths.Count)
			{
				return null;
			}
			// Between symbols there must be a one-unit space and a one-unit bar, each within 30
			// percent.
			int separatorSpace = widths.Get(offset);
			offset++;
			int separatorBar = widths.Get(offset);
			if (Math.Abs(separatorSpace - module) > 0.3 * module)
			{
				return null;
			}
			if (Math.Abs(separatorBar - module) > 0.3 * module)
			{
				return null;
			}
			offset++;
		}
	}

	private static char[] ToDigits(StringBuilder symbols)
	{
		StringBuilder digits = new StringBuilder();
		for (int i = 0; i < symbols.Length; i++)
		{
			char c = symbols[i];
			// Table characters 0 to 9, 10 to 19, and 20 upward all become digits by subtracting 0,
			// 10 or 20; for example, 13 becomes '3'.
			if (c < '\n')
			{
				digits.Append((char)(48 + c));
			}
			else if (c < 20)
			{
				digits.Append((char)(48 + c - 10));
			}
			else
			{
				digits.Append((char)(48 + c - 20));
			}
		}
		return digits.ToString().ToCharArray();
	}

	private static int LookupSymbol(RunList hashes, IntList2 widths, int start, int length, float module)
	{
		StringBuilder pattern = new StringBuilder();
		int i = start;
		while (i < start + length && i < widths.Count)
		{
			int width = widths.Get(i);
			// Each width is rounded to a whole unit count and stored as a character offset from
			// 113; width 5 with unit 2 gives 3, so the character is 116.
			int modules = (int)(width / module + 0.5);
			pattern.Append((char)(113 + modules));
			i++;
		}
		if (pattern.Length <= 0)
		{
			return -1;
		}
		char[] array = pattern.ToString().ToCharArray();
		int hash = 0;
		byte[] bytes = Encoding.Unicode.GetBytes(array);
		// The byte buffer is doubled and zero-filled so the four-byte reads below can run past the
		// end of the pattern.
		byte[] padded = new byte[bytes.Length * 2];
		Array.Copy(bytes, padded, bytes.Length);
		bytes = padded;
		int offset = 0;
		int hash1 = 352654597;
		int hash2 = hash1;
		int remaining = array.Length;
		while (remaining > 0)
		{
			int word1 = BitConverter.ToInt32(bytes, offset);
			// Addition binds tighter than XOR, so the word is XORed into the whole shifted sum;
			// each pass feeds two characters into hash1 and the next two into hash2.
			hash1 = (hash1 << 5) + hash1 + (hash1 >> 27) ^ word1;
			if (remaining <= 2)
			{
				break;
			}
			int word2 = BitConverter.ToInt32(bytes, offset + 4);
			hash2 = (hash2 << 5) + hash2 + (hash2 >> 27) ^ word2;
			offset += 8;
			remaining -= 4;
		}
		hash = hash1 + hash2 * 1566083941;
		// The binary search needs a sorted table, and the index it finds is the position read from
		// the right table.
		int found = hashes.BinarySearch(0, hashes.Count, hash, null);
		if (found < 0)
		{
			return -1;
		}
		return found;
	}
}
