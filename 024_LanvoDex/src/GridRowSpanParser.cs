/*
 * Parses the grid row span property from a single integer token into a FlexBasisValue. Instance
 * supplies a parser preset to FlexBasisValue.One(), and CreateEmpty hands back a blank parser of
 * the same class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowSpanParser : TypedProperty<FlexBasisValue>
{
    internal GridRowSpanParser(TokenReader css, IList<TokenReader> list)
        : base(PropertyType.GridRowSpan, css, list)
    {
    }

    private GridRowSpanParser(FlexBasisValue value)
        : base(PropertyType.GridRowSpan, value)
    {
    }

    private GridRowSpanParser()
        : base()
    {
    }

    internal override FlexBasisValue Header(IList<TokenReader> value)
    {
        var site = new ValueParser2(GetContext(), value);

        // Only the token at the parser's current position is examined. Any other token type ends
        // in a CssParseException built from that token, so a non-integer token never produces a
        // value.
        var type = site.Current().GetTokenType();
        if (type == TokenType.Integer)
        {
            return new FlexBasisValue(site.Current());
        }

        throw new CssParseException(site.Current());
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new GridRowSpanParser();
    }

    internal static GridRowSpanParser Instance()
    {
        return new GridRowSpanParser(FlexBasisValue.One());
    }
}
