/*
 * Parses and holds the CueAfter CSS property as a CssImageValue. It accepts only the none keyword
 * or a url token, and none is its initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

internal class CueAfterProperty : CssProperty<CssImageValue>
{
    internal CueAfterProperty( ComponentValue2 expression, IList<ComponentValue2> style)
        : base(PropertyType.CueAfter, expression, style)
    {

    }
    private CueAfterProperty()
    {

    }
    internal CueAfterProperty(CssImageValue value)
        : base(PropertyType.CueAfter, value)
    {

    }

    /// <summary>
    /// Reads the first token of the expression. The none keyword maps to the shared
    /// CssImageValue.NoneValue, and a url token is kept together with the address parsed from it.
    /// </summary>
    internal override CssImageValue Parse( IList<ComponentValue2> list)
    {
        CssTokenReader parser = new CssTokenReader(Expression, list);
        ComponentValue2 token = parser.BaseToken;
        switch (token.GetTokenType())
        {
            case TokenType.KeywordNone:
                return CssImageValue.NoneValue;
            case TokenType.Url:
                string url;
                if (new UrlParser().TryParse(token, out url))
                    return new CssImageValue(token, url);
                // A url token whose address UrlParser rejects fails on that token alone.
                throw new CssParseException(token);
            default:
                // Any other token type fails with the whole expression rather than a single token.
                throw new CssParseException(Expression);
        }
    }

    protected override CssProperty<CssImageValue> CreateInstance()
    {
        return new CueAfterProperty();
    }

    public static CueAfterProperty CreateInitial()
    {
        return new CueAfterProperty(CssImageValue.NoneValue);
    }
}
