/*
 * Holds a margin-right declaration as a MarginValue. Parse reads the priority first, then accepts
 * either the auto keyword, kept as its token alone, or a token the number parser can read as a
 * length. Any other token raises a syntax error.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarginRightValue : CssPropertyBase<MarginValue>
{
    internal MarginRightValue(CssToken2 name, IList<CssToken2> tokens)
        : base(PropertyType.MarginRight, name, tokens)
    {
    }

    internal MarginRightValue(MarginValue value)
        : base(PropertyType.MarginRight, value)
    {
    }

    private MarginRightValue()
    {
    }

    internal override MarginValue Parse(IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(NameToken, tokens);
        // The priority is read before the value token is inspected, and IsImportant is copied from
        // the parser on every successful or failing path after this point.
        parser.ReadPriority();
        IsImportant = parser.IsImportant;
        TokenType type = parser.ValueToken.Type;
        if (type == TokenType.KeywordAuto)
        {
            // Auto carries no length, so only the token is stored.
            return new MarginValue(parser.ValueToken);
        }
        CssLength3 length;
        // For example, a token such as 12px becomes a MarginValue with both the token and the
        // parsed length.
        if (new NumberValueParser().TryParse(parser.ValueToken, out length))
        {
            return new MarginValue(parser.ValueToken, length);
        }
        throw new CssSyntaxException(parser.ValueToken);
    }

    protected override CssPropertyBase<MarginValue> CreateEmpty()
    {
        return new MarginRightValue();
    }

    public static MarginRightValue CreateDefault()
    {
        // The default margin is zero.
        return new MarginRightValue(MarginValue.CreateZero());
    }
}
