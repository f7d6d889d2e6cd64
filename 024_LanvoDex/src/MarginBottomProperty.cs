/*
 * Parses margin-bottom into a MarginValue after ValueParser2 validates the tokens and the priority
 * is stored. The keyword auto is kept as a token-only value, any length becomes a value carrying
 * that Length, and everything else throws CssParseException. MarginProperty also builds one of
 * these for the bottom side when it expands the shorthand.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the margin-bottom property.
/// </summary>
internal class MarginBottomProperty : TypedProperty<MarginValue>
{
    internal MarginBottomProperty(TokenReader owner, IList<TokenReader> values) :
        base(PropertyType.MarginBottom, owner, values)
    {
    }
    internal MarginBottomProperty(MarginValue arg)
        : base(PropertyType.MarginBottom, arg)
    {
    }
    private MarginBottomProperty()
    {
    }
    internal override MarginValue Header(IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(Owner(), values);
        parser.Validate();
        ((Declaration)this).SetPriority(parser.Priority());
        TokenType type = parser.Value().GetTokenType();
        // auto is checked first, so it never reaches the length parser and is stored without a
        // Length.
        if (type == TokenType.KeywordAuto)
        {
            return new MarginValue(parser.Value());
        }
        Length length;
        if (new LengthParser().TryParse(parser.Value(), out length))
        {
            return new MarginValue(parser.Value(), length);
        }
        // The exception names the value token, not the owner, so it points at the exact rejected
        // token.
        throw new CssParseException(parser.Value());
    }
    protected override TypedProperty<MarginValue> CreateEmpty()
    {
        return new MarginBottomProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static MarginBottomProperty CreateDefault()
    {
        return new MarginBottomProperty(MarginValue.CreateDefault());
    }
}
