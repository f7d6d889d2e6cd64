#pragma warning disable 1591
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderLeftWidthProperty : TypedProperty<BorderWidthValue>
{
    internal BorderLeftWidthProperty(TokenReader page, IList<TokenReader> values)
        : base(PropertyType.BorderLeftWidth, page, values)
    {
    }

    internal BorderLeftWidthProperty(BorderWidthValue declaration)
        : base(PropertyType.BorderLeftWidth, declaration)
    {
    }

    private BorderLeftWidthProperty()
    {
    }

    internal override BorderWidthValue Header(IList<TokenReader> values)
    {
        var parser = new ValueParser2(GetNameToken(), values);
        parser.CheckSingleValue();
        ((Declaration)this).SetImportant(parser.ReadImportant());
        var token = parser.ReadValue();
        // The token type picks the parser: the three keyword types go to the keyword parser and
        // every other token is tried as a length. For example, 2px takes the default branch and
        // becomes a length value. A token that its parser rejects raises a parse exception that
        // names that token.
        switch (token.GetTokenType())
        {
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium:
                if (new KeywordParser<BorderWidth>().TryParse(token, out var keyword))
                {
                    return new BorderWidthValue(token, keyword);
                }

                throw new CssParseException(token);
            default:
                if (new LengthParser().TryParse(token, out var length))
                {
                    return new BorderWidthValue(token, length);
                }

                throw new CssParseException(token);
        }
    }

    protected override TypedProperty<BorderWidthValue> CreateEmpty()
    {
        return new BorderLeftWidthProperty();
    }

    public static BorderLeftWidthProperty CreateWithDefault()
    {
        return new BorderLeftWidthProperty(BorderWidthValue.Default());
    }

    public static BorderLeftWidthProperty CreateWithInitial()
    {
        return new BorderLeftWidthProperty(BorderWidthValue.Initial());
    }
}
