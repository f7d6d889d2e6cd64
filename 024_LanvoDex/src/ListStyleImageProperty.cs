/*
 * Parses a list-style-image declaration into a ListStyleImageValue. Header first reads any
 * priority from the token list and stores it on the property. It then accepts only two kinds of
 * value token: the none keyword, which yields the initial empty value, or a url token whose
 * address UrlValueParser extracts.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ListStyleImageProperty : TypedProperty<ListStyleImageValue>
{
    internal ListStyleImageProperty(TokenReader source, IList<TokenReader> values)
        : base(PropertyType.ListStyleImage, source, values)
    { }
    internal ListStyleImageProperty(ListStyleImageValue value)
        : base(PropertyType.ListStyleImage, value)
    { }
    private ListStyleImageProperty()
    { }

    internal override ListStyleImageValue Header(IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(GetSource(), values);
        // The priority is read and recorded before the value token is examined, so it is set even
        // when parsing later throws.
        parser.ReadPriority();
        SetPriority(parser.GetPriority());
        TokenReader token = parser.ValueToken();
        if (token.GetTokenType() == TokenType.KeywordNone)
        {
            return ListStyleImageValue.Initial();
        }
        // Any other token type is reported against the whole declaration source, while a url token
        // that fails to parse is reported against that token.
        if (token.GetTokenType() != TokenType.Url)
        {
            throw new CssParseException(GetSource());
        }
        string url;
        if (new UrlValueParser().TryParse(token, out url))
        {
            return new ListStyleImageValue(token, url);
        }
        throw new CssParseException(token);
    }
    protected override TypedProperty<ListStyleImageValue> CreateEmpty()
    {
        return new ListStyleImageProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ListStyleImageProperty Initial()
    {
        return new ListStyleImageProperty(ListStyleImageValue.Initial());
    }
}
