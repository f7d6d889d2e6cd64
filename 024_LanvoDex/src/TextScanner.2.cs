/*
 * Wraps a string in a movable read cursor that hands back lines, word-like tokens, single
 * characters, fixed-length runs, text up to a stop character, or the remainder, each read
 * advancing Position past what it returned. The Peek methods run the matching Read and then
 * restore the saved Position. ReadWord decides where tokens break by classifying each character
 * with GetSeparatorKind. The static helpers count characters or leading and trailing blanks and
 * test for all-blank strings against a regex built once in the static constructor. Close drops the
 * text, so any later read fails.
 */
using System;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;

using LanvoDex.Graphics;

internal class TextScanner
{
	public const char Space = ' ';
	public const char Tab = '\t';
	private const RegexOptions WhitespaceRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
	private const string WhitespacePattern = "^[ \\t]+$";
	public static readonly char[] WhitespaceChars;
	private static Regex whitespaceRegex;
	private string text;
	private int position;
	public TextScanner(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException("");
		}
		this.text = text;
	}
	public bool IsAtEnd
	{
		get
		{
			return this.position == this.text.Length;
		}
	}
	public int Length
	{
		get
		{
			return this.text.Length;
		}
	}
	public int Position
	{
		get
		{
			return this.position;
		}
		set
		{
			this.position = value;
		}
	}
	/// <summary>
	/// Searches with IndexOf and restarts one past each hit, for example "a,b,,c" with ',' finds
	/// indexes 1, 3 and 4 and returns 3. Empty text returns 0 at once.
	/// </summary>
	public static int CountOccurrences(string text, char value)
	{
		if (text == null)
		{
			throw new ArgumentNullException("");
		}
		int num = 0;
		int i = 0;
		while (i != -1)
		{
			// Stops once the search start reaches the end, which happens when the last character
			// was a match.
			if (i >= text.Length)
			{
				return num;
			}
			i = text.IndexOf(value, i);
			if (i != -1)
			{
				num++;
				i++;
			}
		}
		return num;
	}
	/// <summary>
	/// Checks each character of text against the whole values array, so the cost grows with both
	/// lengths.
	/// </summary>
	public static int CountAnyOf(string text, char[] values)
	{
		if (text == null)
		{
			throw new ArgumentNullException("");
		}
		if (values == null)
		{
			throw new ArgumentNullException("");
		}
		int num = 0;
		int i = 0;
		char c = '\0';
		int num2 = text.Length;
		while (i < num2)
		{
			c = text[i];
			if (TextScanner.ContainsChar(values, c))
			{
				num++;
			}
			i++;
		}
		return num;
	}
	/// <summary>
	/// Returns the text before the next '\r' or '\n' and consumes that break, treating "\r\n" as
	/// one break. An empty line gives a zero-length result, but null comes back only when nothing
	/// is left. For "ab\r\ncd" this returns "ab", then "cd", then null.
	/// </summary>
	public string ReadLine()
	{
		int i;
		for (i = this.position; i < this.Length; i++)
		{
			char c = this.text[i];
			if (c == '\n' || c == '\r')
			{
				string result = this.text.Substring(this.position, i - this.position);
				this.position = i + 1;
				if (c == '\r' && this.position < this.Length && this.text[this.position] == '\n')
				{
					this.position++;
				}
				return result;
			}
		}
		// The loop ran to the end without a break, so i equals Length here.
		if (i <= this.position)
		{
			return null;
		}
		string result2 = this.text.Substring(this.position, i - this.position);
		this.position = i;
		return result2;
	}
	public string PeekLine()
	{
		int position = this.position;
		string result = this.ReadLine();
		this.position = position;
		return result;
	}
	public string ReadWord()
	{
		int i = this.position;
		// Set when the token opens with opening or initial-quote punctuation. It stays set across
		// further openers so that "((x" is not split, and any other character clears it.
		bool afterOpening = false;
		while (i < this.Length)
		{
			char c = this.text[i];
			switch (c)
			{
			// A break ends the token and is consumed, so a break at the start yields a zero-length
			// token.
			case '\n':
			case '\r':
			{
				string line = this.text.Substring(this.position, i - this.position);
				this.position = i + 1;
				if (c == '\r' && this.position < this.Length && this.text[this.position] == '\n')
				{
					this.position++;
				}
				return line;
			}
			case '\t':
			case ' ':
			{
				// A blank at the token start becomes a one-character token; otherwise the token
				// ends before it and the blank is left for the next call.
				if (i == this.position)
				{
					i++;
				}
				string blank = this.text.Substring(this.position, i - this.position);
				this.position = i;
				return blank;
			}
			}
			Separator separator = TextScanner.GetSeparatorKind(c);
			switch (separator)
			{
			case Separator.Separator:
			{
				// Separator characters are kept at the end of the token, so "end." is read as one
				// token.
				i++;
				string result = this.text.Substring(this.position, i - this.position);
				this.position = i;
				return result;
			}
			case Separator.InitialQuotePunctuation:
				if (i <= this.position)
				{
					afterOpening = true;
				}
				else if (!afterOpening)
				{
					string result2 = this.text.Substring(this.position, i - this.position);
					this.position = i;
					return result2;
				}
				break;
			// Each of these letters is its own token, together with any openers before it and at
			// most one following Separator character.
			case Separator.G7FFLetter:
			{
				if (i > this.position && !afterOpening)
				{
					string result3 = this.text.Substring(this.position, i - this.position);
					this.position = i;
					return result3;
				}
				int next = i + 1;
				if (next < this.Length && TextScanner.GetSeparatorKind(this.text[next]) == Separator.Separator)
				{
					i++;
				}
				i++;
				string result4 = this.text.Substring(this.position, i - this.position);
				this.position = i;
				return result4;
			}
			}
			if (separator != Separator.InitialQuotePunctuation)
			{
				afterOpening = false;
			}
			i++;
		}
		if (i <= this.position)
		{
			return null;
		}
		string result5 = this.text.Substring(this.position, i - this.position);
		this.position = i;
		return result5;
	}
	public string PeekWord()
	{
		int position = this.position;
		string result = this.ReadWord();
		this.position = position;
		return result;
	}
	/// <summary>
	/// Gives '\0' at the end, so callers must check IsAtEnd to tell that apart from a stored '\0'.
	/// </summary>
	public char ReadChar()
	{
		if (this.IsAtEnd)
		{
			return '\0';
		}
		return this.text[this.position++];
	}
	/// <summary>
	/// Stops early at the end of the text, so the result can be shorter than count, and a count of
	/// zero or less reads nothing.
	/// </summary>
	public string ReadChars(int count)
	{
		int i = 0;
		StringBuilder stringBuilder = new StringBuilder();
		while (i < count)
		{
			if (this.IsAtEnd)
			{
				return stringBuilder.ToString();
			}
			char value = this.ReadChar();
			stringBuilder.Append(value);
			i++;
		}
		return stringBuilder.ToString();
	}
	/// <summary>
	/// If stop never appears, this reads to the end. When includeStop is false, the stop character
	/// stays unread.
	/// </summary>
	public string ReadUntil(char stop, bool includeStop)
	{
		StringBuilder stringBuilder = new StringBuilder();
		while (true)
		{
			if (this.IsAtEnd)
			{
				break;
			}
			char c = this.PeekChar();
			if (c == stop)
			{
				if (includeStop)
				{
					this.ReadChar();
					stringBuilder.Append(c);
				}
				break;
			}
			stringBuilder.Append(c);
			this.ReadChar();
		}
		return stringBuilder.ToString();
	}
	public char PeekChar()
	{
		if (this.IsAtEnd)
		{
			return '\0';
		}
		return this.text[this.position];
	}
	/// <summary>
	/// Afterwards every member that touches text, IsAtEnd included, throws NullReferenceException.
	/// </summary>
	public void Close()
	{
		this.text = null;
	}
	public string ReadRest()
	{
		string result = "";
		if (this.position == 0)
		{
			result = this.text;
		}
		else
		{
			result = this.text.Substring(this.position, this.Length - this.position);
		}
		this.position = this.Length;
		return result;
	}
	/// <summary>
	/// Letters and digits below U+0800 and currency symbols map to None and stay inside a word, for
	/// example "$5". Letters and digits at U+0800 or above map to G7FFLetter. Opening and
	/// initial-quote punctuation map to InitialQuotePunctuation, and everything else, such as '-',
	/// maps to Separator.
	/// </summary>
	internal static Separator GetSeparatorKind(char value)
	{
		if (char.IsLetterOrDigit(value))
		{
			if (value >= '\u0800')
			{
				return Separator.G7FFLetter;
			}
			return Separator.None;
		}
		UnicodeCategory unicodeCategory = char.GetUnicodeCategory(value);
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
	/// <summary>
	/// The anchored pattern matches only strings of one or more spaces or tabs, and a null text
	/// gives false.
	/// </summary>
	internal static bool IsWhitespace(string text)
	{
		bool result;
		if (text == null)
		{
			result = false;
		}
		else
		{
			try
			{
				result = TextScanner.whitespaceRegex.Match(text).Success;
			}
			catch
			{
				result = false;
			}
		}
		return result;
	}
	internal static bool IsSpace(char value)
	{
		return value == ' ';
	}
	internal static bool IsTab(char value)
	{
		return value == '\t';
	}
	/// <summary>
	/// Counts the run of spaces and tabs at the start or, when fromStart is false, at the end. For
	/// "  a\t" that is 2 and 1, and empty text gives 0.
	/// </summary>
	internal static int CountWhitespace(string text, bool fromStart)
	{
		if (text == null)
		{
			throw new ArgumentNullException("");
		}
		int num = 0;
		int step = fromStart ? 1 : -1;
		for (int i = fromStart ? 0 : text.Length - 1; i >= 0 && i < text.Length; i += step)
		{
			char c = text[i];
			if (!TextScanner.IsSpace(c) && !TextScanner.IsTab(c))
			{
				break;
			}
			num++;
		}
		return num;
	}
	private static bool ContainsChar(char[] values, char value)
	{
		if (values == null)
		{
			throw new ArgumentNullException("");
		}
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] == value)
			{
				return true;
			}
		}
		return false;
	}
	static TextScanner()
	{
		TextScanner.WhitespaceChars = new char[]
		{
			' ',
			'\t'
		};
		TextScanner.whitespaceRegex = new Regex("^[ \\t]+$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
	}
}
