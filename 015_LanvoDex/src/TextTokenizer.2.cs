/*
 * Splits text into maximal runs of one kind: spaces and tabs, CR or LF characters, or any other
 * code points as words. Open must be called first. Each ReadToken then exposes the next run
 * through Value and TokenType, and it returns false once the text is used up.
 */
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

class TextTokenizer : ITokenReader
{
	private CharSource source;
	private bool hasMore;
	private string currentText;
	private TextTokenType currentType;

	public bool ReadToken()
	{
		if (!hasMore)
		{
			return false;
		}
		// The first code point read in each call sets the run's type; for example, "ab  c" yields
		// ab, then two spaces, then c.
		bool first = true;
		StringBuilder stringBuilder = new StringBuilder();
		do
		{
			int codePoint = (int)source.Current;
			TextTokenType tokenType = GetTokenType(codePoint);
			if (first)
			{
				currentType = tokenType;
				first = false;
			}
			// The differing code point stays current in the source, so the next call starts its
			// run there.
			if (tokenType != currentType)
			{
				currentText = stringBuilder.ToString();
				return true;
			}
			stringBuilder.Append(BitMask.ConvertFromCodePoint(codePoint));
		}
		while (source.MoveNext());
		currentText = stringBuilder.ToString();
		hasMore = false;
		return true;
	}

	bool ITokenReader.MoveNext()
	{
		return this.ReadToken();
	}

	public string Value
	{
		get
		{
			return currentText;
		}
	}

	string ITokenReader.Value
	{
		get
		{
			return this.Value;
		}
	}

	public TextTokenType TokenType
	{
		get
		{
			return currentType;
		}
	}

	TextTokenType ITokenReader.TokenType
	{
		get
		{
			return this.TokenType;
		}
	}

	public void Open(string text)
	{
		if (text == null)
		{
			text = string.Empty;
		}
		source = new CharSource(new CodePointEnumerator(text));
		hasMore = source.MoveNext();
	}

	public override string ToString()
	{
		return Value;
	}

	private static bool IsNewLine(int codePoint)
	{
		// CR and LF each count, so "\r\n" forms a single SpecialSymbols run.
		return codePoint == 10 || codePoint == 13;
	}

	private static bool IsSpace(int codePoint)
	{
		return codePoint == 32 || codePoint == 9;
	}

	private static TextTokenType GetTokenType(int codePoint)
	{
		if (IsSpace(codePoint))
		{
			return TextTokenType.Space;
		}
		if (IsNewLine(codePoint))
		{
			return TextTokenType.SpecialSymbols;
		}
		return TextTokenType.Word;
	}
}
