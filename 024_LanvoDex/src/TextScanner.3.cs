/*
 * Wraps a string in a cursor that moves an integer position forward, returning lines, words,
 * single characters, fixed-length runs or the remainder. ReadLine and ReadWord consume a trailing
 * "\n", "\r" or "\r\n" break without putting it in the result. PeekLine and PeekWord call those
 * readers and then restore the saved position. ReadWord decides where a word ends from the class
 * GetSeparatorKind gives each character. Static helpers count given characters or leading and
 * trailing spaces and tabs.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class TextScanner
{
	public const char SpaceChar = ' ';

	public const char TabChar = '\t';

	private const RegexOptions BlankOptions = RegexOptions.Compiled | RegexOptions.IgnoreCase;

	private const string BlankPattern = @"^[ \t]+$";

	public static readonly char[] WhitespaceChars = new char[] { ' ', '\t' };

	private static Regex blankRegex = new Regex(PdfNamedAction.b("", 2), RegexOptions.Compiled | RegexOptions.IgnoreCase);

	private string text;

	private int position;

	public TextScanner(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		text = A_0;
	}

	public bool IsAtEnd
	{
		get
		{
			return position == text.Length;
		}
	}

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

	public static int CountChar(string A_0, char A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		int result = 0;
		int index = 0;
		while (true)
		{
			index = A_0.IndexOf(A_1, index);
			if (index == -1)
			{
				break;
			}
			result++;
			// Step past the match before searching again; the Length check ends the loop once the
			// match was the last character, so counting 'a' in "aXa" finds indexes 0 and 2 and
			// returns 2.
			index++;
			if (index == A_0.Length)
			{
				break;
			}
		}
		return result;
	}

	public static int CountAnyChar(string A_0, char[] A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		int result = 0;
		int length = A_0.Length;
		// Each character of A_0 is checked against A_1 by a linear scan, so a character listed
		// twice in A_1 is still counted once per occurrence in A_0.
		for (int index = 0; index < length; index++)
		{
			if (Contains(A_1, A_0[index]))
			{
				result++;
			}
		}
		return result;
	}

	public string ReadLine()
	{
		int index = position;
		while (index < Length)
		{
			char c = text[index];
			if (c == '\n' || c == '\r')
			{
				string line = text.Substring(position, index - position);
				position = index + 1;
				// A '\r' directly followed by '\n' counts as one break, so "a\r\nb" yields "a"
				// then "b" with no empty line between them.
				if (c == '\r' && position < Length && text[position] == '\n')
				{
					position++;
				}
				return line;
			}
			index++;
		}
		// With no break left, null means nothing remained; otherwise the unterminated tail is
		// returned and the cursor moves to the end.
		if (index <= position)
		{
			return null;
		}
		string result = text.Substring(position, index - position);
		position = index;
		return result;
	}

	public string PeekLine()
	{
		int saved = position;
		string result = ReadLine();
		position = saved;
		return result;
	}

	public string ReadWord()
	{
		int index = position;
		// Set when the word starts with an opening quote or bracket, so the text after it stays in
		// that word; a letter below U+0800 clears it, which is why "(ab(" returns "(ab" and leaves
		// the second '('.
		bool afterOpening = false;
		while (index < Length)
		{
			char c = text[index];
			if (c == '\n' || c == '\r')
			{
				string line = text.Substring(position, index - position);
				position = index + 1;
				if (c == '\r' && position < Length && text[position] == '\n')
				{
					position++;
				}
				return line;
			}
			// A space or tab ends the word before it; when the cursor sits on the blank itself it
			// comes back as a one-character word, so a run of blanks is returned one at a time.
			if (c == '\t' || c == ' ')
			{
				if (index == position)
				{
					index++;
				}
				string word = text.Substring(position, index - position);
				position = index;
				return word;
			}
			Separator separator = GetSeparatorKind(c);
			switch (separator)
			{
			// A separator is kept as the last character of the word, so "abc, d" returns "abc,"
			// first.
			case Separator.Separator:
				{
					index++;
					string word = text.Substring(position, index - position);
					position = index;
					return word;
				}
			case Separator.InitialQuotePunctuation:
				if (index <= position)
				{
					afterOpening = true;
				}
				else if (!afterOpening)
				{
					string word = text.Substring(position, index - position);
					position = index;
					return word;
				}
				break;
			// A letter or digit at U+0800 or above stands alone: plain text before it is returned
			// first, and one separator right after it is attached. After only openers, as in "(X",
			// the openers are kept with it.
			case Separator.G7FFLetter:
				{
					if (index > position && !afterOpening)
					{
						string word = text.Substring(position, index - position);
						position = index;
						return word;
					}
					int next = index + 1;
					if (next < Length && GetSeparatorKind(text[next]) == Separator.Separator)
					{
						index++;
					}
					index++;
					string result = text.Substring(position, index - position);
					position = index;
					return result;
				}
			default:
				afterOpening = false;
				break;
			}
			index++;
		}
		if (index <= position)
		{
			return null;
		}
		string rest = text.Substring(position, index - position);
		position = index;
		return rest;
	}

	public string PeekWord()
	{
		int saved = position;
		string result = ReadWord();
		position = saved;
		return result;
	}

	public char ReadChar()
	{
		if (!IsAtEnd)
		{
			char result = text[position];
			position++;
			return result;
		}
		// At the end '\0' is returned, which looks the same as a NUL character in the text; check
		// IsAtEnd where that matters.
		return '\0';
	}

	public string ReadChars(int A_0)
	{
		int count = 0;
		StringBuilder stringBuilder = new StringBuilder();
		// Stops early at the end, so fewer than A_0 characters may come back; zero or a negative
		// count gives an empty string.
		while (!IsAtEnd && count < A_0)
		{
			char value = ReadChar();
			stringBuilder.Append(value);
			count++;
		}
		return stringBuilder.ToString();
	}

	public string ReadUntil(char A_0, bool A_1)
	{
		StringBuilder stringBuilder = new StringBuilder();
		while (!IsAtEnd)
		{
			char c = PeekChar();
			if (c == A_0)
			{
				// A_1 decides whether the matching character is consumed and appended; when false
				// the cursor is left on it. Without a match everything to the end is read.
				if (A_1)
				{
					ReadChar();
					stringBuilder.Append(c);
				}
				break;
			}
			stringBuilder.Append(c);
			ReadChar();
		}
		return stringBuilder.ToString();
	}

	public char PeekChar()
	{
		if (!IsAtEnd)
		{
			return text[position];
		}
		return '\0';
	}

	public void Close()
	{
		text = null;
	}

	public string ReadRest()
	{
		string result;
		if (position == 0)
		{
			result = text;
		}
		else
		{
			result = text.Substring(position, Length - position);
		}
		position = Length;
		return result;
	}

	internal static Separator GetSeparatorKind(char A_0)
	{
		// Letters and digits below U+0800 and currency symbols return None and continue a word.
		// Opening quotes and brackets return InitialQuotePunctuation. Everything else is
		// Separator.
		if (char.IsLetterOrDigit(A_0))
		{
			if (A_0 >= '\u0800')
			{
				return Separator.G7FFLetter;
			}
			return Separator.None;
		}
		UnicodeCategory unicodeCategory = char.GetUnicodeCategory(A_0);
		if (unicodeCategory == UnicodeCategory.InitialQuotePunctuation || unicodeCategory == UnicodeCategory.OpenPunctuation)
		{
			return Separator.InitialQuotePunctuation;
		}
		if (unicodeCategory == UnicodeCategory.CurrencySymbol)
		{
			return Separator.None;
		}
		return Separator.Separator;
	}

	internal static bool IsBlank(string A_0)
	{
		if (A_0 == null)
		{
			return false;
		}
		// Null input and any exception thrown while matching both report false.
		try
		{
			return blankRegex.Match(A_0).Success;
		}
		catch
		{
			return false;
		}
	}

	internal static bool IsSpace(char A_0)
	{
		return A_0 == ' ';
	}

	internal static bool IsTab(char A_0)
	{
		return A_0 == '\t';
	}

	internal static int CountWhitespace(string A_0, bool A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		int result = 0;
		if (A_0.Length <= 0)
		{
			return result;
		}
		// A_1 true counts spaces and tabs from the start, false from the end; for example "ab \t"
		// with false gives 2, and an all-blank string gives its Length.
		int index = A_1 ? 0 : A_0.Length - 1;
		while (index >= 0 && index < A_0.Length)
		{
			char c = A_0[index];
			if (!IsSpace(c) && !IsTab(c))
			{
				break;
			}
			result++;
			index = A_1 ? index + 1 : index - 1;
		}
		return result;
	}

	private static bool Contains(char[] A_0, char A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		for (int index = 0; index < A_0.Length; index++)
		{
			if (A_0[index] == A_1)
			{
				return true;
			}
		}
		return false;
	}
}
