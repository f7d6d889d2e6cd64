/*
 * Carries the address of a list-style image, and counts as none when that address is null or
 * empty. One constructor parses a token itself: none leaves url unset, url tokens go through
 * UrlValueParser.Parse, and any other type throws. The other constructor takes an address that has
 * already been extracted, which is how Initial builds the empty value.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class ListStyleImageValue : ValueBase
{
    /// <summary>
    /// Null for the none keyword and for the initial value. Otherwise it holds the extracted
    /// address.
    /// </summary>
    private string url;
    internal ListStyleImageValue(TokenReader token)
        : base(token)
    {
        TokenType tokenType = token.GetTokenType();
        if (tokenType == TokenType.KeywordNone)
        {
            return;
        }
        if (tokenType != TokenType.Url)
        {
            throw new CssParseException(GetToken());
        }
        url = new UrlValueParser().Parse(token);
    }
    internal ListStyleImageValue(TokenReader token, string value)
        : base(token)
    {
        url = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Url()
    {
        return url;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEmpty()
    {
        // Null and the empty string are treated alike, so the initial value and a parsed none
        // keyword both count as empty.
        return string.IsNullOrEmpty(url);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string ToCssString()
    {
        // An empty value prints as nothing, not as the keyword none.
        if (IsEmpty())
        {
            return "";
        }
        return Url();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static ListStyleImageValue Initial()
    {
        return new ListStyleImageValue(TokenReader.Empty(), null);
    }
}
