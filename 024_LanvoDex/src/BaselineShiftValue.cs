/// <summary>
/// Holds a baseline-shift value that is either a keyword or a length-or-percentage, and isSet
/// records which of the two is current. The token constructor sends the three keyword token types
/// to the enum parser and any other token to a LengthParser. ToCssString prints whichever side
/// isSet selects.
/// </summary>
internal class BaselineShiftValue : ValueBase 
{
    private LanvoDex.General.Paper.Css.Model.BaselineShift keyword;

    private LengthOrPercent length;

    /// <summary>
    /// True after SetLength, false after SetKeyword; the unselected field keeps its last value, and
    /// ToCssString does not read it.
    /// </summary>
    private bool isSet;

    /// <summary>
    /// The parameterless form starts at the Baseline keyword, and CreateDefault relies on that.
    /// </summary>
    internal BaselineShiftValue()
        : base(TokenReader.CreateEmpty())
    {
        SetKeyword(LanvoDex.General.Paper.Css.Model.BaselineShift.Baseline);
    }

    internal BaselineShiftValue(TokenReader token)
        : base(token)
    {
        // Only these three token types are read as keywords; every other token, whatever its type,
        // is handed to the length parser below.
        if (token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline
            || token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSub
            || token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSuper)
        {
            SetKeyword(EnumParser.Get<LanvoDex.General.Paper.Css.Model.BaselineShift>().Parse(token));
            return;
        }

        // The parsed length is wrapped as a length-or-percent before it is stored, which also
        // switches isSet on.
        SetLength(LengthOrPercent.FromLength(new LengthParser(true).Parse(token)));
    }

    protected override string ToCssString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (IsSet())
        {
            builder.Append((object)LengthValue());
        }
        else
        {
            builder.Append(EnumParser.Get<LanvoDex.General.Paper.Css.Model.BaselineShift>().Format(Keyword()));
        }

        return builder.ToString();
    }

    internal static BaselineShiftValue CreateDefault()
    {
        return new BaselineShiftValue();
    }

    public LengthOrPercent LengthValue()
    {
        return length;
    }

    private void SetLength(LengthOrPercent value)
    {
        isSet = true;
        length = value;
    }

    public LanvoDex.General.Paper.Css.Model.BaselineShift Keyword()
    {
        return keyword;
    }

    private void SetKeyword(LanvoDex.General.Paper.Css.Model.BaselineShift value)
    {
        isSet = false;
        keyword = value;
    }

    public bool IsSet()
    {
        return isSet;
    }
}
