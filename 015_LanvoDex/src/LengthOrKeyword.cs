using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LengthOrKeyword : CssLength
{
    private bool _isAuto;
    private bool _isNone;

    public LengthOrKeyword(float value, CssUnitType unitType)
        : base(value, unitType)
    { }

    internal LengthOrKeyword(Token parser)
        : base(0, CssUnitType.Number)
    {
        CssLength Single = null;
        TokenType tokenType = parser.Kind;
        switch (tokenType)
        {
            case TokenType.KeywordNone:
                _isNone = true;
                break;
            case TokenType.KeywordAuto:
                _isAuto = true;
                break;
            default:
                Single = new CssValueParser(true).Single(parser);

                Value(Single.Value());
                Unit(Single.Unit());

                break;
        }
    }

    /// <summary>
    /// Gets a value that determines whether this length is auto.
    /// </summary>
    public bool IsAuto()
    {
        return _isAuto;
    }

    /// <summary>
    /// Gets a value that determines whether this length is none.
    /// </summary>
    public bool IsNone()
    {
        return _isNone;
    }

    /// <summary>
    /// Gets the css text of the length.
    /// </summary>
    public override string ToString()
    {
        if (IsAuto())
            return PdfNamedAction.b("Ⅺ㵬䇝楯공㍴₰", 11);
        if (IsNone())
            return PdfNamedAction.b("Ⅺ㵬䇝楯㵲㕴₰", 11);
        return base.ToString();
    }

    /// <summary>
    /// Create a <see cref="LengthOrKeyword"/> instance whose value is auto.
    /// </summary>
    internal static LengthOrKeyword Auto()
    {
        LengthOrKeyword result = new LengthOrKeyword(0, CssUnitType.Number);
        result._isAuto = true;
        return result;
    }

    /// <summary>
    /// Create a <see cref="LengthOrKeyword"/> instance whose value is none.
    /// </summary>
    internal static LengthOrKeyword None()
    {
        LengthOrKeyword result = new LengthOrKeyword(0, CssUnitType.Number);
        result._isNone = true;
        return result;
    }

    internal static LengthOrKeyword FromLength(CssLength length)
    {
        return new LengthOrKeyword(length.Value(), length.Unit());
    }
}
