/*
 * Parses the CSS vertical-align property into a VerticalAlignValue that holds either a keyword or
 * a length. TypedValue reads the token, records !important, then tries the keyword set and
 * otherwise a length. It throws CssParseException when neither fits. CreateInitial builds the
 * default value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VerticalAlignProperty : TypedStyleProperty<VerticalAlignValue>
{
    internal VerticalAlignProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens) : base(PropertyType.VerticalAlign, token, tokens)
    {
    }

    internal VerticalAlignProperty(VerticalAlignValue value) : base(PropertyType.VerticalAlign, value)
    {
    }

    private VerticalAlignProperty()
    {
    }

    internal override VerticalAlignValue TypedValue(System.Collections.Generic.IList<TokenReader> tokens)
    {
        TokenScanner scanner = new TokenScanner(GetPropertyType(), tokens);
        scanner.Read();
        ((StyleValueBase)this).SetImportant(scanner.IsImportant());
        TokenType tokenType = scanner.Current().GetTokenType();
        // A keyword token never falls through to the length parser. If the enum parser rejects it,
        // parsing fails here.
        switch (tokenType)
        {
            case TokenType.KeywordTop:
            case TokenType.KeywordBottom:
            case TokenType.KeywordBaseline:
            case TokenType.KeywordMiddle:
            case TokenType.KeywordSub:
            case TokenType.KeywordSuper:
            case TokenType.KeywordTextTop:
            case TokenType.KeywordTextBottom:
                VerticalAlign keyword;
                if (new EnumParser<VerticalAlign>().TryParse(scanner.Current(), out keyword))
                {
                    return new VerticalAlignValue(scanner.Current(), keyword);
                }
                throw new CssParseException(scanner.Current());
        }
        // Any other token must parse as a length, such as 3px; otherwise the property is rejected.
        CssLength length;
        if (new LengthParser().TryParse(scanner.Current(), out length))
        {
            return new VerticalAlignValue(scanner.Current(), length);
        }
        throw new CssParseException(scanner.Current());
    }

    protected override TypedStyleProperty<VerticalAlignValue> CreateInstance()
    {
        return new VerticalAlignProperty();
    }

    public static VerticalAlignProperty CreateInitial()
    {
        return new VerticalAlignProperty(VerticalAlignValue.CreateDefault);
    }
}
