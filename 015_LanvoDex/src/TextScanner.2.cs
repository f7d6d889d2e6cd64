/*
 * Reads a string forward from a movable cursor, by line, by segment, by single character, by count
 * or up to a terminator. Segments split on blanks, line breaks and the character kinds that
 * GetSeparatorKind assigns. Each Peek method calls its Read method and then puts Position back.
 * Static helpers count characters, test blank lines and measure leading or trailing blanks. After
 * Close drops the text, members that read it throw.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

using LanvoDex.Graphics;

internal class TextScanner 
{
	private string text;
	/// <summary>
	/// Starts at 0. The setter does no range check, and IsAtEnd tests only for equality with
	/// Length, so keep the value within 0 to Length.
	/// </summary>
	private int position;

	public TextScanner(string input)
	{
		if (input == null)
		{
			throw new ArgumentNullException(nameof(input));
		}
		text = input;
	}

	public bool IsAtEnd
	{
		get
		{
			return position == text.Length;
		}
	}

	public const char SpaceChar = ' ';
	public const char TabChar = '\t';

	private const RegexOptions BlankLineOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
	private const string BlankLinePattern = @"^[ \t]+$";
	private static readonly Regex BlankLineRegex = new Regex(BlankLinePattern, BlankLineOptions);
	public static readonly char[] WhiteSpaceChars = { SpaceChar, TabChar };

	public int Length
	{
		get
		{
			return text.Length;
		}
	}

	public int Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	/// <summary>
	/// Counts occurrences rather than returning an index: each match restarts the search one past
	/// it, so "a,b,c" with ',' gives 2.
	/// </summary>
	public static int IndexOfChar(string input, char cToIndex)
	{
		int count = 0, index = 0;

		if (input == null)
		{
			throw new ArgumentNullException(nameof(input));
		}
		while ((index = input.IndexOf(cToIndex, index)) != -1)
		{
			count++;
			index++;
		}

		return count;
	}

	/// <summary>
	/// Counts the characters of input that appear in chars, so "a b\tc" with WhiteSpaceChars gives
	/// 2.
	/// </summary>
	public static int IndexOfAnyChar(string input, char[] chars)
	{
		if (input == null)
		{
			throw new ArgumentNullException(nameof(input));
		}
		if (chars == null)
		{
			throw new ArgumentNullException(nameof(chars));
		}

		int count = 0, index = 0, len = input.Length;
		char c;

		while (index < len)
		{
			c = input[index];
			if (ContainsChar(chars, c))
			{
				count++;
			}

			index++;
		}

		return count;
	}

	/// <summary>
	/// Returns the rest of the current line without its break. For "ab\r\ncd" at 0 it returns "ab"
	/// and leaves Position at 4. An empty line returns "", not null.
	/// </summary>
	public string ReadWord()
	{
		int compPos = Position;
		char curChar;

		while (compPos < Length)
		{
			curChar = text[compPos];
			switch (curChar)
			{
				case '\n':
				case '\r':
					{
						// return a substring up to, but not including, the line break
						string retVal = text.Substring(Position, compPos - Position);
						Position = compPos + 1;

						// a \r followed by \n is consumed as one line break
						if (curChar == '\r' && Position < Length && '\n' == text[Position])
						{
							Position++;
						}

						return retVal;
					}
			}
			compPos++;
		}

		// Reached only when no line break remains. Null then means Position was already at or past
		// the end.
		if (compPos <= Position)
		{
			return null;
		}

		string rest = text.Substring(Position, compPos - Position);
		Position = compPos;
		return rest;
	}

	public string PeekWord()
	{
		string retVal;
		int tempStart = Position;
		retVal = ReadWord();
		Position = tempStart;
		return retVal;
	}

	/// <summary>
	/// Returns one token. For "ab cd" the first call gives "ab", the next gives " " alone, then
	/// "cd". A separator character ends a token and is kept in it, so "ab," gives "ab,".
	/// </summary>
	public string ReadSegment()
	{
		int compPos = Position;
		bool afterQuote = false;
		string retVal;

		while (compPos < Length)
		{
			char curChar = text[compPos];
			switch (curChar)
			{
				case '\n':
				case '\r':
					{
						retVal = text.Substring(Position, compPos - Position);
						Position = compPos + 1;

						// a \r followed by \n is consumed as one line break
						if (curChar == '\r' && Position < Length && '\n' == text[Position])
						{
							Position++;
						}

						return retVal;
					}

				case '\t':
				case ' ':
					{
						// a leading blank is returned on its own
						if (compPos == Position)
						{
							compPos++;
						}

						retVal = text.Substring(Position, compPos - Position);
						Position = compPos;
						return retVal;
					}

				default:
					{
						Separator separator = GetSeparatorKind(curChar);

						switch (separator)
						{
							case Separator.Separator:
								compPos++;
								retVal = text.Substring(Position, compPos - Position);
								Position = compPos;
								return retVal;

							case Separator.InitialQuotePunctuation:
								// A quote or opening mark at the start of a segment joins the text
								// after it, so "(ab" is one token. Later in a token it ends the
								// token before the mark: "ab(cd" gives "ab", then "(cd".
								if (compPos <= Position)
								{
									afterQuote = true;
								}
								else if (!afterQuote)
								{
									retVal = text.Substring(Position, compPos - Position);
									Position = compPos;
									return retVal;
								}
								break;

							case Separator.G7FFLetter:
								// The token pending before a wide letter is returned first unless
								// it began with a quote mark. Otherwise the wide letter ends the
								// segment.
								if (compPos > Position && !afterQuote)
								{
									retVal = text.Substring(Position, compPos - Position);
									Position = compPos;
									return retVal;
								}

								// a wide letter is returned together with a separator that follows it
								if (compPos + 1 < Length && GetSeparatorKind(text[compPos + 1]) == Separator.Separator)
								{
									compPos++;
								}

								compPos++;
								retVal = text.Substring(Position, compPos - Position);
								Position = compPos;
								return retVal;

							default:
								// An ordinary letter or digit clears afterQuote, so a later quote
								// mark ends the token again.
								afterQuote = false;
								break;
						}
						break;
					}
			}

			compPos++;
		}

		if (compPos <= Position)
		{
			return null;
		}

		string retVal1 = text.Substring(Position, compPos - Position);
		Position = compPos;
		return retVal1;
	}

	public string PeekSegment()
	{
		int tempStart = Position;
		string retVal = ReadSegment();
		Position = tempStart;
		return retVal;
	}

	public char ReadChar()
	{
		// Returns '\0' at the end, which looks the same as a NUL character in the text.
		if (IsAtEnd)
		{
			return '\0';
		}

		char c = text[position];
		position++;
		return c;
	}

	public string ReadChars(int count)
	{
		int i = 0;
		StringBuilder sb = new StringBuilder();

		// Stops at the end of the text, so the result can be shorter than count. A count of zero
		// or less gives "".
		while (!(IsAtEnd))
		{
			if (i < count)
			{
				char c = ReadChar();
				sb.Append(c);
				i++;
			}
			else
			{
				break;
			}
		}

		return sb.ToString();
	}

	public string ReadUntil(char terminator, bool keepTerminator)
	{
		StringBuilder sb = new StringBuilder();
		char curChar;

		// With no terminator found, everything remaining is returned and Position ends at Length.
		// A terminator that is not kept stays next in line, so a repeat call returns "".
		while (!IsAtEnd)
		{
			curChar = PeekChar();

			// the terminator is only consumed when it is kept
			if (curChar == terminator)
			{
				if (keepTerminator)
				{
					ReadChar();
					sb.Append(curChar);
				}
				break;
			}

			sb.Append(curChar);
			ReadChar();
		}

		return sb.ToString();
	}

	public char PeekChar()
	{
		int tempPos = Position;
		char c = ReadChar();
		Position = tempPos;

		return c;
	}

	public void Close()
	{
		text = null;
	}

	public string ReadRemainder()
	{
		string retVal;

		// At Position 0 the whole string is returned as it is. At the end, Substring gives "".
		if (Position == 0)
		{
			retVal = text;
		}
		else
		{
			int length_toEnd = Length - Position;
			retVal = text.Substring(Position, length_toEnd);
		}

		Position = Length;
		return retVal;
	}

	/// <summary>
	/// Letters and digits below 0x0800 give None, and from 0x0800 up give G7FFLetter. Other
	/// characters give InitialQuotePunctuation when their category is initial quote or opening
	/// punctuation, and Separator otherwise. Space, tab, line breaks, closing marks and final
	/// quotes therefore all give Separator, but ReadSegment handles blanks and line breaks before
	/// it asks.
	/// </summary>
	internal static Separator GetSeparatorKind(char testChar)
	{
		UnicodeCategory unicodeCategory;

		if (char.IsLetterOrDigit(testChar))
		{
			if (testChar >= 0x0800)
			{
				return Separator.G7FFLetter;
			}
			return Separator.None;
		}

		unicodeCategory = char.GetUnicodeCategory(testChar);
		switch (unicodeCategory)
		{
			case UnicodeCategory.InitialQuotePunctuation:
				return Separator.InitialQuotePunctuation;
			case UnicodeCategory.OpenPunctuation:
				return Separator.InitialQuotePunctuation;
			default:
				return Separator.Separator;
		}
	}

	internal static bool IsBlankLine(string testString)
	{
		// True only for a non-empty run of spaces and tabs. Null and "" give false. Because $ also
		// matches before a final newline, " \n" gives true.
		if (testString != null)
		{
			try
			{
				return BlankLineRegex.Match(testString).Success;
			}
			catch
			{
				return false;
			}
		}
		return false;
	}

	internal static bool IsSpace(char testChar)
	{
		return (testChar == SpaceChar);
	}

	internal static bool IsTab(char testChar)
	{
		return (testChar == TabChar);
	}

	/// <summary>
	/// Counts blanks from the left or the right end. "  ab\t" gives 2 from the left and 1 from the
	/// right, and a string of only blanks gives its full length.
	/// </summary>
	internal static int FindBoundary(string input, bool isToTheLeft)
	{
		// if input is null, throw
		if (input == null)
		{
			throw new ArgumentNullException(nameof(input));
		}

		// if it's zero length, we can't possibly have any blanks... return 0
		if (input.Length <= 0)
			return 0;

		int i;
		// the loop start and end are different depending on which direction we're
		// heading
		if (isToTheLeft)
		{
			i = 0;
		}
		else
		{
			i = input.Length - 1;
		}

		int counter = 0;

		for (; isToTheLeft ? i < input.Length : i >= 0; i = isToTheLeft ? i + 1 : i - 1)
		{
			// if we find a char that's NOT a space or a tab, then we're done.
			// stop the search and return current 'counter'
			char thisChar = input[i];
			if (!(IsSpace(thisChar) || IsTab(thisChar)))
				break;
			counter++;
		}
		return counter;
	}

	/// <summary>
	/// A linear scan; an empty array gives false.
	/// </summary>
	private static bool ContainsChar(char[] sourceString, char testChar)
	{
		if (sourceString == null)
		{
			throw new ArgumentNullException(nameof(sourceString));
		}
		int i = 0;
		while (true)
		{
			if (i >= sourceString.Length)
			{
				return false;
			}
			if (sourceString[i] == testChar)
			{
				return true;
			}
			i++;
		}
	}
}
