#pragma warning disable 1591
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnRuleWidthProperty : TypedProperty<BorderWidthValue>
{
    internal ColumnRuleWidthProperty(TokenReader page, IList<TokenReader> values)
        : base(PropertyType.ColumnRuleWidth, page, values)
    {
    }

    internal ColumnRuleWidthProperty(BorderWidthValue declaration)
        : base(PropertyType.ColumnRuleWidth, declaration)
    {
    }

    private ColumnRuleWidthProperty()
    {
    }

    internal override BorderWidthValue Header(IList<TokenReader> values)
    {
        var parser = new ValueParser2(GetNameToken(), values);
        parser.CheckSingleValue();
        ((Declaration)this).SetImportant(parser.ReadImportant());
        var token = parser.ReadValue();
        // The token type chooses the parser. A keyword token that the keyword parser rejects, or a
        // non-keyword token that is not a length, throws with that token.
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
        return new ColumnRuleWidthProperty();
    }

    public static ColumnRuleWidthProperty CreateInitial()
    {
        return new ColumnRuleWidthProperty(BorderWidthValue.Default());
    }
}
