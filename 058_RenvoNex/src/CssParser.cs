/*
 * Parses CSS text from a buffer that a TokenReaderBase fills, recording names, selectors,
 * declarations and values into a DocumentWriter2 through WriteToken, which pairs a token code with
 * the span it covers. ReadToken is the entry point: it refills the buffer when the cursor reaches
 * its end, then parses either a declaration list or a sequence of rules and at-rules, depending on
 * the mode set through SetMode. The private methods form a recursive-descent chain that share one
 * cursor through a ref position and return the next unconsumed character and its flags. They
 * report syntax errors through the shared inError flag, which ParseRules clears by skipping the
 * broken statement. Reaching end is the stop signal tested after almost every step, and the
 * buffer, cursor and brace depth persist between ReadToken calls until Reset.
 */
using System;

internal class CssParser : IDisposable
{
	internal const int StateFlagLow = 32768;

	internal const int StateFlagHigh = 524288;

	/// <summary>
	/// Set when a ReadToken call consumes the buffer to its end, or when declaration parsing stops
	/// early; the next ReadToken then returns 1 without reading.
	/// </summary>
	private bool endOfInput;

	private TokenReaderBase reader;

	/// <summary>
	/// Raised by parse methods on a syntax error and tested by their callers up the chain; only
	/// ParseRules clears it, after skipping the broken statement.
	/// </summary>
	private bool inError;

	/// <summary>
	/// Running hash that ReadName extends rather than restarts; callers that record a name hash
	/// zero it first and pass NameTable.FinishHash(nameHash) to the writer.
	/// </summary>
	private int nameHash;

	private char[] buffer;

	/// <summary>
	/// Cursor into buffer, saved between ReadToken calls; end is one past the last valid character,
	/// and every parse method treats pos == end as the end of input.
	/// </summary>
	private int position;

	private int end;

	private Anchor mode;

	private int bufferStart;

	/// <summary>
	/// Raised for each '{' seen by ParseBlock or SkipStatement, so a skipped statement ends at the
	/// matching '}' or at a ';' outside any block.
	/// </summary>
	private int braceDepth;

	/// <summary>
	/// Only pseudo-class functions named here, compared case-insensitively, have their
	/// parenthesised argument parsed; other names stop at '('.
	/// </summary>
	private static readonly string[] langFunctions = new string[1] { "lang" };

	/// <summary>
	/// Value functions named here keep the current item open; any other function name, url
	/// included, closes it before its argument is read.
	/// </summary>
	private static readonly string[] valueFunctions = new string[2] { "rgb", "counter" };

	private PageTable scanner;

	protected DocumentWriter2 output;

	/// <summary>
	/// scanner is taken from the writer's State right after the writer is built, so the byte
	/// ReadToken returns comes from this writer.
	/// </summary>
	internal CssParser(TokenReaderBase reader, int capacity, bool unused)
	{
		this.reader = reader;
		output = new DocumentWriter2(null, 256, 256, capacity);
		scanner = output.State;
	}

	internal PageTable Scanner
	{
		get
		{
			return scanner;
		}
	}

	/// <summary>
	/// c and pos are value copies here, so an escape is only tested, not consumed; consuming
	/// escapes is left to ConsumeNameChar and ConsumeUrlChar.
	/// </summary>
	private bool TryEscape(char c, int pos)
	{
		return PageTable.TryReadEscape(buffer, end, ref c, ref pos);
	}

	/// <summary>
	/// A name character is a name start (including an escape at pos), a digit-flagged character, or
	/// '-'; the static overload below skips the escape test.
	/// </summary>
	private bool IsNameChar(char c, WindowStyle flags, int pos)
	{
		if (IsNameStart(c, flags, pos) || CharClassifier.HasDigitFlag(flags))
		{
			return true;
		}
		return c == '-';
	}

	private static bool IsNameChar(char c, WindowStyle flags)
	{
		if (IsNameStart(c, flags) || CharClassifier.HasDigitFlag(flags))
		{
			return true;
		}
		return c == '-';
	}

	private bool Matches(string text, int start, int length)
	{
		return text.Equals(new string(buffer, start, length), StringComparison.OrdinalIgnoreCase);
	}

	private bool IsNameStart(char c, WindowStyle flags, int pos)
	{
		if (!IsNameStart(c, flags))
		{
			return TryEscape(c, pos);
		}
		return true;
	}

	private static bool IsNameStart(char c, WindowStyle flags)
	{
		// A name starts with a character whose flags pass HasControlFlag, an underscore, or any
		// character above U+007F.
		if (CharClassifier.HasControlFlag(flags) || c == '_')
		{
			return true;
		}
		return c > '\u007f';
	}

	/// <summary>
	/// stop is exclusive; returns true on the first name that matches the span, and false for an
	/// empty array.
	/// </summary>
	private bool MatchesAny(string[] names, int start, int stop)
	{
		int length = stop - start;
		for (int i = 0; i < names.Length; i++)
		{
			if (Matches(names[i], start, length))
			{
				return true;
			}
		}
		return false;
	}

	private bool IsUrlChar(char c, WindowStyle flags, int pos)
	{
		if (!IsUrlChar(c, flags))
		{
			return TryEscape(c, pos);
		}
		return true;
	}

	private static bool IsUrlChar(char c, WindowStyle flags)
	{
		// Accepts '!', '#' through '&', and everything from '*' upward except DEL, so space,
		// quotes, parentheses and control characters end an unquoted url; in "a.png)" the scan
		// stops at ')'.
		if (c >= '*' && c != '\u007f')
		{
			return true;
		}
		if (c >= '#' && c <= '&')
		{
			return true;
		}
		return c == '!';
	}

	internal byte ReadToken()
	{
		// Once a previous call has reached the end of input, 1 is returned without touching the
		// writer.
		if (endOfInput)
		{
			return 1;
		}
		output.Reset();
		char[] data = buffer;
		int pos = position;
		int limit = end;
		// When the cursor has consumed the buffer, a new block is read; an end of zero after the
		// read means no more input.
		if (pos >= limit)
		{
			reader.ReadBlock(ref buffer, ref bufferStart, ref position, ref end);
			if (end == 0)
			{
				return 1;
			}
			// The writer is given the new buffer and its start offset before any spans are
			// recorded against it.
			output.WriteText(buffer, bufferStart);
			data = buffer;
			pos = position;
			limit = end;
		}
		char c = data[pos];
		WindowStyle flags = CharClassifier.GetCharFlags(c);
		int start = pos;
		// Any mode other than StyleTag (a style sheet) is treated as an inline style attribute, which holds only
		// declarations.
		if (mode != Anchor.StyleTag)
		{
			ParseDeclarations(c, ref flags, ref pos);
			// Declaration parsing that stops short of the buffer end ends the input: the output is
			// reset, and this call and every later one return 1.
			if (pos < limit)
			{
				endOfInput = true;
				output.Reset();
				return 1;
			}
			if (output.Finished)
			{
				output.ProcessInput();
			}
		}
		else
		{
			ParseRules(c, ref flags, ref pos);
			// If rule parsing did not advance the cursor, nothing was produced and 1 is returned.
			if (start >= pos)
			{
				output.Reset();
				return 1;
			}
			if (output.Finished)
			{
				output.ParseDocument();
			}
		}
		// The cursor is saved for the next call, and endOfInput records whether this call reached
		// the buffer end.
		endOfInput = pos == limit;
		position = pos;
		return scanner.CurrentByte();
	}

	private void WriteToken(uint token, int start, ref int pos)
	{
		// The writer receives the token code with start and pos; if it rejects them, pos jumps to
		// end, which every caller treats as end of input, so parsing unwinds.
		if (!output.MatchOffset(token, start, pos))
		{
			pos = end;
		}
	}

	/// <summary>
	/// Clears the buffer, cursor and brace depth so the next ReadToken reads a fresh block; mode,
	/// inError and the writer keep their state.
	/// </summary>
	internal void Reset()
	{
		endOfInput = false;
		buffer = null;
		bufferStart = 0;
		position = 0;
		end = 0;
		braceDepth = 0;
	}

	private char ParseAtRule(char c, ref WindowStyle flags, ref int pos)
	{
		// Called with pos on '@'. The at-rule name is recorded with its hash; only page (with an
		// optional page selector) and font-face go on to a block, and any other name, or a
		// non-name character after '@', sets inError.
		int limit = end;
		char[] data = buffer;
		int start = pos;
		c = data[++pos];
		flags = CharClassifier.GetCharFlags(c);
		if (!IsNameStart(c, flags, pos))
		{
			inError = true;
			return c;
		}
		output.SetMode(start, 4);
		// Without room for another record, pos jumps to end so parsing stops.
		if (!output.HasRecordRoom())
		{
			pos = limit;
			return c;
		}
		nameHash = 0;
		int nameLength;
		c = ReadName(c, ref flags, ref pos, out nameLength);
		output.AddRecordSlot();
		WriteToken(251658240u, start, ref pos);
		output.AddRecord(nameLength, NameTable.FinishHash(nameHash));
		if (pos == limit)
		{
			return c;
		}
		// The name span skips the '@', hence start + 1; for "@page {", start is on '@' and pos
		// just after 'e', giving a length of 4.
		if (Matches("page", start + 1, pos - start - 1))
		{
			c = ParsePageSelector(c, ref flags, ref pos);
			if (pos == limit)
			{
				return c;
			}
		}
		else if (!Matches("font-face", start + 1, pos - start - 1))
		{
			inError = true;
			return c;
		}
		output.AdvanceRecord();
		return ParseBlock(c, ref flags, ref pos);
	}

	private char SkipCdc(char c, ref WindowStyle flags, ref int pos)
	{
		// Called on '-' in rule context; the next two characters must be '-' and '>' to pass
		// "-->". Fewer than three characters left ends the input, and any other text is skipped as
		// a statement.
		pos++;
		if (pos + 2 >= end)
		{
			pos = end;
			return c;
		}
		if (buffer[pos++] != '-' || buffer[pos++] != '>')
		{
			return SkipStatement(c, ref flags, ref pos);
		}
		c = buffer[pos];
		flags = CharClassifier.GetCharFlags(c);
		return c;
	}

	private char SkipCdo(char c, ref WindowStyle flags, ref int pos)
	{
		// Called on '<'; the next three characters must be "!--". Too few characters left ends the
		// input, and any mismatch skips the statement.
		pos++;
		if (pos + 3 >= end)
		{
			pos = end;
			return c;
		}
		if (buffer[pos++] != '!' || buffer[pos++] != '-' || buffer[pos++] != '-')
		{
			return SkipStatement(c, ref flags, ref pos);
		}
		c = buffer[pos];
		flags = CharClassifier.GetCharFlags(c);
		return c;
	}

	private char SkipComment(char c, ref WindowStyle flags, ref int pos)
	{
		char[] data = buffer;
		int limit = end;
		int start = pos;
		c = data[++pos];
		while (true)
		{
			// An unterminated comment, or one closing exactly at the buffer end, leaves pos at
			// end.
			if (++pos == limit)
			{
				return c;
			}
			if (data[pos] == '*' && pos + 1 != limit && data[pos + 1] == '/')
			{
				break;
			}
		}
		pos += 2;
		if (pos == limit)
		{
			return c;
		}
		// The comment span is recorded with token 0 only while the writer is busy.
		if (output.IsBusy())
		{
			WriteToken(0u, start, ref pos);
		}
		c = data[pos];
		flags = CharClassifier.GetCharFlags(c);
		return c;
	}

	private char ParseBlock(char c, ref WindowStyle flags, ref int pos)
	{
		// Expects optional whitespace, '{', declarations and '}'; any other character at either
		// brace sets inError.
		c = SkipWhitespace(c, ref flags, ref pos, false);
		if (pos == end)
		{
			return c;
		}
		if (c != '{')
		{
			inError = true;
			return c;
		}
		// braceDepth stays raised if an error follows, so SkipStatement can skip to the matching
		// '}'.
		braceDepth++;
		c = buffer[++pos];
		flags = CharClassifier.GetCharFlags(c);
		// Each single-character token is recorded after stepping past it, as the span [pos - 1,
		// pos); the same pattern recurs throughout.
		WriteToken(234881024u, pos - 1, ref pos);
		if (pos == end)
		{
			return c;
		}
		c = SkipWhitespace(c, ref flags, ref pos, true);
		if (pos == end)
		{
			return c;
		}
		c = ParseDeclarations(c, ref flags, ref pos);
		if (pos == end)
		{
			return c;
		}
		if (c != '}')
		{
			inError = true;
			return c;
		}
		braceDepth--;
		c = buffer[++pos];
		flags = CharClassifier.GetCharFlags(c);
		WriteToken(234881024u, pos - 1, ref pos);
		return c;
	}

	private char ParseDeclarations(char c, ref WindowStyle flags, ref int pos)
	{
		int limit = end;
		char[] data = buffer;
		// Loops over items of the form name ':' value ';'. A name not followed by ':' closes the
		// item and returns, and any character other than ';' after an item, such as '}', sends the
		// output to ProcessInput and returns it.
		output.StartSegment(pos);
		while (true)
		{
			int start = pos;
			c = SkipWhitespace(c, ref flags, ref pos, true);
			if (pos == limit)
			{
				return c;
			}
			if (IsNameStart(c, flags, pos))
			{
				// Without room for another item, pos jumps to end so parsing stops.
				if (!output.HasItemRoom())
				{
					pos = limit;
					return c;
				}
				nameHash = 0;
				int nameStart = pos;
				int nameLength;
				c = ReadName(c, ref flags, ref pos, out nameLength);
				output.AddItem();
				WriteToken(671088640u, nameStart, ref pos);
				output.SetEntryName(nameLength, NameTable.FinishHash(nameHash));
				if (pos == limit)
				{
					return c;
				}
				c = SkipWhitespace(c, ref flags, ref pos, true);
				if (pos == limit)
				{
					return c;
				}
				if (c != ':')
				{
					output.CloseItem();
					return c;
				}
				c = data[++pos];
				flags = CharClassifier.GetCharFlags(c);
				WriteToken(687865856u, pos - 1, ref pos);
				if (pos == limit)
				{
					return c;
				}
				c = SkipWhitespace(c, ref flags, ref pos, true);
				if (pos == limit)
				{
					return c;
				}
				// For "color: red;", the name and colon are recorded before this point, the value
				// "red" is parsed next, and the ';' below begins the next round.
				output.SetItemValue();
				c = ParseValue(c, ref flags, ref pos);
				if (pos == limit)
				{
					return c;
				}
				output.FinishEntry();
				output.MarkEntryDone();
				c = SkipWhitespace(c, ref flags, ref pos, true);
				if (pos == limit)
				{
					return c;
				}
			}
			if (c != ';')
			{
				output.ProcessInput();
				return c;
			}
			c = data[++pos];
			flags = CharClassifier.GetCharFlags(c);
			WriteToken(234881024u, pos - 1, ref pos);
			if (pos == limit || start >= pos)
			{
				return c;
			}
		}
	}

	/// <summary>
	/// Parses terms separated by whitespace, '/' or ','. Each round notes any whitespace, takes an
	/// optional separator and parses a term; depth is handed to ParseTerm to bound nested
	/// functions.
	/// </summary>
	private char ParseValueList(char c, ref WindowStyle flags, ref int pos, int depth)
	{
		int limit = end;
		char[] data = buffer;
		int start = pos;
		c = ParseTerm(c, ref flags, ref pos, depth);
		if (pos == limit)
		{
			return c;
		}
		while (start < pos)
		{
			bool sawSpace = false;
			bool sawSeparator = false;
			start = pos;
			c = SkipWhitespace(c, ref flags, ref pos, false);
			if (pos == limit)
			{
				return c;
			}
			if (start < pos)
			{
				sawSpace = true;
			}
			if (c == '/' || c == ',')
			{
				c = data[++pos];
				flags = CharClassifier.GetCharFlags(c);
				if (pos == limit)
				{
					return c;
				}
				WriteToken(738197504u, pos - 1, ref pos);
				sawSeparator = true;
				c = SkipWhitespace(c, ref flags, ref pos, true);
				if (pos == limit)
				{
					return c;
				}
			}
			else if (start == pos)
			{
				return c;
			}
			start = pos;
			c = ParseTerm(c, ref flags, ref pos, depth);
			if (pos == limit)
			{
				return c;
			}
			// When no term follows, the pending separator and then the pending space are written
			// as plain items, and the list ends.
			if (start == pos)
			{
				if (sawSeparator)
				{
					output.WriteItem(738197504u);
				}
				if (sawSpace)
				{
					output.WriteItem(134217728u);
				}
				return c;
			}
		}
		return c;
	}

	/// <summary>
	/// Consumes name characters and escapes, counting each in length and folding the resulting c
	/// into nameHash; for an escape that is the character TryReadEscape leaves in c.
	/// </summary>
	private char ReadName(char c, ref WindowStyle flags, ref int pos, out int length)
	{
		length = 0;
		int limit = end;
		int hash = nameHash;
		while (ConsumeNameChar(ref c, ref pos))
		{
			length++;
			hash = NameTable.CombineHash(hash, c);
			// At the buffer end, c stays the last name character rather than a following one.
			if (pos == limit)
			{
				break;
			}
			c = buffer[pos];
		}
		nameHash = hash;
		flags = CharClassifier.GetCharFlags(c);
		return c;
	}

	/// <summary>
	/// An escape is tried first; TryReadEscape gets c and pos by reference and may update both.
	/// Otherwise a plain name character advances pos by one.
	/// </summary>
	private bool ConsumeNameChar(ref char c, ref int pos)
	{
		if (PageTable.TryReadEscape(buffer, end, ref c, ref pos))
		{
			return true;
		}
		if (!IsNameChar(c, CharClassifier.GetCharFlags(c)))
		{
			return false;
		}
		pos++;
		return true;
	}

	/// <summary>
	/// Advances over digit-flagged characters and records the run even when it is empty, as when
	/// ParseTerm calls this on a leading '.'.
	/// </summary>
	private char ReadDigits(char c, ref WindowStyle flags, ref int pos)
	{
		int start = pos;
		char[] data = buffer;
		while (CharClassifier.HasDigitFlag(flags))
		{
			c = data[++pos];
			flags = CharClassifier.GetCharFlags(c);
		}
		WriteToken(939524096u, start, ref pos);
		return c;
	}

	private char ParsePageSelector(char c, ref WindowStyle flags, ref int pos)
	{
		c = SkipWhitespace(c, ref flags, ref pos, false);
		if (pos == end)
		{
			return c;
		}
		if (IsNameStart(c, flags, pos))
		{
			output.AdvanceRecord();
			int nameStart = pos;
			int nameLength;
			c = ReadName(c, ref flags, ref pos, out nameLength);
			output.AddRecordSlot();
			WriteToken(1174405120u, nameStart, ref pos);
			output.AddRecord(nameLength, NameTable.FinishHash(nameHash));
			if (pos == end)
			{
				return c;
			}
			output.SetRecordValue(SortOrder2.Descendant, false);
		}
		if (c == ':')
		{
			c = buffer[++pos];
			flags = CharClassifier.GetCharFlags(c);
			WriteToken(1191182336u, pos - 1, ref pos);
			if (pos == end)
			{
				return c;
			}
			if (!IsNameStart(c, flags, pos))
			{
				output.WriteItem(301989888u);
				return c;
			}
			int pseudoStart = pos;
			int pseudoLength;
			c = ReadName(c, ref flags, ref pos, out pseudoLength);
			output.SetRecordFlag(1);
			WriteToken(1207959552u, pseudoStart, ref pos);
			output.SetRecordMark();
			if (pos == end)
			{
				return c;
			}
		}
		return SkipWhitespace(c, ref flags, ref pos, false);
	}

	/// <summary>
	/// After the value list, an optional '!' and name follow. The name is recorded either way, but
	/// the item is closed unless it matches "important" case-insensitively, so "red !IMPORTANT"
	/// keeps it open; a '!' without a valid name also closes it.
	/// </summary>
	private char ParseValue(char c, ref WindowStyle flags, ref int pos)
	{
		int limit = end;
		char[] data = buffer;
		c = ParseValueList(c, ref flags, ref pos, 0);
		if (pos == limit || c != '!')
		{
			return c;
		}
		c = data[++pos];
		flags = CharClassifier.GetCharFlags(c);
		if (pos == limit)
		{
			output.CloseItem();
			return c;
		}
		WriteToken(704643072u, pos - 1, ref pos);
		c = SkipWhitespace(c, ref flags, ref pos, true);
		if (pos == limit)
		{
			output.CloseItem();
			return c;
		}
		if (!IsNameStart(c, flags, pos))
		{
			output.CloseItem();
			return c;
		}
		int start = pos;
		int length;
		c = ReadName(c, ref flags, ref pos, out length);
		WriteToken(721420288u, start, ref pos);
		if (pos == limit)
		{
			return c;
		}
		if (!Matches("important", start, pos - start))
		{
			output.CloseItem();
		}
		return c;
	}

	/// <summary>
	/// A rule is a selector group followed by a block; a selector error skips the block and leaves
	/// inError set for ParseRules.
	/// </summary>
	private char ParseRule(char c, ref WindowStyle flags, ref int pos)
	{
		output.SetMode(pos, 6);
		c = ParseSelectorGroup(c, ref flags, ref pos);
		if (pos == end || inError)
		{
			return c;
		}
		return ParseBlock(c, ref flags, ref pos);
	}

	/// <summary>
	/// Parses '[' name, then optionally '=', '~=' or '|=' and a name or quoted string, then ']'; a
	/// missing name or ']' sets inError.
	/// </summary>
	private char ParseAttributeSelector(char c, ref WindowStyle flags, ref int pos)
	{
		int limit = end;
		char[] data = buffer;
		c = data[++pos];
		flags = CharClassifier.GetCharFlags(c);
		WriteToken(419430400u, pos - 1, ref pos);
		if (pos == limit)
		{
			return c;
		}
		c = SkipWhitespace(c, ref flags, ref pos, true);
		if (pos == limit)
		{
			return c;
		}
		if (!IsNameStart(c, flags, pos))
		{
			inError = true;
			return c;
		}
		int start = pos;
		int length;
		c = ReadName(c, ref flags, ref pos, out length);
		WriteToken(436207616u, start, ref pos);
		if (pos == limit)
		{
			return c;
		}
		c = SkipWhitespace(c, ref flags, ref pos, true);
		if (pos == limit)
		{
			return c;
		}
		start = pos;
		if (c == '=')
		{
			c = data[++pos];
			flags = CharClassifier.GetCharFlags(c);
			WriteToken(452984832u, pos - 1, ref pos);
			if (pos == limit)
			{
				return c;
			}
		}
		else if ((c == '~' || c == '|') && data[pos + 1] == '=')
		{
			pos += 2;
			WriteToken(c == '~' ? 469762048u : 486539264u, pos - 2, ref pos);
			if (pos == limit)
			{
				return c;
			}
			c = data[pos];
			flags = CharClassifier.GetCharFlags(c);
		}
		// start was taken before the operator, so start < pos means an operator was consumed and a
		// value may follow.
		if (start < pos)
		{
			c = SkipWhitespace(c, ref flags, ref pos, true);
			if (pos == limit)
			{
				return c;
			}
			if (IsNameStart(c, flags, pos))
			{
				start = pos;
				c = ReadName(c, ref flags, ref pos, out length);
				WriteToken(503316480u, start, ref pos);
				if (pos == limit)
				{
					return c;
				}
			}
			else if (c == '"' || c == '\'')
			{
				start = pos;
				c = ReadString(c, ref flags, ref pos, false);
				WriteToken(520093696u, start, ref pos);
				if (pos == limit)
				{
					return c;
				}
			}
			c = SkipWhitespace(c, ref flags, ref pos, true);
			if (pos == limit)
			{
				return c;
			}
		}
		if (c != ']')
		{
			inError = true;
			return c;
		}
		c = data[++pos];
		flags = CharClassifier.GetCharFlags(c);
		WriteToken(536870912u, pos - 1, ref pos);
		return c;
	}

	/// <summary>
	/// Called with pos just after ':'. Only names in langFunctions followed by '(' have their
	/// argument parsed, which must be a single name and ')'; for other names the '(' is returned to
	/// the caller.
	/// </summary>
	private char ParsePseudo(char c, ref WindowStyle flags, ref int pos)
	{
		int limit = end;
		char[] data = buffer;
		if (!IsNameStart(c, flags, pos))
		{
			output.WriteItem(301989888u);
			return c;
		}
		int start = pos;
		int length;
		c = ReadName(c, ref flags, ref pos, out length);
		WriteToken(318767104u, start, ref pos);
		if (pos == limit || c != '(')
		{
			return c;
		}
		if (!MatchesAny(langFunctions, start, pos))
		{
			return c;
		}
		c = data[++pos];
		flags = CharClassifier.GetCharFlags(c);
		if (pos == limit)
		{
			return c;
		}
		WriteToken(855638016u, pos - 1, ref pos);
		c = SkipWhitespace(c, ref flags, ref pos, true);
		if (pos == limit)
		{
			return c;
		}
		if (!IsNameStart(c, flags, pos))
		{
			inError = true;
			return c;
		}
		start = pos;
		c = ReadName(c, ref flags, ref pos, out length);
		WriteToken(335544320u, start, ref pos);
		if (pos == limit)
		{
			return c;
		}
		c = SkipWhitespace(c, ref flags, ref pos, true);
		if (pos == limit)
		{
			return c;
		}
		if (c != ')')
		{
			inError = true;
			return c;
		}
		c = data[++pos];
		flags = CharClassifier.GetCharFlags(c);
		WriteToken(872415232u, pos - 1, ref pos);
		return c;
	}

	/// <summary>
	/// Parses simple selectors joined by combinators. Whitespace alone gives Descendant, and '+',
	/// '&gt;' or ',' override it with Adjacent, Child or Group; in "ul &gt; li" the space gives
	/// Descendant and then '&gt;' gives Child.
	/// </summary>
	private char ParseSelectorGroup(char c, ref WindowStyle flags, ref int pos)
	{
		int limit = end;
		char[] data = buffer;
		int start = pos;
		c = ParseSimpleSelector(c, ref flags, ref pos);
		if (pos == limit || inError)
		{
			return c;
		}
		while (start < pos)
		{
			SortOrder2 combinator = SortOrder2.Group;
			bool sawSpace = false;
			bool sawCombinator = false;
			start = pos;
			c = SkipWhitespace(c, ref flags, ref pos, false);
			if (pos == limit)
			{
				return c;
			}
			if (start < pos)
			{
				sawSpace = true;
				combinator = SortOrder2.Descendant;
			}
			if (c == '+' || c == '>' || c == ',')
			{
				if (c == '+')
				{
					combinator = SortOrder2.Adjacent;
				}
				else if (c == '>')
				{
					combinator = SortOrder2.Child;
				}
				else
				{
					combinator = SortOrder2.Group;
				}
				c = data[++pos];
				flags = CharClassifier.GetCharFlags(c);
				if (pos == limit)
				{
					return c;
				}
				WriteToken(285212672u, pos - 1, ref pos);
				sawCombinator = true;
				c = SkipWhitespace(c, ref flags, ref pos, true);
				if (pos == limit)
				{
					return c;
				}
			}
			else if (start == pos)
			{
				return c;
			}
			start = pos;
			c = ParseSimpleSelector(c, ref flags, ref pos);
			// When no selector follows, the pending combinator and space are written as plain
			// items, and the group ends.
			if (start == pos)
			{
				if (sawCombinator)
				{
					output.WriteItem(285212672u);
				}
				if (sawSpace)
				{
					output.WriteItem(134217728u);
				}
				return c;
			}
			if (inError)
			{
				return c;
			}
			// The combinator found in this round is attached to the simple selector that follows
			// it.
			output.SetRecordValue(combinator, true);
			if (pos == limit)
			{
				return c;
			}
		}
		return c;
	}

	/// <summary>
	/// Handles one attribute, pseudo, class or id part, each enclosed in SetRecordFlag and
	/// SetRecordMark; any other character is returned untouched.
	/// </summary>
	private char ParseSelectorPart(char c, ref WindowStyle flags, ref int pos)
	{
		if (c == '[')
		{
			output.SetRecordFlag(3);
			c = ParseAttributeSelector(c, ref flags, ref pos);
			output.SetRecordMark();
			return c;
		}
		int limit = end;
		char[] data = buffer;
		if (c == ':')
		{
			c = data[++pos];
			flags = CharClassifier.GetCharFlags(c);
			WriteToken(301989888u, pos - 1, ref pos);
			if (pos == limit)
			{
				return c;
			}
			output.SetRecordFlag(1);
			c = ParsePseudo(c, ref flags, ref pos);
			output.SetRecordMark();
			return c;
		}
		if (c != '.' && c != '#')
		{
			return c;
		}
		bool isClass = c == '.';
		uint token = isClass ? 352321536u : 385875968u;
		c = data[++pos];
		flags = CharClassifier.GetCharFlags(c);
		WriteToken(token, pos - 1, ref pos);
		if (pos == limit)
		{
			return c;
		}
		int start = pos;
		// A class name must start like an identifier (a name start or '-'), while an id may start
		// with any name character, including a digit.
		if (isClass ? IsNameStart(c, flags, pos) || c == '-' : IsNameChar(c, flags, pos))
		{
			int length;
			c = ReadName(c, ref flags, ref pos, out length);
			if (pos == limit)
			{
				return c;
			}
		}
		// A '.' or '#' with no name after it writes only its marker token as an item and records
		// no part.
		if (start == pos)
		{
			output.WriteItem(token);
			return c;
		}
		output.SetRecordFlag(isClass ? (byte)0 : (byte)2);
		WriteToken(isClass ? 369098752u : 402653184u, start, ref pos);
		output.SetRecordMark();
		return c;
	}

	/// <summary>
	/// Opens a record for either a part-only selector starting with '.', ':', '#' or '[', or an
	/// element name or '*' recorded with its length and hash, then parses at most one part and
	/// advances the record.
	/// </summary>
	private char ParseSimpleSelector(char c, ref WindowStyle flags, ref int pos)
	{
		int limit = end;
		char[] data = buffer;
		if (c == '.' || c == ':' || c == '#' || c == '[')
		{
			// Without room for another record, pos jumps to end so parsing stops.
			if (!output.HasRecordRoom())
			{
				pos = limit;
				return c;
			}
			output.StartEntry();
		}
		else
		{
			if (!IsNameStart(c, flags, pos) && c != '*')
			{
				return c;
			}
			if (!output.HasRecordRoom())
			{
				pos = limit;
				return c;
			}
			nameHash = 0;
			int start = pos;
			int length;
			if (c == '*')
			{
				length = 1;
				c = data[++pos];
				flags = CharClassifier.GetCharFlags(c);
			}
			else
			{
				c = ReadName(c, ref flags, ref pos, out length);
			}
			output.AddRecordSlot();
			WriteToken(268435456u, start, ref pos);
			output.AddRecord(length, NameTable.FinishHash(nameHash));
			if (pos == limit)
			{
				return c;
			}
		}
		c = ParseSelectorPart(c, ref flags, ref pos);
		output.AdvanceRecord();
		return c;
	}

	/// <summary>
	/// Scans from the opening quote to the matching unescaped quote and leaves pos after it; an
	/// unescaped CR, LF or form feed also ends the string and is consumed.
	/// </summary>
	private char ReadString(char c, ref WindowStyle flags, ref int pos, bool closeOnEnd)
	{
		int limit = end;
		char[] data = buffer;
		char quote = c;
		char previous = '\0';
		char beforePrevious = '\0';
		while (true)
		{
			c = data[++pos];
			flags = CharClassifier.GetCharFlags(c);
			if (pos == limit)
			{
				// At the buffer end, the item is closed only when closeOnEnd is set.
				if (closeOnEnd)
				{
					output.CloseItem();
				}
				return c;
			}
			// A backslash escapes the next character, and backslash followed by CR and LF counts
			// as one escaped line break.
			bool escaped = previous == '\\' || (c == '\n' && previous == '\r' && beforePrevious == '\\');
			if (!escaped && (c == quote || c == '\r' || c == '\f' || c == '\n'))
			{
				c = data[++pos];
				flags = CharClassifier.GetCharFlags(c);
				return c;
			}
			beforePrevious = previous;
			previous = c;
		}
	}

	/// <summary>
	/// Skips whitespace and comments, then dispatches on the first character. A rule or at-rule
	/// parsed without error returns at once, so each ReadToken yields at most one. Comments and the
	/// "&lt;!--" and "--&gt;" markers are skipped, and the loop continues.
	/// </summary>
	private char ParseRules(char c, ref WindowStyle flags, ref int pos)
	{
		int limit = end;
		char[] data = buffer;
		while (true)
		{
			int start = pos;
			c = SkipWhitespace(c, ref flags, ref pos, true);
			if (pos == limit)
			{
				return c;
			}
			if (IsNameStart(c, flags, pos) || c == '*' || c == '.' || c == ':' || c == '#' || c == '[')
			{
				c = ParseRule(c, ref flags, ref pos);
				if (pos == limit)
				{
					return c;
				}
				if (!inError)
				{
					return c;
				}
			}
			else if (c == '@')
			{
				c = ParseAtRule(c, ref flags, ref pos);
				if (pos == limit)
				{
					return c;
				}
				if (!inError)
				{
					return c;
				}
			}
			else if (c == '/' && pos < limit && data[pos + 1] == '*')
			{
				c = SkipComment(c, ref flags, ref pos);
				if (pos == limit)
				{
					return c;
				}
			}
			else if (c == '<')
			{
				c = SkipCdo(c, ref flags, ref pos);
				if (pos == limit)
				{
					return c;
				}
			}
			else if (c == '-')
			{
				c = SkipCdc(c, ref flags, ref pos);
				if (pos == limit)
				{
					return c;
				}
			}
			else
			{
				inError = true;
			}
			// On error the flag is cleared, the writer's partial output discarded and the
			// statement skipped, and parsing resumes with the next statement.
			if (inError)
			{
				inError = false;
				output.Reset();
				c = SkipStatement(c, ref flags, ref pos);
				if (pos == limit)
				{
					return c;
				}
			}
			// A round that consumed nothing ends the loop, so unparseable input cannot spin
			// forever.
			if (start >= pos)
			{
				return c;
			}
		}
	}

	/// <summary>
	/// Parses one term: an optional sign, then a number with an optional fraction and '%' or unit,
	/// an identifier (possibly a unicode range or function call), '#' and a name, or a quoted
	/// string.
	/// </summary>
	private char ParseTerm(char c, ref WindowStyle flags, ref int pos, int depth)
	{
		int limit = end;
		char[] data = buffer;
		bool signed = false;
		int start;
		int length;
		if (c == '-' || c == '+')
		{
			c = data[++pos];
			flags = CharClassifier.GetCharFlags(c);
			if (pos == limit)
			{
				output.CloseItem();
				return c;
			}
			WriteToken(754974720u, pos - 1, ref pos);
			signed = true;
		}
		if (CharClassifier.HasDigitFlag(flags) || c == '.')
		{
			c = ReadDigits(c, ref flags, ref pos);
			if (pos == limit)
			{
				return c;
			}
			if (c == '.')
			{
				c = data[++pos];
				flags = CharClassifier.GetCharFlags(c);
				WriteToken(771751936u, pos - 1, ref pos);
				if (pos == limit)
				{
					return c;
				}
				start = pos;
				c = ReadDigits(c, ref flags, ref pos);
				if (pos == limit)
				{
					return c;
				}
				// A '.' with no digits after it, as in "1.", closes the item.
				if (start == pos)
				{
					output.CloseItem();
				}
			}
			if (c == '%')
			{
				c = data[++pos];
				flags = CharClassifier.GetCharFlags(c);
				WriteToken(788529152u, pos - 1, ref pos);
				return c;
			}
			if (IsNameStart(c, flags, pos))
			{
				start = pos;
				c = ReadName(c, ref flags, ref pos, out length);
				WriteToken(805306368u, start, ref pos);
			}
			return c;
		}
		if (IsNameStart(c, flags, pos))
		{
			start = pos;
			c = ReadName(c, ref flags, ref pos, out length);
			WriteToken(822083584u, start, ref pos);
			if (pos == limit)
			{
				return c;
			}
			int rangeStart = pos;
			// A one-character identifier 'u' or 'U' followed by '+' starts a unicode range, as in
			// U+0025-00FF.
			if (c == '+' && start + 1 == pos && (data[start] == 'u' || data[start] == 'U'))
			{
				c = ReadUnicodeRange(c, ref flags, ref pos);
				WriteToken(838860800u, rangeStart, ref pos);
				return c;
			}
			if (c != '(')
			{
				// A sign before a plain identifier closes the item; before a number or function it
				// is kept.
				if (signed)
				{
					output.CloseItem();
				}
				return c;
			}
			// rgb and counter keep the item open; any other function closes it, and url
			// additionally reads its argument as a string or a raw url.
			bool isUrl = false;
			if (!MatchesAny(valueFunctions, start, pos))
			{
				output.CloseItem();
				if (Matches("url", start, pos - start))
				{
					isUrl = true;
				}
			}
			c = data[++pos];
			flags = CharClassifier.GetCharFlags(c);
			if (pos == limit)
			{
				output.CloseItem();
				return c;
			}
			WriteToken(855638016u, pos - 1, ref pos);
			c = SkipWhitespace(c, ref flags, ref pos, true);
			if (pos == limit)
			{
				output.CloseItem();
				return c;
			}
			if (isUrl)
			{
				start = pos;
				if (c == '"' || c == '\'')
				{
					c = ReadString(c, ref flags, ref pos, true);
					WriteToken(922746880u, start, ref pos);
				}
				else
				{
					c = ReadUrl(c, ref flags, ref pos);
					WriteToken(973078528u, start, ref pos);
				}
				if (pos == limit)
				{
					return c;
				}
				c = SkipWhitespace(c, ref flags, ref pos, true);
				if (pos == limit)
				{
					return c;
				}
			}
			else
			{
				// Nesting beyond 16 functions closes the item and stops, bounding the recursion
				// between ParseTerm and ParseValueList.
				if (++depth > 16)
				{
					output.CloseItem();
					return c;
				}
				c = ParseValueList(c, ref flags, ref pos, depth);
				if (pos == limit)
				{
					output.CloseItem();
					return c;
				}
			}
			// The item is closed when this character is not ')', and that character is still
			// consumed as the function's end.
			if (c != ')')
			{
				output.CloseItem();
			}
			c = data[++pos];
			flags = CharClassifier.GetCharFlags(c);
			WriteToken(872415232u, pos - 1, ref pos);
			return c;
		}
		if (signed)
		{
			output.CloseItem();
			return c;
		}
		if (c == '#')
		{
			c = data[++pos];
			flags = CharClassifier.GetCharFlags(c);
			WriteToken(889192448u, pos - 1, ref pos);
			if (pos == limit)
			{
				return c;
			}
			if (!IsNameChar(c, flags, pos))
			{
				output.CloseItem();
				return c;
			}
			start = pos;
			c = ReadName(c, ref flags, ref pos, out length);
			WriteToken(905969664u, start, ref pos);
			return c;
		}
		if (c == '"' || c == '\'')
		{
			start = pos;
			c = ReadString(c, ref flags, ref pos, true);
			WriteToken(922746880u, start, ref pos);
		}
		return c;
	}

	/// <summary>
	/// Called with pos on '+'. The first bound is up to six characters passing HasSurrogateFlag, or
	/// ends at a run of '?' wildcards, and only a bound without wildcards may take '-' and a second
	/// bound of up to six such characters.
	/// </summary>
	private char ReadUnicodeRange(char c, ref WindowStyle flags, ref int pos)
	{
		char[] data = buffer;
		char current;
		int start = pos + 1;
		int index = start;
		bool exact = true;
		while (index < start + 6)
		{
			current = data[index];
			if (current == '?')
			{
				exact = false;
				index++;
				while (index < start + 6 && data[index] == '?')
				{
					index++;
				}
				break;
			}
			if (!CharClassifier.HasSurrogateFlag(CharClassifier.GetCharFlags(current)))
			{
				// When no qualifying character follows '+' or '-', the original c is returned and
				// pos stays on '+'.
				if (index == start)
				{
					return c;
				}
				break;
			}
			index++;
		}
		current = data[index];
		if (current == '-' && exact)
		{
			index++;
			start = index;
			while (index < start + 6 && CharClassifier.HasSurrogateFlag(CharClassifier.GetCharFlags(data[index])))
			{
				index++;
			}
			if (index == start)
			{
				return c;
			}
		}
		current = data[index];
		flags = CharClassifier.GetCharFlags(current);
		pos = index;
		return current;
	}

	/// <summary>
	/// Consumes url characters and escapes until one is rejected or the buffer ends, leaving pos on
	/// the rejected character.
	/// </summary>
	private char ReadUrl(char c, ref WindowStyle flags, ref int pos)
	{
		int limit = end;
		while (ConsumeUrlChar(ref c, ref pos))
		{
			if (pos == limit)
			{
				break;
			}
			c = buffer[pos];
		}
		flags = CharClassifier.GetCharFlags(c);
		return c;
	}

	private bool ConsumeUrlChar(ref char c, ref int pos)
	{
		if (PageTable.TryReadEscape(buffer, end, ref c, ref pos))
		{
			return true;
		}
		if (!IsUrlChar(c, CharClassifier.GetCharFlags(c), pos))
		{
			return false;
		}
		pos++;
		return true;
	}

	/// <summary>
	/// Skips runs of whitespace and comments. A run is recorded while the writer is busy, with
	/// token 0 when insignificant, otherwise with the same code the value and selector parsers use
	/// for pending spaces.
	/// </summary>
	private char SkipWhitespace(char c, ref WindowStyle flags, ref int pos, bool insignificant)
	{
		char[] data = buffer;
		int limit = end;
		while (true)
		{
			if (!CharClassifier.HasWhitespaceFlag(flags))
			{
				if (c != '/')
				{
					return c;
				}
				// A '/' starts a comment only when followed by '*'; a lone '/' is returned, for
				// example as a value separator.
				if (pos >= limit || data[pos + 1] != '*')
				{
					return c;
				}
				c = SkipComment(c, ref flags, ref pos);
				if (pos == limit)
				{
					return c;
				}
				continue;
			}
			int start = pos;
			do
			{
				if (++pos == limit)
				{
					return c;
				}
				c = data[pos];
				flags = CharClassifier.GetCharFlags(c);
			}
			while (CharClassifier.HasWhitespaceFlag(flags));
			if (output.IsBusy())
			{
				WriteToken(insignificant ? 0u : 134217728u, start, ref pos);
			}
		}
	}

	/// <summary>
	/// The mode takes effect at the next ReadToken call, and Reset does not change it.
	/// </summary>
	internal void SetMode(Anchor value)
	{
		mode = value;
	}

	/// <summary>
	/// Error recovery that stops after a ';' at brace depth zero or after the '}' that brings
	/// braceDepth back to zero. Quoted strings are skipped whole. From "a{b:c;d}e", the ';' lies
	/// inside the block, so pos stops after '}', on 'e'.
	/// </summary>
	private char SkipStatement(char c, ref WindowStyle flags, ref int pos)
	{
		int limit = end;
		char[] data = buffer;
		while (true)
		{
			if (c == '"' || c == '\'')
			{
				c = ReadString(c, ref flags, ref pos, false);
				if (pos == limit)
				{
					return c;
				}
				continue;
			}
			if (c == '{')
			{
				braceDepth++;
			}
			else if (c == '}')
			{
				if (braceDepth > 0)
				{
					braceDepth--;
				}
				if (braceDepth == 0)
				{
					c = data[++pos];
					flags = CharClassifier.GetCharFlags(c);
					return c;
				}
			}
			else if (c == ';' && braceDepth == 0)
			{
				c = data[++pos];
				flags = CharClassifier.GetCharFlags(c);
				return c;
			}
			if (++pos == limit)
			{
				return c;
			}
			c = data[pos];
		}
	}

	/// <summary>
	/// Disposes the reader and drops the reader, buffer and scanner references; the writer in
	/// output is left as is.
	/// </summary>
	void IDisposable.Dispose()
	{
		if (reader != null)
		{
			((IDisposable)reader).Dispose();
		}
		reader = null;
		buffer = null;
		scanner = null;
		GC.SuppressFinalize(this);
	}
}
