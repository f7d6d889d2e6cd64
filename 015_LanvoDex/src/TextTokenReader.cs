/*
 * Splits a string into runs of one kind: spaces and tabs, CR and LF characters, or everything
 * else. Call SetSource first, then ReadToken repeatedly. Each ReadToken takes characters while
 * their kind matches the first one and leaves the enumerator on the first character of the next
 * run, where the next call begins. For example, "ab  c" yields "ab" as Word, then "  " as Space,
 * then "c" as Word, then false.
 */
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextTokenReader
{
	private EnumeratorWrapper enumerator;

	/// <summary>
	/// When this is false, ReadToken returns false without touching the text or token type.
	/// </summary>
	private bool hasMore;

	private string text;

	private TextTokenType tokenType;

	public bool ReadToken()
	{
		if (!hasMore)
		{
			return false;
		}
		bool first = true;
		StringBuilder stringBuilder = new StringBuilder();
		do
		{
			int code = (int)enumerator.Current();
			TextTokenType type = GetTokenType(code);
			if (first)
			{
				tokenType = type;
				first = false;
			}
			// The enumerator is not advanced here, so the mismatching character starts the next
			// token.
			if (type != tokenType)
			{
				text = stringBuilder.ToString();
				return true;
			}
			stringBuilder.Append(CodePoints.FromCodePoint(code));
		}
		while (enumerator.Advance());
		text = stringBuilder.ToString();
		// The input ran out inside this run, so this is the last token.
		hasMore = false;
		return true;
	}

	public string Text()
	{
		return text;
	}

	public TextTokenType TokenType()
	{
		return tokenType;
	}

	public void SetSource(string source)
	{
		if (source == null)
		{
			// A null source is read as an empty string.
			source = string.Empty;
		}
		enumerator = new EnumeratorWrapper(new TextCodeEnumerator(source));
		hasMore = enumerator.Advance();
	}

	public string GetText()
	{
		return Text();
	}

	private static bool isNewLine(int code)
	{
		if (code != 10)
		{
			return code == 13;
		}
		return true;
	}

	private static bool isSpace(int code)
	{
		if (code != 32)
		{
			return code == 9;
		}
		return true;
	}

	private static TextTokenType GetTokenType(int code)
	{
		if (isSpace(code))
		{
			return TextTokenType.Space;
		}
		// CR and LF share one kind, so "\r\n" comes out as a single SpecialSymbols token.
		if (isNewLine(code))
		{
			return TextTokenType.SpecialSymbols;
		}
		return TextTokenType.Word;
	}
}
