/*
 * Splits a string into tokens one call at a time: ReadToken scans from the shared Position, and
 * Cut returns the consumed slice and moves Position to its end. ClassifySeparator sorts each
 * character into the kinds that decide where a token stops, and PeekToken runs ReadToken and then
 * puts Position back.
 */
using System;

using System.Globalization;

using System.Text.RegularExpressions;

using Spire.Utils.Text;

internal class TextScanner
{
	public const char SpaceChar = ' ';

	public const char TabChar = '\t';

	private const RegexOptions WhitespaceRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;

	private const string WhitespacePattern = "^[ \\t]+$";

	public static readonly char[] WhitespaceChars = new char[]{ SpaceChar, TabChar};

	private static Regex whitespaceRegex = new Regex(
		@"^[ \t]+$",
		WhitespaceRegexOptions
		);

	private string text;

	private int position;

	public TextScanner(string text)
	{
		if(text == null)
			throw new ArgumentNullException(@"text");
		this.text = text;
	}

	private int TextLength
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
	/// Returns null at end of text, or else the next token: a lone space or tab, a run that ends at
	/// the next newline or punctuation mark and includes it, or one letter at or above 2048 plus
	/// any separator right after it; for example "ab, cd" gives "ab,", then " ", then "cd".
	/// </summary>
	public string ReadToken()
	{
		int offset = position;
		bool inQuote = false;

		while (offset < TextLength)
		{
			char ch = text[offset];

			switch (ch)
			{
				case SpaceChar:
				case TabChar:
					if (offset == position)
						offset++;
					return Cut(offset);

				case '\n':
				case '\r':
					if (ch == '\r' && offset + 1 < TextLength && text[offset + 1] == '\n')
						offset++;
					return Cut(offset + 1);

				default:
					Separator separator = ClassifySeparator(ch);

					switch (separator)
					{
						case Separator.Separator:
							return Cut(offset + 1);

						// An opening bracket or quote sets inQuote when it is the first character;
						// later it ends the run before it unless inQuote is still set, and any
						// ordinary letter or digit clears inQuote.
						case Separator.InitialQuotePunctuation:
							if (offset <= position)
								inQuote = true;
							else if (!inQuote)
								return Cut(offset);
							break;

						case Separator.G7FFLetter:
							if (offset > position && !inQuote)
								return Cut(offset);
							if (offset + 1 < TextLength && ClassifySeparator(text[offset + 1]) == Separator.Separator)
								offset++;
							return Cut(offset + 1);

						default:
							inQuote = false;
							break;
					}

					offset++;
					break;
			}
		}

		if (offset <= position)
			return null;

		return Cut(offset);
	}

	private string Cut(int end)
	{
		string token = text.Substring(position, end - position);
		position = end;
		return token;
	}

	public string PeekToken()
	{
		int offset = position;

		string token = ReadToken();

		position = offset;

		return token;
	}

	internal static Separator ClassifySeparator(char c)
	{
		if (char.IsLetterOrDigit(c))
		{
			// Letters and digits at 2048 or above get the G7FFLetter kind, which ReadToken splits
			// into tokens of their own.
			if (c >= 2048)
				return Separator.G7FFLetter;
			return Separator.None;
		}

		UnicodeCategory cat = char.GetUnicodeCategory(c);
		if (cat == UnicodeCategory.InitialQuotePunctuation || cat == UnicodeCategory.OpenPunctuation)
		{
			return Separator.InitialQuotePunctuation;
		}
		return Separator.Separator;
	}

	internal static bool IsSeparator(char c)
	{
		return ClassifySeparator(c) != Separator.None;
	}
}
