/*
 * Parses a padding-bottom declaration into a FlexBasisValue that holds a length. Header records
 * the priority first, then requires the value token to parse as a CSS length, and otherwise throws
 * CssParseException on that token. No keyword values are accepted here.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingBottomProperty : TypedProperty<FlexBasisValue>
{
    internal PaddingBottomProperty(TokenReader source, IList<TokenReader> values)
        : base(PropertyType.PaddingBottom, source, values)
    { }
    internal PaddingBottomProperty(FlexBasisValue source)
        : base(PropertyType.PaddingBottom, source)
    { }private PaddingBottomProperty()
    {
    }

    internal override FlexBasisValue Header(IList<TokenReader> source)
    {
        ValueParser2 provider = new ValueParser2(GetSource(), source);
        // The priority is stored before the length is checked, so it is already set even if the
        // value then fails and throws.
        provider.ReadPriority();
        SetPriority(provider.GetPriority());
        CssLength widthValues;
        if (!new LengthParser().TryParse(provider.ValueToken(), out widthValues))
        {
            throw new CssParseException(provider.ValueToken());
        }
        return new FlexBasisValue(provider.ValueToken(), widthValues);
    }
    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new PaddingBottomProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PaddingBottomProperty Initial()
    {
        // The initial value is the number 0 with CssUnitType.Number, a unitless zero, attached to
        // an empty source token.
        return new PaddingBottomProperty(new FlexBasisValue(TokenReader.Empty(), new CssLength(0, CssUnitType.Number)));
    }
}
