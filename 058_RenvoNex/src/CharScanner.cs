/*
 * Classifies bytes below 128 through a static 256-entry table of CharClass bit sets, and uses it
 * to measure runs in strings and byte buffers. The static constructor fills the table once. Every
 * predicate and scan then tests a byte's entry against one or more bits. Entries 128 to 255 stay
 * 0, so those bytes match no class. The scans take a buffer, offset and count and return how many
 * bytes they consumed. ScanNestedParens and ScanEscapedString also keep depth or escape state in
 * ref parameters that outlive the call.
 */
#pragma warning disable 1591

using System;

internal sealed class CharScanner
{
	/// <summary>
	/// Bit flags that are OR-ed together per table entry. All twelve values fit in the short
	/// underlying type.
	/// </summary>
	[Flags]
	internal enum CharClass : short
	{
		Letter = 0x400,
		NameChar = 0x10,
		IdentStart = 0x100,
		Control = 0x1,
		Decimal = 0x20,
		Word = 0x200,
		Blank = 0x800,
		Hex = 0x40,
		Space = 0x80,
		Quote = 0x2,
		Symbol = 0x8,
		Special = 0x4
	}

	/// <summary>
	/// Indexed by byte value and set only in the static constructor. Every predicate below reads it
	/// without bounds checks beyond the array's own.
	/// </summary>
	private readonly static CharScanner.CharClass[] classTable;

	private CharScanner()
	{
	}

	static CharScanner()
	{
		// Named bit combinations, one per kind of entry. For example, digit is Symbol, NameChar,
		// Word, IdentStart, Decimal and Hex, so a digit byte passes IsDecimal, IsHexDigit and
		// IsIdentStart but fails IsLetter.
		const CharClass control = CharClass.Control;
		const CharClass lineBreak = CharClass.Control | CharClass.Space;
		const CharClass tab = CharClass.Control | CharClass.Space | CharClass.Blank;
		const CharClass space = CharClass.Space | CharClass.IdentStart | CharClass.Blank;
		const CharClass mark = CharClass.Symbol | CharClass.NameChar | CharClass.Word;
		const CharClass delimiter = CharClass.Quote | CharClass.Special | CharClass.Word;
		const CharClass identMark = mark | CharClass.IdentStart;
		const CharClass identDelimiter = delimiter | CharClass.IdentStart;
		const CharClass identQuote = CharClass.Quote | CharClass.Symbol | CharClass.IdentStart | CharClass.Word;
		const CharClass identSpecial = CharClass.Special | CharClass.NameChar | CharClass.IdentStart | CharClass.Word;
		const CharClass digit = identMark | CharClass.Decimal | CharClass.Hex;
		const CharClass colon = CharClass.Quote | CharClass.Special | CharClass.IdentStart;
		const CharClass hexLetter = identMark | CharClass.Hex | CharClass.Letter;
		const CharClass letter = identMark | CharClass.Letter;

		// Entries 128 through 255 are never assigned, so they stay 0 and belong to no class.
		CharClass[] array = new CharClass[256];
		array[0] = control;
		array[1] = control;
		array[2] = control;
		array[3] = control;
		array[4] = control;
		array[5] = control;
		array[6] = control;
		array[7] = control;
		array[8] = control;
		// Only entry 9 gets Blank together with Control and Space. Entries 10 and 13 get Control
		// and Space without Blank.
		array[9] = tab;
		array[10] = lineBreak;
		array[11] = control;
		array[12] = control;
		array[13] = lineBreak;
		array[14] = control;
		array[15] = control;
		array[16] = control;
		array[17] = control;
		array[18] = control;
		array[19] = control;
		array[20] = control;
		array[21] = control;
		array[22] = control;
		array[23] = control;
		array[24] = control;
		array[25] = control;
		array[26] = control;
		array[27] = control;
		array[28] = control;
		array[29] = control;
		array[30] = control;
		array[31] = control;
		// Entry 32 has Space and Blank but not Control, so IsControl is false for it while IsSpace
		// and IsBlank are true.
		array[32] = space;
		array[33] = mark;
		array[34] = delimiter;
		array[35] = mark;
		array[36] = mark;
		array[37] = mark;
		array[38] = mark;
		array[39] = identMark;
		array[40] = identDelimiter;
		array[41] = identDelimiter;
		array[42] = mark;
		array[43] = identMark;
		array[44] = identDelimiter;
		array[45] = identMark;
		array[46] = identQuote;
		array[47] = identSpecial;
		// Entries 48 to 57 are the only ones carrying Decimal.
		array[48] = digit;
		array[49] = digit;
		array[50] = digit;
		array[51] = digit;
		array[52] = digit;
		array[53] = digit;
		array[54] = digit;
		array[55] = digit;
		array[56] = digit;
		array[57] = digit;
		array[58] = colon;
		array[59] = delimiter;
		array[60] = delimiter;
		array[61] = identSpecial;
		array[62] = delimiter;
		array[63] = identSpecial;
		array[64] = delimiter;
		// Entries 65 to 70 and 97 to 102 carry both Hex and Letter. Entries 71 to 90 and 103 to
		// 122 carry Letter without Hex.
		array[65] = hexLetter;
		array[66] = hexLetter;
		array[67] = hexLetter;
		array[68] = hexLetter;
		array[69] = hexLetter;
		array[70] = hexLetter;
		array[71] = letter;
		array[72] = letter;
		array[73] = letter;
		array[74] = letter;
		array[75] = letter;
		array[76] = letter;
		array[77] = letter;
		array[78] = letter;
		array[79] = letter;
		array[80] = letter;
		array[81] = letter;
		array[82] = letter;
		array[83] = letter;
		array[84] = letter;
		array[85] = letter;
		array[86] = letter;
		array[87] = letter;
		array[88] = letter;
		array[89] = letter;
		array[90] = letter;
		array[91] = delimiter;
		array[92] = delimiter;
		array[93] = delimiter;
		array[94] = mark;
		array[95] = identMark;
		array[96] = mark;
		array[97] = hexLetter;
		array[98] = hexLetter;
		array[99] = hexLetter;
		array[100] = hexLetter;
		array[101] = hexLetter;
		array[102] = hexLetter;
		array[103] = letter;
		array[104] = letter;
		array[105] = letter;
		array[106] = letter;
		array[107] = letter;
		array[108] = letter;
		array[109] = letter;
		array[110] = letter;
		array[111] = letter;
		array[112] = letter;
		array[113] = letter;
		array[114] = letter;
		array[115] = letter;
		array[116] = letter;
		array[117] = letter;
		array[118] = letter;
		array[119] = letter;
		array[120] = letter;
		array[121] = letter;
		array[122] = letter;
		array[123] = mark;
		array[124] = mark;
		array[125] = mark;
		array[126] = mark;
		// Entry 127 is marked control, like 0 to 31.
		array[127] = control;
		CharScanner.classTable = array;
	}

	/// <summary>
	/// Counts the chars from start that are below 128 and whose entry shares a bit with classes.
	/// The first other char, or the end of text, stops the count, and start equal to text.Length
	/// returns 0. Example: chars with codes 97, 98, 49 and classes Letter return 2.
	/// </summary>
	internal static int ScanStringWhileClass(CharScanner.CharClass classes, string text, int start)
	{
		int i = start - 1;
		int length;
		while (true)
		{
			if (++i == (length = text.Length))
			{
				break;
			}
			if (text[i] >= 128 || (CharScanner.classTable[text[i]] & classes) == 0)
			{
				break;
			}
		}
		return i - start;
	}

	/// <summary>
	/// Returns the length of the leading run whose entries share a bit with classes, despite the
	/// name; count 0 returns 0. Example: bytes 65, 66, 32 with Letter give 2.
	/// </summary>
	internal static int ScanUntilClass(CharScanner.CharClass classes, byte[] buffer, int offset, int count)
	{
		int i = offset - 1;
		int num = offset + count;
		while (++i != num && (CharScanner.classTable[buffer[i]] & classes) != 0)
		{
		}
		return i - offset;
	}

	/// <summary>
	/// Passes segment.xlg(), segment.xlf() and segment.xle() as buffer, offset and count. It
	/// returns the number of leading bytes that carry the Symbol bit.
	/// </summary>
	internal static int MeasureBuffer(ByteSegment segment)
	{
		return CharScanner.ScanUntilClass(CharScanner.CharClass.Symbol, segment.xlg(), segment.xlf(), segment.xle());
	}

	/// <summary>
	/// The opposite test to ScanUntilClass: the run continues while an entry shares no bit with
	/// classes. Bytes from 128 up have entry 0, so they always extend it.
	/// </summary>
	internal static int ScanWhileClass(CharScanner.CharClass classes, byte[] buffer, int offset, int count)
	{
		int i = offset - 1;
		int num = offset + count;
		while (++i != num && (CharScanner.classTable[buffer[i]] & classes) == 0)
		{
		}
		return i - offset;
	}

	internal static bool IsLetter(byte value)
	{
		return ((CharScanner.classTable[value] & CharScanner.CharClass.Letter) != 0);
	}

	/// <summary>
	/// True for entries with Letter or Decimal, which the table gives to 48 to 57, 65 to 90 and 97
	/// to 122.
	/// </summary>
	internal static bool IsLetterOrDigit(byte value)
	{
		return ((CharScanner.classTable[value] & (CharScanner.CharClass.Letter | CharScanner.CharClass.Decimal)) != 0);
	}

	internal static bool IsNameCharByte(byte value)
	{
		return ((CharScanner.classTable[value] & CharScanner.CharClass.NameChar) != 0);
	}

	internal static bool IsIdentStart(byte value)
	{
		return ((CharScanner.classTable[value] & CharScanner.CharClass.IdentStart) != 0);
	}

	internal static bool IsControl(byte value)
	{
		return ((CharScanner.classTable[value] & CharScanner.CharClass.Control) != 0);
	}

	internal static bool IsDecimal(byte value)
	{
		return ((CharScanner.classTable[value] & CharScanner.CharClass.Decimal) != 0);
	}

	/// <summary>
	/// True when the entry has none of Space, NameChar and Quote. That covers every byte from 128
	/// up and every control byte except 9, 10 and 13.
	/// </summary>
	internal static bool IsSeparator(byte value)
	{
		return ((CharScanner.classTable[value] & (CharScanner.CharClass.Space | CharScanner.CharClass.NameChar | CharScanner.CharClass.Quote)) == 0);
	}

	internal static bool IsWordChar(byte value)
	{
		return ((CharScanner.classTable[value] & CharScanner.CharClass.Word) != 0);
	}

	internal static bool IsBlank(byte value)
	{
		return ((CharScanner.classTable[value] & CharScanner.CharClass.Blank) != 0);
	}

	internal static bool IsHexDigit(byte value)
	{
		return ((CharScanner.classTable[value] & CharScanner.CharClass.Hex) != 0);
	}

	/// <summary>
	/// Needs two readable bytes at offset. It consumes them only when the first is 40 and the
	/// second is 66, 74 or 72; otherwise offset and count are left unchanged.
	/// </summary>
	private static bool SkipAsciiDesignation(byte[] buffer, ref int offset, ref int count)
	{
		byte first = buffer[offset];
		byte second = buffer[offset + 1];
		if (first != 40 || (second != 66 && second != 74 && second != 72))
		{
			return false;
		}
		offset += 2;
		count -= 2;
		return true;
	}

	/// <summary>
	/// Needs two readable bytes at offset. A recognized pair returns true and is consumed only when
	/// advance is set: 36 followed by 66, 64 or 40; 40 followed by 73; or a first byte of 46.
	/// Otherwise, a first byte of 78 or 79 with count at least 3 consumes three bytes even with
	/// advance false, and the result is still false.
	/// </summary>
	private static bool SkipEscapeSequence(byte[] buffer, ref int offset, ref int count, bool advance)
	{
		byte first = buffer[offset];
		byte second = buffer[offset + 1];
		if ((first == 36 && (second == 66 || second == 64 || second == 40)) || (first == 40 && second == 73) || first == 46)
		{
			if (advance)
			{
				offset += 2;
				count -= 2;
			}
			return true;
		}
		if ((first == 78 || first == 79) && count >= 3)
		{
			offset += 3;
			count -= 3;
		}
		return false;
	}

	internal static bool IsSpace(byte value)
	{
		return ((CharScanner.classTable[value] & CharScanner.CharClass.Space) != 0);
	}

	internal static bool IsStringStart(byte value)
	{
		// True for entries with Control, Special or Space. Bytes 39, 42 and 37 lack those bits in
		// the table, so they are accepted separately.
		if ((CharScanner.classTable[value] & (CharScanner.CharClass.Control | CharScanner.CharClass.Special | CharScanner.CharClass.Space)) != 0)
		{
			return true;
		}
		if (value == 39 || value == 42)
		{
			return true;
		}
		return value == 37;
	}

	internal static bool IsSymbol(byte value)
	{
		return ((CharScanner.classTable[value] & CharScanner.CharClass.Symbol) != 0);
	}

	/// <summary>
	/// Byte 40 raises depth and 41 lowers it. The scan ends just after the 41 that brings depth to
	/// 0, or when the data runs out. A 92 makes the next byte be skipped unchecked; that flag is
	/// local, while depth carries into the next call. Example: bytes 40, 65, 41, 66 from depth 0
	/// return 3.
	/// </summary>
	internal static int ScanNestedParens(byte[] buffer, int offset, int count, bool stopAtShift, ref int depth)
	{
		bool escaped = false;
		int start = offset;
		while (count != 0)
		{
			byte current = buffer[offset++];
			count--;
			if (escaped)
			{
				escaped = false;
				continue;
			}
			if (current == 92)
			{
				escaped = true;
			}
			else if (current == 40)
			{
				depth++;
			}
			else if (current == 41)
			{
				depth--;
				if (depth == 0)
				{
					break;
				}
			}
			else if (stopAtShift)
			{
				// A 14, or a 27 followed by a pair SkipEscapeSequence recognizes, ends the scan.
				// Stepping offset back leaves that byte unconsumed. A 27 followed by 78 or 79
				// instead has three bytes consumed there, and the scan continues.
				if (current == 14 || (current == 27 && count >= 2 && SkipEscapeSequence(buffer, ref offset, ref count, false)))
				{
					offset--;
					break;
				}
			}
		}
		return offset - start;
	}

	/// <summary>
	/// The first byte picks the mode. A 14 scans through the next 15 inclusive. Otherwise the scan
	/// runs until a 27 followed by a pair SkipAsciiDesignation accepts, consuming all three bytes.
	/// A leading 27 first consumes a following pair SkipEscapeSequence recognizes. Empty input
	/// returns 0.
	/// </summary>
	internal static int ScanDelimitedSection(byte[] buffer, int offset, int count)
	{
		if (count == 0)
		{
			return 0;
		}
		int start = offset;
		bool shiftOut = buffer[offset] == 14;
		bool escape = buffer[offset] == 27;
		offset++;
		count--;
		if (escape && count >= 2)
		{
			SkipEscapeSequence(buffer, ref offset, ref count, true);
		}
		while (count != 0)
		{
			byte current = buffer[offset++];
			count--;
			if (shiftOut)
			{
				if (current == 15)
				{
					break;
				}
			}
			else if (current == 27 && count >= 2 && SkipAsciiDesignation(buffer, ref offset, ref count))
			{
				break;
			}
		}
		// When the data ran out, a final 34 is left out of the count. Example: bytes 14, 65, 34
		// never reach a 15, so the result is 2.
		if (count == 0 && buffer[offset - 1] == 34)
		{
			offset--;
		}
		return offset - start;
	}

	/// <summary>
	/// Stops before a 92 or 34, leaving it unconsumed, or, with stopAtShift, before a 14 or a 27
	/// that starts a recognized pair. An escaped flag that is true on entry lets the first byte
	/// through unchecked and is cleared; this method never sets it. Example: bytes 65, 66, 34
	/// return 2.
	/// </summary>
	internal static int ScanEscapedString(byte[] buffer, int offset, int count, bool stopAtShift, ref bool escaped)
	{
		if (count == 0)
		{
			return 0;
		}
		int start = offset;
		while (count != 0)
		{
			byte current = buffer[offset++];
			count--;
			if (escaped)
			{
				escaped = false;
				continue;
			}
			if (current == 92 || current == 34)
			{
				offset--;
				break;
			}
			if (stopAtShift && (current == 14 || (current == 27 && count >= 2 && SkipEscapeSequence(buffer, ref offset, ref count, false))))
			{
				offset--;
				break;
			}
		}
		return offset - start;
	}

	/// <summary>
	/// Length of the leading run of bytes with the Space bit, which the table gives to 9, 10, 13
	/// and 32. Example: bytes 9, 32, 65 give 2.
	/// </summary>
	internal static int MeasureUntilSpace(byte[] buffer, int offset, int count)
	{
		return CharScanner.ScanUntilClass(CharScanner.CharClass.Space, buffer, offset, count);
	}
}
