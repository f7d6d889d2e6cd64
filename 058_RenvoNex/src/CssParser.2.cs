/*
 * Scans CSS text in a character buffer, as a whole style sheet or as a bare declaration list, and
 * hands the pieces it recognizes to a FormulaParser as a kind code with start and end offsets.
 * ParseNext refills the buffer from the TextScanner when it is used up, then descends through
 * ParseStatement or ParseDeclarations into the nested readers. Each reader takes the current
 * character, its AccessMask and the position by reference, advances them together and returns the
 * new current character. Reaching bufferEnd, which AddToken also forces when the sink refuses a
 * token, makes every caller return. Errors set the shared invalid field, which ParseStatement
 * clears before skipping the rest of the statement.
 */
using System;

internal class CssParser : IDisposable
{
	internal const int ChunkSize = 32768;

	internal const int MaxBufferLength = 524288;

	/// <summary>
	/// Set when a ParseNext call ends exactly at bufferEnd or a declaration list stops early; later
	/// calls then return 1 at once until Reset clears it.
	/// </summary>
	private bool endOfInput;

	private TextScanner source;

	/// <summary>
	/// Raised by any reader that meets a character it cannot accept; readers return as soon as it
	/// is set, and only ParseStatement clears it after skipping the broken statement.
	/// </summary>
	private bool invalid;

	/// <summary>
	/// Running hash built by ReadName. Callers that need the hash of one name zero it before
	/// reading; the others let it continue from the previous name.
	/// </summary>
	private int nameHash;

	private char[] buffer;

	private int parsePosition;

	/// <summary>
	/// Exclusive end of the valid text in buffer. Any reader that reaches it returns immediately,
	/// which unwinds the whole descent.
	/// </summary>
	private int bufferEnd;

	/// <summary>
	/// Only ClientMode.StyleSheet parses full statements; every other value makes ParseNext read a
	/// bare declaration list.
	/// </summary>
	private ClientMode mode;

	private int bufferBase;

	/// <summary>
	/// Counts open braces across ParseBlock and SkipStatement. A block that fails after its '{' has
	/// been counted therefore still makes SkipStatement run on to the matching '}'.
	/// </summary>
	private int braceDepth;

	/// <summary>
	/// Pseudo-class names whose parenthesized argument is read as one identifier; filled by the
	/// static constructor.
	/// </summary>
	private static readonly string[] identifierFunctions;

	/// <summary>
	/// Value function names that are accepted without a MarkItemValid call; url is handled apart in
	/// ParseTerm.
	/// </summary>
	private static readonly string[] valueFunctions;

	private StreamParser matcher;

	/// <summary>
	/// Receives every token through AddToken and the qvp overloads, and is reset whenever a
	/// statement is abandoned or a new ParseNext call begins.
	/// </summary>
	protected FormulaParser tokens;

	internal CssParser(TextScanner scanner, int capacity, bool reserved)
	{
		source = scanner;
		tokens = new FormulaParser(null, 256, 256, capacity);
		matcher = tokens.State2();
	}

	/// <summary>
	/// ch and position are value parameters, so TryReadEscape moves only these copies. The caller's
	/// position stays put and only the yes or no answer is used.
	/// </summary>
	private bool StartsEscape(char ch, int position)
	{
		return StreamParser.TryReadEscape(buffer, bufferEnd, ref ch, ref position);
	}

	/// <summary>
	/// A name character is a name start (escapes included), a character for which
	/// CharClassifier.lup holds, or '-'.
	/// </summary>
	private bool IsNameChar(char ch, AccessMask flags, int position)
	{
		if (IsNameStart(ch, flags, position))
		{
			return true;
		}
		if (CharClassifier.lup(flags))
		{
			return true;
		}
		return ch == '-';
	}

	/// <summary>
	/// Same test without the escape check; TryConsumeNameChar tries escapes itself before calling
	/// it.
	/// </summary>
	private static bool IsNameChar(char ch, AccessMask flags)
	{
		if (IsNameStart(ch, flags))
		{
			return true;
		}
		if (CharClassifier.lup(flags))
		{
			return true;
		}
		return ch == '-';
	}

	/// <summary>
	/// Copies length characters from start into a new string and compares ordinally ignoring case,
	/// so "PAGE" matches "page"; the copy is made on every call.
	/// </summary>
	private bool MatchesIgnoreCase(string value, int start, int length)
	{
		return value.Equals(new string(buffer, start, length), StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Falls back to the escape check only when the character alone is not a name start.
	/// </summary>
	private bool IsNameStart(char ch, AccessMask flags, int position)
	{
		if (!IsNameStart(ch, flags))
		{
			return StartsEscape(ch, position);
		}
		return true;
	}

	/// <summary>
	/// Accepts characters with CharClassifier.HasFlagEight, '_' and any character above U+007F, so
	/// non-ASCII characters can begin names.
	/// </summary>
	private static bool IsNameStart(char ch, AccessMask flags)
	{
		if (CharClassifier.HasFlagEight(flags))
		{
			return true;
		}
		if (ch == '_')
		{
			return true;
		}
		return ch > '\u007f';
	}

	/// <summary>
	/// end is exclusive; callers pass the position just past the name, which sits on the '('.
	/// </summary>
	private bool MatchesAny(string[] values, int start, int end)
	{
		int length = end - start;
		for (int i = 0; i < values.Length; i++)
		{
			if (MatchesIgnoreCase(values[i], start, length))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// As the static test, with an escape starting at position also accepted.
	/// </summary>
	private bool IsUrlChar(char ch, AccessMask flags, int position)
	{
		if (!IsUrlChar(ch, flags))
		{
			return StartsEscape(ch, position);
		}
		return true;
	}

	/// <summary>
	/// Below '*' only '!' and '#' through '&amp;' pass, which rejects space, control characters,
	/// both quote marks, '(' and ')'. From '*' upward everything but DEL passes.
	/// </summary>
	private static bool IsUrlChar(char ch, AccessMask flags)
	{
		if (ch < '*')
		{
			if (ch < '#')
			{
				return ch == '!';
			}
			return ch <= '&';
		}
		return ch != '\u007f';
	}

	/// <summary>
	/// Parses one unit per call: one statement in style-sheet mode, or the whole declaration list
	/// otherwise. A return of 1 means nothing was produced: input was exhausted, no progress was
	/// made, or a declaration list stopped before bufferEnd.
	/// </summary>
	internal byte ParseNext()
	{
		if (endOfInput)
		{
			return 1;
		}
		// Each call starts from an empty token set, so tokens left from the previous call are
		// dropped.
		tokens.Reset();
		if (parsePosition >= bufferEnd)
		{
			// Hands buffer, bufferBase, parsePosition and bufferEnd to the scanner by reference
			// for a refill; bufferEnd left at 0 means there is no input.
			source.__n5feceb66ffc86f38d952786c(ref buffer, ref bufferBase, ref parsePosition, ref bufferEnd);
			if (bufferEnd == 0)
			{
				return 1;
			}
			tokens.WriteText(buffer, bufferBase);
		}
		int position = parsePosition;
		int end = bufferEnd;
		char ch = buffer[position];
		AccessMask flags = CharClassifier.GetCharFlags(ch);
		int start = position;
		if (mode != ClientMode.StyleSheet)
		{
			ParseDeclarations(ch, ref flags, ref position);
			// Reaching bufferEnd is the only accepted finish for a declaration list. Stopping
			// earlier, for example at a stray '}' in "color: red }", ends input and discards this
			// call's tokens.
			if (position < end)
			{
				endOfInput = true;
				tokens.Reset();
				return 1;
			}
			if (tokens.IsFailed())
			{
				tokens.Process();
			}
		}
		else
		{
			ParseStatement(ch, ref flags, ref position);
			// No characters consumed means the statement loop could not move, so stop instead of
			// calling again at the same place.
			if (start >= position)
			{
				tokens.Reset();
				return 1;
			}
			if (tokens.IsFailed())
			{
				tokens.Advance();
			}
		}
		// A later call refills only when this one consumed the whole buffer; otherwise it resumes
		// at the saved position.
		endOfInput = position == end;
		parsePosition = position;
		return matcher.CurrentByte();
	}

	/// <summary>
	/// When qvp refuses the span, position jumps to bufferEnd. Since every reader checks position
	/// == end after each step, this aborts the current unit at every level of the descent.
	/// </summary>
	private void AddToken(uint kind, int start, ref int position)
	{
		if (!tokens.qvp(kind, start, position))
		{
			position = bufferEnd;
		}
	}

	/// <summary>
	/// Drops the buffer and zeroes the four indexes and braceDepth so the next ParseNext refills
	/// from the scanner; invalid, nameHash and mode are kept.
	/// </summary>
	internal void Reset()
	{
		endOfInput = false;
		buffer = null;
		bufferBase = (parsePosition = (bufferEnd = (braceDepth = 0)));
	}

	private char ParseAtRule(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		int start = position;
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		if (!IsNameStart(ch, flags, position))
		{
			invalid = true;
			return ch;
		}
		tokens.qvp(start, (byte)4);
		// HasItemRoom false means the sink can take no more items, so parsing stops by jumping to
		// the end.
		if (!tokens.HasItemRoom())
		{
			position = end;
			return ch;
		}
		nameHash = 0;
		int length;
		ch = ReadName(ch, ref flags, ref position, out length);
		tokens.GrowItems();
		AddToken(251658240u, start, ref position);
		tokens.qvp(length, EntityTable.oxw(nameHash));
		if (position == end)
		{
			return ch;
		}
		// The comparison skips the '@': for "@page " with '@' at 0, ReadName stops at 5, and
		// buffer[1..4] is compared with length 5 - 0 - 1 = 4.
		if (MatchesIgnoreCase("page", start + 1, position - start - 1))
		{
			ch = ParsePageSelector(ch, ref flags, ref position);
			if (position == end)
			{
				return ch;
			}
		}
		else if (!MatchesIgnoreCase("font-face", start + 1, position - start - 1))
		{
			invalid = true;
			return ch;
		}
		tokens.CommitItem();
		return ParseBlock(ch, ref flags, ref position);
	}

	/// <summary>
	/// Entered on '-' and accepts only "--&gt;". With '-' at p it checks buffer[p+1] and
	/// buffer[p+2] and lands on p+3, which must lie below bufferEnd; a shorter tail is treated as
	/// end of input, and a mismatch skips the rest of the statement.
	/// </summary>
	private char SkipCdc(char ch, ref AccessMask flags, ref int position)
	{
		position++;
		if (position + 2 >= bufferEnd)
		{
			position = bufferEnd;
			return ch;
		}
		if (buffer[position++] != '-' || buffer[position++] != '>')
		{
			return SkipStatement(ch, ref flags, ref position);
		}
		ch = buffer[position];
		flags = CharClassifier.GetCharFlags(ch);
		return ch;
	}

	/// <summary>
	/// Same scheme for "&lt;!--": with '&lt;' at p it checks p+1 through p+3 and lands on p+4.
	/// </summary>
	private char SkipCdo(char ch, ref AccessMask flags, ref int position)
	{
		position++;
		if (position + 3 >= bufferEnd)
		{
			position = bufferEnd;
			return ch;
		}
		if (buffer[position++] != '!' || buffer[position++] != '-' || buffer[position++] != '-')
		{
			return SkipStatement(ch, ref flags, ref position);
		}
		ch = buffer[position];
		flags = CharClassifier.GetCharFlags(ch);
		return ch;
	}

	private char SkipComment(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		int start = position;
		ch = buffer[++position];
		while (true)
		{
			if (++position == end)
			{
				return ch;
			}
			if (buffer[position] == '*' && position + 1 != end && buffer[position + 1] == '/')
			{
				break;
			}
		}
		position += 2;
		if (position == end)
		{
			return ch;
		}
		if (tokens.IsBusy())
		{
			AddToken(0u, start, ref position);
		}
		ch = buffer[position];
		flags = CharClassifier.GetCharFlags(ch);
		return ch;
	}

	/// <summary>
	/// Reads '{', a declaration list and '}', emitting the same kind for both braces. braceDepth
	/// rises before the declarations, so if they fail the count still holds the open brace for
	/// SkipStatement.
	/// </summary>
	private char ParseBlock(char ch, ref AccessMask flags, ref int position)
	{
		ch = SkipWhitespace(ch, ref flags, ref position, false);
		if (position == bufferEnd)
		{
			return ch;
		}
		if (ch != '{')
		{
			invalid = true;
			return ch;
		}
		braceDepth++;
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		AddToken(234881024u, position - 1, ref position);
		if (position == bufferEnd)
		{
			return ch;
		}
		ch = SkipWhitespace(ch, ref flags, ref position, true);
		if (position == bufferEnd)
		{
			return ch;
		}
		ch = ParseDeclarations(ch, ref flags, ref position);
		if (position == bufferEnd)
		{
			return ch;
		}
		if (ch != '}')
		{
			invalid = true;
			return ch;
		}
		braceDepth--;
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		AddToken(234881024u, position - 1, ref position);
		return ch;
	}

	/// <summary>
	/// Reads "name : value" entries separated by ';'. Any character other than ';' after an entry,
	/// such as '}', calls Process and returns it to the caller. Each consumed ';' moves position
	/// past start, so the loop leaves only through those returns.
	/// </summary>
	private char ParseDeclarations(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		tokens.qvp(position);
		int start;
		do
		{
			start = position;
			ch = SkipWhitespace(ch, ref flags, ref position, true);
			if (position == end)
			{
				return ch;
			}
			if (IsNameStart(ch, flags, position))
			{
				// HasSegmentRoom false means the sink can hold no more declarations; parsing
				// stops.
				if (!tokens.HasSegmentRoom())
				{
					position = end;
					return ch;
				}
				// Zeroed so the hash covers this property name alone.
				nameHash = 0;
				int nameStart = position;
				int length;
				ch = ReadName(ch, ref flags, ref position, out length);
				tokens.GrowState();
				AddToken(671088640u, nameStart, ref position);
				tokens.ReadCode(length, EntityTable.oxw(nameHash));
				if (position == end)
				{
					return ch;
				}
				ch = SkipWhitespace(ch, ref flags, ref position, true);
				if (position == end)
				{
					return ch;
				}
				// A name without ':' ends the list here; MarkItemValid is called and the character
				// is left for the caller.
				if (ch != ':')
				{
					tokens.MarkItemValid();
					return ch;
				}
				ch = buffer[++position];
				flags = CharClassifier.GetCharFlags(ch);
				AddToken(687865856u, position - 1, ref position);
				if (position == end)
				{
					return ch;
				}
				ch = SkipWhitespace(ch, ref flags, ref position, true);
				if (position == end)
				{
					return ch;
				}
				// EndItem, ParseValue, EmitSegment and MarkEnd run in this order around the value;
				// the closing pair is skipped when the value runs to bufferEnd.
				tokens.EndItem();
				ch = ParseValue(ch, ref flags, ref position);
				if (position == end)
				{
					return ch;
				}
				tokens.EmitSegment();
				tokens.MarkEnd();
				ch = SkipWhitespace(ch, ref flags, ref position, true);
				if (position == end)
				{
					return ch;
				}
			}
			if (ch != ';')
			{
				tokens.Process();
				return ch;
			}
			ch = buffer[++position];
			flags = CharClassifier.GetCharFlags(ch);
			AddToken(234881024u, position - 1, ref position);
			if (position == end)
			{
				return ch;
			}
		}
		while (start < position);
		return ch;
	}

	/// <summary>
	/// Reads terms separated by whitespace, '/' or ','. The loop stops when two terms have nothing
	/// between them, or when no term follows a gap; then the one-argument qvp is called with the
	/// separator or whitespace kinds just passed, as for "a," with nothing after the comma.
	/// </summary>
	private char ParseTermList(char ch, ref AccessMask flags, ref int position, int depth)
	{
		int end = bufferEnd;
		int start = position;
		ch = ParseTerm(ch, ref flags, ref position, depth);
		if (position == end)
		{
			return ch;
		}
		while (start < position)
		{
			bool sawSpace = false;
			bool sawSeparator = false;
			start = position;
			ch = SkipWhitespace(ch, ref flags, ref position, false);
			if (position == end)
			{
				return ch;
			}
			if (start < position)
			{
				sawSpace = true;
			}
			if (ch == '/' || ch == ',')
			{
				ch = buffer[++position];
				flags = CharClassifier.GetCharFlags(ch);
				if (position == end)
				{
					return ch;
				}
				AddToken(738197504u, position - 1, ref position);
				sawSeparator = true;
				ch = SkipWhitespace(ch, ref flags, ref position, true);
				if (position == end)
				{
					return ch;
				}
			}
			else if (start == position)
			{
				return ch;
			}
			start = position;
			ch = ParseTerm(ch, ref flags, ref position, depth);
			if (position == end)
			{
				return ch;
			}
			if (start == position)
			{
				if (sawSeparator)
				{
					tokens.qvp(738197504u);
				}
				if (sawSpace)
				{
					tokens.qvp(134217728u);
				}
				return ch;
			}
		}
		return ch;
	}

	/// <summary>
	/// Consumes name characters and escapes, counting each as one in length and folding the ch left
	/// by each consumption into nameHash through EntityTable.oxw. The hash continues from the
	/// current nameHash, so callers wanting the hash of this name alone zero it first.
	/// </summary>
	private char ReadName(char ch, ref AccessMask flags, ref int position, out int length)
	{
		length = 0;
		int end = bufferEnd;
		int hash = nameHash;
		while (TryConsumeNameChar(ref ch, ref position))
		{
			length++;
			hash = EntityTable.oxw(hash, ch);
			if (position == end)
			{
				break;
			}
			ch = buffer[position];
		}
		nameHash = hash;
		flags = CharClassifier.GetCharFlags(ch);
		return ch;
	}

	/// <summary>
	/// Tries an escape first, which advances position itself; otherwise a plain name character
	/// moves position by one.
	/// </summary>
	private bool TryConsumeNameChar(ref char ch, ref int position)
	{
		if (StreamParser.TryReadEscape(buffer, bufferEnd, ref ch, ref position))
		{
			return true;
		}
		if (!IsNameChar(ch, CharClassifier.GetCharFlags(ch)))
		{
			return false;
		}
		position++;
		return true;
	}

	/// <summary>
	/// Consumes characters while CharClassifier.lup holds and emits one token over the run, even an
	/// empty one, as when a term starts with '.'.
	/// </summary>
	private char ReadDigits(char ch, ref AccessMask flags, ref int position)
	{
		int start = position;
		while (CharClassifier.lup(flags))
		{
			ch = buffer[++position];
			flags = CharClassifier.GetCharFlags(ch);
		}
		AddToken(939524096u, start, ref position);
		return ch;
	}

	private char ParsePageSelector(char ch, ref AccessMask flags, ref int position)
	{
		ch = SkipWhitespace(ch, ref flags, ref position, false);
		if (position == bufferEnd)
		{
			return ch;
		}
		if (IsNameStart(ch, flags, position))
		{
			tokens.CommitItem();
			int nameStart = position;
			int length;
			ch = ReadName(ch, ref flags, ref position, out length);
			tokens.GrowItems();
			AddToken(1174405120u, nameStart, ref position);
			tokens.qvp(length, EntityTable.oxw(nameHash));
			if (position == bufferEnd)
			{
				return ch;
			}
			tokens.qvp(ModeChoice.Descendant, false);
		}
		if (ch == ':')
		{
			ch = buffer[++position];
			flags = CharClassifier.GetCharFlags(ch);
			AddToken(1191182336u, position - 1, ref position);
			if (position == bufferEnd)
			{
				return ch;
			}
			// A ':' with no name after it calls the one-argument qvp with the ':' kind and
			// returns.
			if (!IsNameStart(ch, flags, position))
			{
				tokens.qvp(301989888u);
				return ch;
			}
			int pseudoStart = position;
			int pseudoLength;
			ch = ReadName(ch, ref flags, ref position, out pseudoLength);
			tokens.qvp((byte)1);
			AddToken(1207959552u, pseudoStart, ref position);
			tokens.BeginItem();
			if (position == bufferEnd)
			{
				return ch;
			}
		}
		return SkipWhitespace(ch, ref flags, ref position, false);
	}

	/// <summary>
	/// Reads the term list, then an optional '!' and a name; whitespace may sit between them, so "!
	/// important" is read too. Any name other than "important", or a '!' with no name after it,
	/// calls MarkItemValid.
	/// </summary>
	private char ParseValue(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		ch = ParseTermList(ch, ref flags, ref position, 0);
		if (position == end || ch != '!')
		{
			return ch;
		}
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		if (position == end)
		{
			tokens.MarkItemValid();
			return ch;
		}
		AddToken(704643072u, position - 1, ref position);
		ch = SkipWhitespace(ch, ref flags, ref position, true);
		if (position == end)
		{
			tokens.MarkItemValid();
			return ch;
		}
		if (!IsNameStart(ch, flags, position))
		{
			tokens.MarkItemValid();
			return ch;
		}
		int nameStart = position;
		int length;
		ch = ReadName(ch, ref flags, ref position, out length);
		AddToken(721420288u, nameStart, ref position);
		if (position == end)
		{
			return ch;
		}
		if (!MatchesIgnoreCase("important", nameStart, position - nameStart))
		{
			tokens.MarkItemValid();
		}
		return ch;
	}

	/// <summary>
	/// A selector group followed by a block; the block is not tried when the selectors set invalid
	/// or reached bufferEnd.
	/// </summary>
	private char ParseRuleSet(char ch, ref AccessMask flags, ref int position)
	{
		tokens.qvp(position, (byte)6);
		ch = ParseSelectorGroup(ch, ref flags, ref position);
		if (position == bufferEnd || invalid)
		{
			return ch;
		}
		return ParseBlock(ch, ref flags, ref position);
	}

	/// <summary>
	/// Entered on '['. Reads an attribute name, then an optional '=', "~=" or "|=" with a value
	/// written as a name or a quoted string, and requires ']'. For "[lang|=en]" tokens cover '[',
	/// "lang", "|=", "en" and ']'.
	/// </summary>
	private char ParseAttributeSelector(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		AddToken(419430400u, position - 1, ref position);
		if (position == end)
		{
			return ch;
		}
		ch = SkipWhitespace(ch, ref flags, ref position, true);
		if (position == end)
		{
			return ch;
		}
		if (!IsNameStart(ch, flags, position))
		{
			invalid = true;
			return ch;
		}
		int start = position;
		int length;
		ch = ReadName(ch, ref flags, ref position, out length);
		AddToken(436207616u, start, ref position);
		if (position == end)
		{
			return ch;
		}
		ch = SkipWhitespace(ch, ref flags, ref position, true);
		if (position == end)
		{
			return ch;
		}
		// start marks where an operator would begin; position moving past it is how the code knows
		// one was read.
		start = position;
		if (ch == '=')
		{
			ch = buffer[++position];
			flags = CharClassifier.GetCharFlags(ch);
			AddToken(452984832u, position - 1, ref position);
			if (position == end)
			{
				return ch;
			}
		}
		else if ((ch == '~' || ch == '|') && buffer[position + 1] == '=')
		{
			position += 2;
			AddToken(ch == '~' ? 469762048u : 486539264u, position - 2, ref position);
			if (position == end)
			{
				return ch;
			}
			ch = buffer[position];
			flags = CharClassifier.GetCharFlags(ch);
		}
		// Without an operator no value is read, and ']' must follow the name.
		if (start < position)
		{
			ch = SkipWhitespace(ch, ref flags, ref position, true);
			if (position == end)
			{
				return ch;
			}
			if (IsNameStart(ch, flags, position))
			{
				int valueStart = position;
				ch = ReadName(ch, ref flags, ref position, out length);
				AddToken(503316480u, valueStart, ref position);
				if (position == end)
				{
					return ch;
				}
			}
			else if (ch == '"' || ch == '\'')
			{
				int valueStart = position;
				ch = ReadString(ch, ref flags, ref position, false);
				AddToken(520093696u, valueStart, ref position);
				if (position == end)
				{
					return ch;
				}
			}
			ch = SkipWhitespace(ch, ref flags, ref position, true);
			if (position == end)
			{
				return ch;
			}
		}
		if (ch != ']')
		{
			invalid = true;
			return ch;
		}
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		AddToken(536870912u, position - 1, ref position);
		return ch;
	}

	/// <summary>
	/// Entered on the character after ':'. Only names listed in identifierFunctions take an
	/// "(identifier)" argument, as in ":lang(fr)"; for any other name a following '(' is left
	/// unconsumed for the caller.
	/// </summary>
	private char ParsePseudo(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		// A ':' with no name after it reports the ':' kind again through the one-argument qvp.
		if (!IsNameStart(ch, flags, position))
		{
			tokens.qvp(301989888u);
			return ch;
		}
		int start = position;
		int length;
		ch = ReadName(ch, ref flags, ref position, out length);
		AddToken(318767104u, start, ref position);
		if (position == end || ch != '(')
		{
			return ch;
		}
		if (!MatchesAny(identifierFunctions, start, position))
		{
			return ch;
		}
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		if (position == end)
		{
			return ch;
		}
		AddToken(855638016u, position - 1, ref position);
		ch = SkipWhitespace(ch, ref flags, ref position, true);
		if (position == end)
		{
			return ch;
		}
		if (!IsNameStart(ch, flags, position))
		{
			invalid = true;
			return ch;
		}
		start = position;
		ch = ReadName(ch, ref flags, ref position, out length);
		AddToken(335544320u, start, ref position);
		if (position == end)
		{
			return ch;
		}
		ch = SkipWhitespace(ch, ref flags, ref position, true);
		if (position == end)
		{
			return ch;
		}
		if (ch != ')')
		{
			invalid = true;
			return ch;
		}
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		AddToken(872415232u, position - 1, ref position);
		return ch;
	}

	/// <summary>
	/// Reads simple selectors joined by combinators and commas. Whitespace sets Descendant and an
	/// explicit character overrides it: in "a &gt; b" the space picks Descendant, '&gt;' replaces
	/// it with Child, and once "b" is read qvp(Child, true) records it. A comma records None.
	/// </summary>
	private char ParseSelectorGroup(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		int start = position;
		ch = ParseSimpleSelector(ch, ref flags, ref position);
		if (position == end || invalid)
		{
			return ch;
		}
		while (start < position)
		{
			ModeChoice combinator = ModeChoice.None;
			bool sawSpace = false;
			bool sawCombinator = false;
			start = position;
			ch = SkipWhitespace(ch, ref flags, ref position, false);
			if (position == end)
			{
				return ch;
			}
			if (start < position)
			{
				sawSpace = true;
				combinator = ModeChoice.Descendant;
			}
			if (ch == '+' || ch == '>' || ch == ',')
			{
				if (ch == '+')
				{
					combinator = ModeChoice.Adjacent;
				}
				else if (ch == '>')
				{
					combinator = ModeChoice.Child;
				}
				else
				{
					combinator = ModeChoice.None;
				}
				ch = buffer[++position];
				flags = CharClassifier.GetCharFlags(ch);
				if (position == end)
				{
					return ch;
				}
				AddToken(285212672u, position - 1, ref position);
				sawCombinator = true;
				ch = SkipWhitespace(ch, ref flags, ref position, true);
				if (position == end)
				{
					return ch;
				}
			}
			else if (start == position)
			{
				return ch;
			}
			start = position;
			ch = ParseSimpleSelector(ch, ref flags, ref position);
			// Nothing followed the gap, so report the combinator or whitespace kinds just passed
			// and stop.
			if (start == position)
			{
				if (sawCombinator)
				{
					tokens.qvp(285212672u);
				}
				if (sawSpace)
				{
					tokens.qvp(134217728u);
				}
				return ch;
			}
			if (invalid)
			{
				return ch;
			}
			tokens.qvp(combinator, true);
			if (position == end)
			{
				return ch;
			}
		}
		return ch;
	}

	/// <summary>
	/// Handles at most one "[...]", ":name", ".name" or "#name" part per call and returns any other
	/// character untouched. Each branch calls qvp with its own byte before the part's tokens end
	/// and BeginItem after them.
	/// </summary>
	private char ParseSelectorPart(char ch, ref AccessMask flags, ref int position)
	{
		if (ch == '[')
		{
			tokens.qvp((byte)3);
			ch = ParseAttributeSelector(ch, ref flags, ref position);
			tokens.BeginItem();
			return ch;
		}
		int end = bufferEnd;
		if (ch == ':')
		{
			ch = buffer[++position];
			flags = CharClassifier.GetCharFlags(ch);
			AddToken(301989888u, position - 1, ref position);
			if (position == end)
			{
				return ch;
			}
			tokens.qvp((byte)1);
			ch = ParsePseudo(ch, ref flags, ref position);
			tokens.BeginItem();
			return ch;
		}
		if (ch != '.' && ch != '#')
		{
			return ch;
		}
		bool isClass = ch == '.';
		uint kind = isClass ? 352321536u : 385875968u;
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		AddToken(kind, position - 1, ref position);
		if (position == end)
		{
			return ch;
		}
		int nameStart = position;
		// A class name must start like an identifier (a name start or '-'), while an id may start
		// with any name character, including a digit.
		if (isClass ? IsNameStart(ch, flags, position) || ch == '-' : IsNameChar(ch, flags, position))
		{
			int length;
			ch = ReadName(ch, ref flags, ref position, out length);
			if (position == end)
			{
				return ch;
			}
		}
		// A bare '.' or '#' with no name reports its own kind again through the one-argument qvp
		// and skips BeginItem.
		if (nameStart == position)
		{
			tokens.qvp(kind);
			return ch;
		}
		tokens.qvp(isClass ? (byte)0 : (byte)2);
		AddToken(isClass ? 369098752u : 402653184u, nameStart, ref position);
		tokens.BeginItem();
		return ch;
	}

	/// <summary>
	/// Reads an optional type name or '*', then one selector part, and ends with CommitItem. A
	/// selector starting with '.', ':', '#' or '[' has no type and calls Flush2 instead of
	/// recording a name.
	/// </summary>
	private char ParseSimpleSelector(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		if (ch == '.' || ch == ':' || ch == '#' || ch == '[')
		{
			if (!tokens.HasItemRoom())
			{
				position = end;
				return ch;
			}
			tokens.Flush2();
		}
		else
		{
			if (!IsNameStart(ch, flags, position) && ch != '*')
			{
				return ch;
			}
			if (!tokens.HasItemRoom())
			{
				position = end;
				return ch;
			}
			nameHash = 0;
			int start = position;
			int length;
			// '*' counts as length 1 and is not hashed, so nameHash stays 0.
			if (ch == '*')
			{
				length = 1;
				ch = buffer[++position];
				flags = CharClassifier.GetCharFlags(ch);
			}
			else
			{
				ch = ReadName(ch, ref flags, ref position, out length);
			}
			tokens.GrowItems();
			AddToken(268435456u, start, ref position);
			tokens.qvp(length, EntityTable.oxw(nameHash));
			if (position == end)
			{
				return ch;
			}
		}
		ch = ParseSelectorPart(ch, ref flags, ref position);
		tokens.CommitItem();
		return ch;
	}

	/// <summary>
	/// Entered on the opening quote. Ends at the same quote, a carriage return, a form feed, or a
	/// line feed unless that line feed follows a backslash and carriage return. A backslash makes
	/// the next character ordinary: in 'a\'b' the escaped quote is passed and the last quote
	/// closes. Whichever character ended the string is consumed.
	/// </summary>
	private char ReadString(char ch, ref AccessMask flags, ref int position, bool reportUnterminated)
	{
		int end = bufferEnd;
		char quote = ch;
		char previous = '\0';
		char beforePrevious = '\0';
		while (true)
		{
			ch = buffer[++position];
			flags = CharClassifier.GetCharFlags(ch);
			if (position == end)
			{
				// Running into bufferEnd calls MarkItemValid only when the caller asks; attribute
				// values and skipped statements pass false.
				if (reportUnterminated)
				{
					tokens.MarkItemValid();
				}
				return ch;
			}
			if (previous == '\\')
			{
				// After an escaped character previous is cleared unless that character was a
				// carriage return. Thus a double backslash does not escape the quote after it, and
				// an escaped carriage return can still join a following line feed.
				beforePrevious = previous;
				previous = ch == '\r' ? ch : '\0';
				continue;
			}
			if (ch == quote || ch == '\r' || ch == '\f')
			{
				break;
			}
			if (ch == '\n' && (previous != '\r' || beforePrevious != '\\'))
			{
				break;
			}
			beforePrevious = previous;
			previous = ch;
		}
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		return ch;
	}

	/// <summary>
	/// Returns after one rule set or at-rule parsed without error, so ParseNext gets one statement
	/// per call. Comments, "&lt;!--" and "--&gt;" are passed over and the loop continues. A
	/// character that starts nothing, or a statement that set invalid, clears invalid, resets the
	/// tokens and skips to the end of the statement.
	/// </summary>
	private char ParseStatement(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		int start;
		do
		{
			start = position;
			ch = SkipWhitespace(ch, ref flags, ref position, true);
			if (position == end)
			{
				return ch;
			}
			if (IsNameStart(ch, flags, position) || ch == '*' || ch == '.' || ch == ':' || ch == '#' || ch == '[')
			{
				ch = ParseRuleSet(ch, ref flags, ref position);
				if (position == end || !invalid)
				{
					return ch;
				}
			}
			else if (ch == '@')
			{
				ch = ParseAtRule(ch, ref flags, ref position);
				if (position == end || !invalid)
				{
					return ch;
				}
			}
			else if (ch == '/' && position < end && buffer[position + 1] == '*')
			{
				ch = SkipComment(ch, ref flags, ref position);
				if (position == end)
				{
					return ch;
				}
			}
			else if (ch == '<')
			{
				ch = SkipCdo(ch, ref flags, ref position);
				if (position == end)
				{
					return ch;
				}
			}
			else if (ch == '-')
			{
				ch = SkipCdc(ch, ref flags, ref position);
				if (position == end)
				{
					return ch;
				}
			}
			else
			{
				invalid = true;
			}
			if (invalid)
			{
				invalid = false;
				tokens.Reset();
				ch = SkipStatement(ch, ref flags, ref position);
				if (position == end)
				{
					return ch;
				}
			}
		}
		while (start < position);
		return ch;
	}

	/// <summary>
	/// Reads one value term: an optional sign, then a number with optional fraction and a '%' or
	/// unit, a '#' name, a quoted string, or an identifier that may be a unicode range or a
	/// function call. A sign is accepted before a number or a function call; before anything else
	/// MarkItemValid is called.
	/// </summary>
	private char ParseTerm(char ch, ref AccessMask flags, ref int position, int depth)
	{
		int end = bufferEnd;
		bool signed = false;
		int start;
		int length;
		if (ch == '-' || ch == '+')
		{
			ch = buffer[++position];
			flags = CharClassifier.GetCharFlags(ch);
			if (position == end)
			{
				tokens.MarkItemValid();
				return ch;
			}
			AddToken(754974720u, position - 1, ref position);
			signed = true;
		}
		if (CharClassifier.lup(flags) || ch == '.')
		{
			ch = ReadDigits(ch, ref flags, ref position);
			if (position == end)
			{
				return ch;
			}
			if (ch == '.')
			{
				ch = buffer[++position];
				flags = CharClassifier.GetCharFlags(ch);
				AddToken(771751936u, position - 1, ref position);
				if (position == end)
				{
					return ch;
				}
				start = position;
				ch = ReadDigits(ch, ref flags, ref position);
				if (position == end)
				{
					return ch;
				}
				// A '.' followed by an empty run calls MarkItemValid.
				if (start == position)
				{
					tokens.MarkItemValid();
				}
			}
			if (ch == '%')
			{
				ch = buffer[++position];
				flags = CharClassifier.GetCharFlags(ch);
				AddToken(788529152u, position - 1, ref position);
				return ch;
			}
			if (IsNameStart(ch, flags, position))
			{
				start = position;
				ch = ReadName(ch, ref flags, ref position, out length);
				AddToken(805306368u, start, ref position);
			}
			return ch;
		}
		if (!IsNameStart(ch, flags, position))
		{
			if (signed)
			{
				tokens.MarkItemValid();
				return ch;
			}
			if (ch == '#')
			{
				ch = buffer[++position];
				flags = CharClassifier.GetCharFlags(ch);
				AddToken(889192448u, position - 1, ref position);
				if (position == end)
				{
					return ch;
				}
				if (!IsNameChar(ch, flags, position))
				{
					tokens.MarkItemValid();
					return ch;
				}
				start = position;
				ch = ReadName(ch, ref flags, ref position, out length);
				AddToken(905969664u, start, ref position);
				return ch;
			}
			if (ch == '"' || ch == '\'')
			{
				start = position;
				ch = ReadString(ch, ref flags, ref position, true);
				AddToken(922746880u, start, ref position);
			}
			return ch;
		}
		start = position;
		ch = ReadName(ch, ref flags, ref position, out length);
		AddToken(822083584u, start, ref position);
		if (position == end)
		{
			return ch;
		}
		int rangeStart = position;
		// A unicode range is recognized only when the identifier is the single letter u or U
		// directly followed by '+'; the range token starts at the '+'.
		if (ch == '+' && start + 1 == position && (buffer[start] == 'u' || buffer[start] == 'U'))
		{
			ch = ReadUnicodeRange(ch, ref flags, ref position);
			AddToken(838860800u, rangeStart, ref position);
			return ch;
		}
		if (ch != '(')
		{
			if (signed)
			{
				tokens.MarkItemValid();
			}
			return ch;
		}
		// Functions outside valueFunctions call MarkItemValid. url is one of them, but its
		// argument is still read as a string or a raw URL instead of a term list.
		bool isUrl = false;
		if (!MatchesAny(valueFunctions, start, position))
		{
			tokens.MarkItemValid();
			if (MatchesIgnoreCase("url", start, position - start))
			{
				isUrl = true;
			}
		}
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		if (position == end)
		{
			tokens.MarkItemValid();
			return ch;
		}
		AddToken(855638016u, position - 1, ref position);
		ch = SkipWhitespace(ch, ref flags, ref position, true);
		if (position == end)
		{
			tokens.MarkItemValid();
			return ch;
		}
		if (isUrl)
		{
			start = position;
			if (ch == '"' || ch == '\'')
			{
				ch = ReadString(ch, ref flags, ref position, true);
				AddToken(922746880u, start, ref position);
			}
			else
			{
				ch = ReadUrl(ch, ref flags, ref position);
				AddToken(973078528u, start, ref position);
			}
			if (position == end)
			{
				return ch;
			}
			ch = SkipWhitespace(ch, ref flags, ref position, true);
			if (position == end)
			{
				return ch;
			}
		}
		else
		{
			// depth counts enclosing functions: ParseValue starts at 0 and each call adds one, so
			// the seventeenth nested function is refused with MarkItemValid.
			if (++depth > 16)
			{
				tokens.MarkItemValid();
				return ch;
			}
			ch = ParseTermList(ch, ref flags, ref position, depth);
			if (position == end)
			{
				tokens.MarkItemValid();
				return ch;
			}
		}
		if (ch != ')')
		{
			tokens.MarkItemValid();
		}
		ch = buffer[++position];
		flags = CharClassifier.GetCharFlags(ch);
		AddToken(872415232u, position - 1, ref position);
		return ch;
	}

	/// <summary>
	/// Entered on the '+'. Reads up to six characters that pass CharClassifier.HasFlagSignBit; a
	/// '?' ends that run, takes further '?' up to six characters in all and forbids a '-' part. If
	/// the first run, or the part after '-', is empty, nothing is consumed. For "U+??)" both '?'
	/// are read and position lands on ')'.
	/// </summary>
	private char ReadUnicodeRange(char ch, ref AccessMask flags, ref int position)
	{
		char current;
		int start = position + 1;
		int index = start;
		bool allowRange = true;
		while (index < start + 6)
		{
			current = buffer[index];
			if (current == '?')
			{
				allowRange = false;
				index++;
				while (index < start + 6 && buffer[index] == '?')
				{
					index++;
				}
				break;
			}
			if (!CharClassifier.HasFlagSignBit(CharClassifier.GetCharFlags(current)))
			{
				if (index == start)
				{
					return ch;
				}
				break;
			}
			index++;
		}
		current = buffer[index];
		if (current == '-' && allowRange)
		{
			index++;
			start = index;
			while (index < start + 6)
			{
				current = buffer[index];
				if (!CharClassifier.HasFlagSignBit(CharClassifier.GetCharFlags(current)))
				{
					if (index == start)
					{
						return ch;
					}
					break;
				}
				index++;
			}
		}
		current = buffer[index];
		flags = CharClassifier.GetCharFlags(current);
		position = index;
		return current;
	}

	/// <summary>
	/// Consumes unquoted URL characters and escapes until one fails or bufferEnd is reached; ch is
	/// refreshed only while characters remain.
	/// </summary>
	private char ReadUrl(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		while (TryConsumeUrlChar(ref ch, ref position) && position != end)
		{
			ch = buffer[position];
		}
		flags = CharClassifier.GetCharFlags(ch);
		return ch;
	}

	private bool TryConsumeUrlChar(ref char ch, ref int position)
	{
		if (StreamParser.TryReadEscape(buffer, bufferEnd, ref ch, ref position))
		{
			return true;
		}
		if (!IsUrlChar(ch, CharClassifier.GetCharFlags(ch), position))
		{
			return false;
		}
		position++;
		return true;
	}

	/// <summary>
	/// Skips runs of characters for which CharClassifier.lug holds, plus comments, and returns on
	/// the first other character; a '/' not followed by '*' is returned as it is. When IsBusy
	/// holds, each run becomes a token of kind 0 if discard is set, else kind 134217728.
	/// </summary>
	private char SkipWhitespace(char ch, ref AccessMask flags, ref int position, bool discard)
	{
		int end = bufferEnd;
		while (true)
		{
			if (!CharClassifier.lug(flags) && ch != '/')
			{
				return ch;
			}
			if (ch == '/')
			{
				if (position >= end || buffer[position + 1] != '*')
				{
					return ch;
				}
				ch = SkipComment(ch, ref flags, ref position);
				if (position == end)
				{
					return ch;
				}
				continue;
			}
			int start = position;
			do
			{
				if (++position == end)
				{
					return ch;
				}
				ch = buffer[position];
				flags = CharClassifier.GetCharFlags(ch);
			}
			while (CharClassifier.lug(flags));
			if (tokens.IsBusy())
			{
				AddToken(discard ? 0u : 134217728u, start, ref position);
			}
		}
	}

	internal void SetState(ClientMode value)
	{
		mode = value;
	}

	/// <summary>
	/// Skips to the ';' or '}' that closes the current statement at brace depth 0 and consumes it;
	/// quoted strings are skipped whole, so braces inside them do not count. For "a { color red }"
	/// ParseBlock has already counted the '{', so the skip passes "red" and stops after '}' with
	/// braceDepth back at 0.
	/// </summary>
	private char SkipStatement(char ch, ref AccessMask flags, ref int position)
	{
		int end = bufferEnd;
		while (true)
		{
			if (ch == '"' || ch == '\'')
			{
				ch = ReadString(ch, ref flags, ref position, false);
				if (position == end)
				{
					return ch;
				}
				continue;
			}
			if (ch == '{')
			{
				braceDepth++;
			}
			else if (ch == '}' || ch == ';')
			{
				// A '}' never drives the count below zero, so a stray '}' at depth 0 ends the
				// statement just as ';' does.
				if (ch == '}' && braceDepth > 0)
				{
					braceDepth--;
				}
				if (braceDepth == 0)
				{
					ch = buffer[++position];
					flags = CharClassifier.GetCharFlags(ch);
					return ch;
				}
			}
			if (++position == end)
			{
				return ch;
			}
			ch = buffer[position];
		}
	}

	/// <summary>
	/// Disposes the scanner and drops the buffer and matcher; tokens is left as it is.
	/// </summary>
	void IDisposable.Dispose()
	{
		if (source != null)
		{
			((IDisposable)source).Dispose();
		}
		source = null;
		buffer = null;
		matcher = null;
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The same StreamParser whose CurrentByte ParseNext returns.
	/// </summary>
	internal StreamParser Matcher()
	{
		return matcher;
	}

	/// <summary>
	/// MatchesAny compares these case-insensitively, so "LANG" and "RGB" match too.
	/// </summary>
	static CssParser()
	{
		identifierFunctions = new string[1] { "lang" };
		valueFunctions = new string[2] { "rgb", "counter" };
	}
}
