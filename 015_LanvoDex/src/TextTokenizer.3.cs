/// <summary>
/// Splits a string into runs of code points of the same class: spaces or tabs, carriage returns or
/// line feeds, and everything else. SetText must run first to prime the reader, and each MoveNext
/// then gathers one run into Text and TokenType. The explicit interface members only forward to the
/// public ones.
/// </summary>
internal class TextTokenizer : ITextTokenizer
{
    private CodePointReader reader;

    private bool hasMore;

    private string text;

    private LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType tokenType;

    /// <summary>
    /// For example, "ab  c\r\n" yields "ab" as Word, "  " as Space, "c" as Word, then "\r\n" as
    /// SpecialSymbols.
    /// </summary>
    public bool MoveNext()
    {
        if (!hasMore)
        {
            return false;
        }
        bool first = true;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        while (true)
        {
            int code = (int)reader.GetCurrent();
            LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType type = Classify(code);
            if (first)
            {
                tokenType = type;
                first = false;
            }
            // The code point that starts a new class is not consumed, so the reader stays on it
            // and the next call begins its token there.
            if (type != tokenType)
            {
                text = stringBuilder.ToString();
                return true;
            }
            stringBuilder.Append(GlyphMapper.CodePointToString(code));
            // At the end of input the last run is still returned as true, and only the following
            // call returns false.
            if (!reader.MoveNext())
            {
                text = stringBuilder.ToString();
                hasMore = false;
                return true;
            }
        }
    }

    bool ITextTokenizer.MoveNext()
    {
        return MoveNext();
    }

    public string Text
    {
        get
        {
            return text;
        }
    }

    string ITextTokenizer.Text
    {
        get
        {
            return Text;
        }
    }

    public LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType TokenType
    {
        get
        {
            return tokenType;
        }
    }

    LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType ITextTokenizer.TokenType
    {
        get
        {
            return TokenType;
        }
    }

    public void SetText(string value)
    {
        // A null value is treated as empty, which sets hasMore to false, so the first MoveNext
        // returns false.
        if (value == null)
        {
            value = string.Empty;
        }
        reader = new CodePointReader(new CharacterSequence(value));
        hasMore = reader.MoveNext();
    }

    public override string ToString()
    {
        // This returns null until MoveNext has produced a token.
        return Text;
    }

    private static bool IsLineBreak(int code)
    {
        if (code != 10)
        {
            return code == 13;
        }
        return true;
    }

    private static bool IsSpace(int code)
    {
        if (code != 32)
        {
            return code == 9;
        }
        return true;
    }

    /// <summary>
    /// Tab (9) and space (32) count as Space, and line feed (10) and carriage return (13) as
    /// SpecialSymbols, so a "\r\n" pair forms a single token.
    /// </summary>
    private static LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType Classify(int code)
    {
        if (IsSpace(code))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.Space;
        }
        if (IsLineBreak(code))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.SpecialSymbols;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.Word;
    }
}
