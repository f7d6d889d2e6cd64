/// <summary>
/// Holds one position component as a single length. The reader constructor maps top and left to 0%,
/// center to 50%, and right and bottom to 100%. Any other token is handed to
/// CssLengthParser(false), which parses the length. The private constructor takes a ready length
/// with an empty token reader, and CreateTopLeft (0%) and CreateCenter (50%) use it without any
/// parsing. ToCssString returns the stored length's default string form, so a keyword is written
/// back as its percentage, for example center as the 50% length.
/// </summary>
internal class CssPosition : CssValue
{
    private readonly CssLength2 length;

    internal CssPosition(TokenReader reader)
        : base(reader)
    {
        if (reader.GetToken() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop
            || reader.GetToken() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft)
        {
            this.length = new CssLength2(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
            return;
        }
        if (reader.GetToken() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter)
        {
            this.length = new CssLength2(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
            return;
        }
        if (reader.GetToken() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight
            || reader.GetToken() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom)
        {
            this.length = new CssLength2(100f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
            return;
        }
        this.length = new CssLengthParser(false).Parse(reader);
    }

    private CssPosition(CssLength2 value)
        : base(TokenReader.CreateEmpty())
    {
        this.length = value;
    }

    public CssLength2 GetLength()
    {
        return this.length;
    }

    protected override string ToCssString()
    {
        System.Text.StringBuilder builder;
        builder = new System.Text.StringBuilder();
        builder.AppendFormat("{0}", this.GetLength());
        return builder.ToString();
    }

    internal static CssPosition CreateTopLeft()
    {
        return new CssPosition(new CssLength2(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent));
    }

    internal static CssPosition CreateCenter()
    {
        return new CssPosition(new CssLength2(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent));
    }
}
