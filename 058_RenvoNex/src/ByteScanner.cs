/// <summary>
/// Classifies bytes through a 256-entry table of CharFlags bits built once in the static
/// constructor. It offers single-byte predicates and scanners that return how many leading bytes of
/// a range match, or miss, a flag mask. Other scanners walk parenthesised segments, shift-delimited
/// runs and string bodies. They stop at the control codes SO (14), SI (15), or ESC (27) followed by
/// designator bytes that two private helpers match. Every scanner returns a length, and depth and
/// escape state are passed by reference so a scan can resume on the next chunk.
/// </summary>
internal sealed class ByteScanner
{
	/// <summary>
	/// Indexed by byte value. Entries 128 to 255 are never assigned, so those bytes carry no flags.
	/// </summary>
	private static readonly CharFlags[] ByteFlags;

	private ByteScanner()
	{
	}

	static ByteScanner()
	{
		const CharFlags plain = CharFlags.Separator | CharFlags.Upper | CharFlags.Operator;
		const CharFlags special = CharFlags.Separator | CharFlags.Letter | CharFlags.Digit;
		const CharFlags token = plain | CharFlags.Quote;
		const CharFlags tokenSpecial = special | CharFlags.Quote;
		const CharFlags digit = token | CharFlags.Bracket | CharFlags.Newline;
		const CharFlags hexLetter = token | CharFlags.Control | CharFlags.Bracket;
		const CharFlags letter = token | CharFlags.Control;
		const CharFlags slash = CharFlags.Separator | CharFlags.Quote | CharFlags.Upper | CharFlags.Letter;

		CharFlags[] table = new CharFlags[256];
		for (int i = 0; i < 32; i++)
		{
			table[i] = CharFlags.Lead;
		}
		table['\t'] = CharFlags.Escape | CharFlags.Symbol | CharFlags.Lead;
		table['\n'] = CharFlags.Symbol | CharFlags.Lead;
		table['\r'] = CharFlags.Symbol | CharFlags.Lead;
		table[' '] = CharFlags.Escape | CharFlags.Quote | CharFlags.Symbol;
		table['!'] = plain;
		table['"'] = special;
		table['#'] = plain;
		table['$'] = plain;
		table['%'] = plain;
		table['&'] = plain;
		table['\''] = token;
		table['('] = tokenSpecial;
		table[')'] = tokenSpecial;
		table['*'] = plain;
		table['+'] = token;
		table[','] = tokenSpecial;
		table['-'] = token;
		table['.'] = CharFlags.Separator | CharFlags.Quote | CharFlags.Operator | CharFlags.Digit;
		table['/'] = slash;
		for (int i = '0'; i <= '9'; i++)
		{
			table[i] = digit;
		}
		table[':'] = CharFlags.Quote | CharFlags.Letter | CharFlags.Digit;
		table[';'] = special;
		table['<'] = special;
		table['='] = slash;
		table['>'] = special;
		table['?'] = slash;
		table['@'] = special;
		for (int i = 'A'; i <= 'Z'; i++)
		{
			// Bracket is set only on digits and A-F/a-f, and Control only on ASCII letters, which
			// IsBracketByte and IsControlByte depend on.
			table[i] = i <= 'F' ? hexLetter : letter;
		}
		table['['] = special;
		table['\\'] = special;
		table[']'] = special;
		table['^'] = plain;
		table['_'] = token;
		table['`'] = plain;
		for (int i = 'a'; i <= 'z'; i++)
		{
			table[i] = i <= 'f' ? hexLetter : letter;
		}
		table['{'] = plain;
		table['|'] = plain;
		table['}'] = plain;
		table['~'] = plain;
		table[127] = CharFlags.Lead;
		ByteFlags = table;
	}

	/// <summary>
	/// Walks forward from start and stops at the end of text, at a character of 128 or above (which
	/// also keeps the table index in range), or at one sharing no bit with flags.
	/// </summary>
	internal static int ScanBackwardWithFlag(CharFlags flags, string text, int start)
	{
		int index = start;
		while (index != text.Length && text[index] < 128 && (ByteFlags[text[index]] & flags) != 0)
		{
			index++;
		}
		return index - start;
	}

	/// <summary>
	/// Counts bytes from offset, at most count of them, that share a bit with flags. For example,
	/// Symbol over two spaces, a tab and 'a' gives 3.
	/// </summary>
	internal static int ScanForwardWithFlag(CharFlags flags, byte[] buffer, int offset, int count)
	{
		int index = offset;
		int end = offset + count;
		while (index != end && (ByteFlags[buffer[index]] & flags) != 0)
		{
			index++;
		}
		return index - offset;
	}

	internal static int CountFromByteSource(ByteSegment segment)
	{
		return ByteScanner.ScanForwardWithFlag(CharFlags.Operator, segment.xma(), segment.xlz(), segment.xly());
	}

	internal static int ScanForwardWithoutFlag(CharFlags flags, byte[] buffer, int offset, int count)
	{
		int index = offset;
		int end = offset + count;
		while (index != end && (ByteFlags[buffer[index]] & flags) == 0)
		{
			index++;
		}
		return index - offset;
	}

	internal static bool IsControlByte(byte value)
	{
		return 0 != (ByteFlags[value] & CharFlags.Control);
	}

	internal static bool IsControlOrSpaceByte(byte value)
	{
		return 0 != (ByteFlags[value] & (CharFlags.Control | CharFlags.Newline));
	}

	internal static bool IsUpperByte(byte value)
	{
		return 0 != (ByteFlags[value] & CharFlags.Upper);
	}

	internal static bool IsQuoteByte(byte value)
	{
		return 0 != (ByteFlags[value] & CharFlags.Quote);
	}

	internal static bool IsLeadByte(byte value)
	{
		return 0 != (ByteFlags[value] & CharFlags.Lead);
	}

	internal static bool IsNewlineByte(byte value)
	{
		return 0 != (ByteFlags[value] & CharFlags.Newline);
	}

	/// <summary>
	/// Per the table, true only for C0 controls other than tab, LF and CR, for 127, and for 128 to
	/// 255. Every printable byte and space carries Upper, Digit or Symbol.
	/// </summary>
	internal static bool IsSymbolFreeByte(byte value)
	{
		return 0 == (ByteFlags[value] & (CharFlags.Symbol | CharFlags.Upper | CharFlags.Digit));
	}

	internal static bool IsSeparatorByte(byte value)
	{
		return 0 != (ByteFlags[value] & CharFlags.Separator);
	}

	internal static bool IsEscapeByte(byte value)
	{
		return 0 != (ByteFlags[value] & CharFlags.Escape);
	}

	internal static bool IsBracketByte(byte value)
	{
		return 0 != (ByteFlags[value] & CharFlags.Bracket);
	}

	/// <summary>
	/// Checks the two bytes after an ESC the caller has already consumed. On "(B", "(J" or "(H" it
	/// consumes them and returns true.
	/// </summary>
	private static bool SkipAsciiDesignator(byte[] buffer, ref int offset, ref int count)
	{
		byte first = buffer[offset];
		byte second = buffer[offset + 1];
		if (first == '(' && (second == 'B' || second == 'J' || second == 'H'))
		{
			offset += 2;
			count -= 2;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Matches "$B", "$@", "$(", "(I", or any pair starting with '.'. Both bytes are read, so
	/// callers check count &gt;= 2 first, and with advance false a match only reports.
	/// </summary>
	private static bool SkipMultiByteDesignator(byte[] buffer, ref int offset, ref int count, bool advance)
	{
		byte first = buffer[offset];
		byte second = buffer[offset + 1];
		if ((first == '$' && (second == 'B' || second == '@' || second == '('))
			|| (first == '(' && second == 'I')
			|| first == '.')
		{
			if (advance)
			{
				offset += 2;
				count -= 2;
			}
			return true;
		}
		if ((first == 'N' || first == 'O') && count >= 3)
		{
			offset += 3;
			count -= 3;
		}
		return false;
	}

	internal static bool IsSymbolByte(byte value)
	{
		return 0 != (ByteFlags[value] & CharFlags.Symbol);
	}

	internal static bool IsTerminatorCandidate(byte value)
	{
		if ((ByteFlags[value] & (CharFlags.Symbol | CharFlags.Letter | CharFlags.Lead)) != 0)
		{
			return true;
		}
		if (value == '\'' || value == '*')
		{
			return true;
		}
		return value == '%';
	}

	internal static bool IsMarkerByte(byte value)
	{
		return 0 != (ByteFlags[value] & CharFlags.Operator);
	}

	/// <summary>
	/// Consumes through the ')' that returns depth to zero, hiding each byte after a backslash from
	/// the checks. With depth 0, "(a\)b)x" gives 6: '(' makes depth 1, the escaped ')' is skipped,
	/// and the last ')' brings depth back to 0. A ')' seen at depth 0 makes depth negative and
	/// scanning goes on.
	/// </summary>
	internal static int ScanEscapedSegment(byte[] buffer, int offset, int count, bool stopAtShift, ref int depth)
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
			if (current == '\\')
			{
				escaped = true;
				continue;
			}
			if (current == '(')
			{
				depth++;
				continue;
			}
			if (current == ')')
			{
				depth--;
				if (depth == 0)
				{
					break;
				}
				continue;
			}
			// An SO, or an ESC with a recognised designator, ends the scan, and stepping offset
			// back leaves that byte out of the length.
			if (stopAtShift
				&& (current == 14
					|| (current == 27 && count >= 2 && ByteScanner.SkipMultiByteDesignator(buffer, ref offset, ref count, false))))
			{
				offset--;
				break;
			}
		}
		return offset - start;
	}

	/// <summary>
	/// A leading SO makes the run end after the next SI. Otherwise the run ends after ESC "(B",
	/// "(J" or "(H", and a leading ESC has its designator skipped first. For example, ESC $ B x y
	/// ESC ( B gives 1 + 2 + 2 + 3 = 8.
	/// </summary>
	internal static int ScanQuotedLength(byte[] buffer, int offset, int count)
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
			ByteScanner.SkipMultiByteDesignator(buffer, ref offset, ref count, true);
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
			else if (current == 27 && count >= 2 && ByteScanner.SkipAsciiDesignator(buffer, ref offset, ref count))
			{
				break;
			}
		}
		// A trailing '"' is left out of the length only when the range is used up.
		if (count == 0 && buffer[offset - 1] == '"')
		{
			offset--;
		}
		return offset - start;
	}

	/// <summary>
	/// Stops before a backslash or '"', leaving both to the caller. When escaped is true on entry,
	/// the first byte is passed over and the flag cleared; the method never sets it.
	/// </summary>
	internal static int ScanStringBody(byte[] buffer, int offset, int count, bool stopAtShift, ref bool escaped)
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
			if (current == '\\' || current == '"')
			{
				offset--;
				break;
			}
			if (stopAtShift
				&& (current == 14
					|| (current == 27 && count >= 2 && ByteScanner.SkipMultiByteDesignator(buffer, ref offset, ref count, false))))
			{
				offset--;
				break;
			}
		}
		return offset - start;
	}

	/// <summary>
	/// Length of the leading run of tab, LF, CR and space, the only bytes carrying Symbol.
	/// </summary>
	internal static int ScanSegment(byte[] buffer, int offset, int count)
	{
		return ByteScanner.ScanForwardWithFlag(CharFlags.Symbol, buffer, offset, count);
	}

	[global::System.Flags]
	internal enum CharFlags : short
	{
		Control = 1024,
		Upper = 16,
		Quote = 256,
		Lead = 1,
		Newline = 32,
		Separator = 512,
		Escape = 2048,
		Bracket = 64,
		Symbol = 128,
		Digit = 2,
		Operator = 8,
		Letter = 4
	}
}
