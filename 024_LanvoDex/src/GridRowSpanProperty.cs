/*
 * Parses a grid row span CSS property, whose value must start with an Integer token; that token is
 * wrapped in a LengthValue2, and any other leading token type raises CssParseException. Create
 * builds a default instance from LengthValue2.jay(), and CreateEmpty gives the base class a
 * valueless instance.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowSpanProperty : PropertyBase2<LengthValue2>
{
    internal GridRowSpanProperty(CssToken name, IList<CssToken> values) : base(PropertyType.GridRowSpan, name, values) { }
    private GridRowSpanProperty(LengthValue2 value) : base(PropertyType.GridRowSpan, value) { }
    private GridRowSpanProperty() { }
    internal override LengthValue2 CreateValue(IList<CssToken> values)
    {
        ValueReader source = new ValueReader(izg(), values);
        TokenType type = source.addn().yjq();
        // Only Integer is accepted here, so decimal numbers, lengths and keywords all fall through
        // to the exception.
        if (type == TokenType.Integer)
            return new LengthValue2(source.addn());
        throw new CssParseException(source.addn());
    }
    protected override PropertyBase2<LengthValue2> CreateEmpty()
    {
        return new GridRowSpanProperty();
    }
    internal static GridRowSpanProperty Create()
    {
        return new GridRowSpanProperty(LengthValue2.jay());
    }
}
