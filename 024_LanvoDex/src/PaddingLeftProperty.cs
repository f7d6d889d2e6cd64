/*
 * Parses a padding-left declaration the same way as padding-bottom. Header reads and stores the
 * priority, then requires a CSS length, which it wraps in a FlexBasisValue with its source token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingLeftProperty : TypedProperty<FlexBasisValue>
{
    internal PaddingLeftProperty(TokenReader source, IList<TokenReader> widthValues)
        : base(PropertyType.PaddingLeft, source, widthValues)
    { }
    internal PaddingLeftProperty(FlexBasisValue width)
        : base(PropertyType.PaddingLeft, width)
    { }
    private PaddingLeftProperty()
    { }
    internal override FlexBasisValue Header(IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(GetSource(), values);
        parser.ReadPriority();
        SetPriority(parser.GetPriority());
        CssLength length;
        // Keywords such as auto are not handled separately here, so any token LengthParser rejects
        // throws with that token as the location.
        if (!new LengthParser().TryParse(parser.ValueToken(), out length))
        {
            throw new CssParseException(parser.ValueToken());
        }
        return new FlexBasisValue(parser.ValueToken(), length);
    }
    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new PaddingLeftProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static PaddingLeftProperty Initial()
    {
        // Starts from a unitless 0 length on an empty token, the same initial value padding-bottom
        // uses.
        return new PaddingLeftProperty(new FlexBasisValue(TokenReader.Empty(), new CssLength(0, CssUnitType.Number)));
    }
}
