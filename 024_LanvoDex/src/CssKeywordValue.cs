using System.Text;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Holds a keyword value: none, all or an identifier.
/// </summary>
class CssKeywordValue : DeclarationBase
{
    private bool isNone;
    private bool isAll;
    private string identifier;

    private CssKeywordValue() : base(CssTokenReader.zcy()) { }

    internal CssKeywordValue(CssTokenReader sourceRef)
        : base(sourceRef)
    {
        TokenType type = sourceRef.zcw();
        switch (type)
        {
            case TokenType.Ident:
                identifier = sourceRef.zcv();
                break;
            case TokenType.KeywordAll:
                isAll = true;
                break;
            case TokenType.KeywordNone:
                isNone = true;
                break;
            default:
                throw new UrlParseException(sourceRef);
        }
    }

    protected override string Render()
    {
        StringBuilder sb = new StringBuilder();
        if (IsNone)
        {
            sb.Append("none");
        }
        else if (IsAll)
        {
            sb.Append("all");
        }
        else
        {
            sb.Append(Identifier);
        }


        return sb.ToString();
    }

    /// <summary>
    /// Creates a value that stands for none.
    /// </summary>
    /// <returns></returns>
    internal static CssKeywordValue CreateNone()
    {
        return new CssKeywordValue() { isNone = true };
    }

    /// <summary>
    /// Creates a value that stands for all.
    /// </summary>
    /// <returns></returns>
    internal static CssKeywordValue CreateAll()
    {
        return new CssKeywordValue() { isAll = true };
    }

    /// <summary>
    /// Creates a value with an empty identifier.
    /// </summary>
    /// <returns></returns>
    internal static CssKeywordValue CreateDefault()
    {
        return new CssKeywordValue() { isNone = false, identifier = string.Empty };
    }

    public bool IsNone
    {
        get { return isNone; }
    }

    public bool IsAll
    {
        get { return isAll; }
    }

    public string Identifier
    {
        get { return identifier; }
    }
}
