/*
 * Parses a margin-top declaration into a MarginValue after recording its priority. The value token
 * is either the auto keyword, kept as a MarginValue with only a token, or it must parse as a CSS
 * length. Any other token throws a CssParseException naming that token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarginTopProperty : TypedProperty<MarginValue>
{
    internal MarginTopProperty(TokenReader source, IList<TokenReader> values)
        : base(PropertyType.MarginTop, source, values)
    { }
private MarginTopProperty()
    { }
    internal MarginTopProperty(MarginValue value)
        : base(PropertyType.MarginTop, value)
    { }
    internal override MarginValue Header(IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(GetSource(), values);
        parser.ReadPriority();
        SetPriority(parser.GetPriority());
        TokenType tokenType = parser.ValueToken().GetTokenType();
        // For margin-top: auto this branch returns without a length. A length token such as 0
        // falls through to LengthParser instead.
        if (tokenType == TokenType.KeywordAuto)
        {
            return new MarginValue(parser.ValueToken());
        }
        CssLength length;
        // Reaching this point means the token was not auto, so a failed length parse is the only
        // way left to reject the value.
        if (!new LengthParser().TryParse(parser.ValueToken(), out length))
        {
            throw new CssParseException(parser.ValueToken());
        }
        return new MarginValue(parser.ValueToken(), length);
    }
    protected override TypedProperty<MarginValue> CreateEmpty()
    {
        return new MarginTopProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MarginTopProperty Initial()
    {
        return new MarginTopProperty(MarginValue.Initial());
    }
}
