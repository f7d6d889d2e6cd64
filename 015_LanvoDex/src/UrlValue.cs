/// <summary>
/// Holds a URL taken from a url token, or no URL for the none keyword or the empty factory, and
/// writes it as text.
/// </summary>
internal class UrlValue : CssExpression
{
    private string url;

    internal UrlValue(Token A_0) : base(A_0)
    {
        // Only none and url tokens are accepted. None returns early and leaves url null, while any
        // other kind throws with the source token.
        if ((A_0.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone))
        {
            if ((A_0.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.Url))
            {
                throw new UnexpectedTokenException(this.Source());
            }
        }
        else
        {
            return;
        }
        this.url = new UrlValueParser().Parse(A_0);
    }

    internal UrlValue(Token A_0, string A_1) : base(A_0)
    {
        this.url = A_1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetUrl()
    {
        return this.url;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEmpty()
    {
        return string.IsNullOrEmpty(this.url);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        // A null or empty URL is written as fixed text instead of the URL.
        if (this.IsEmpty())
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 8);
        }
        return this.GetUrl();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static UrlValue CreateEmpty()
    {
        return new UrlValue(Token.CreateEmpty(), null);
    }
}
