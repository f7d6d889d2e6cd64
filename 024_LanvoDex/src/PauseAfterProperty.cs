/*
 * Parses a pause-after declaration into a FlexBasisValue carrying a length. Unlike the padding
 * properties, it neither reads nor sets a priority, and it constructs its LengthParser with the
 * argument true.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PauseAfterProperty : TypedProperty<FlexBasisValue>
{
    internal PauseAfterProperty(TokenReader source, IList<TokenReader> widthValues)
        : base(PropertyType.PauseAfter, source, widthValues)
    { }
private PauseAfterProperty()
    { }
    internal PauseAfterProperty(FlexBasisValue width)
        : base(PropertyType.PauseAfter, width)
    { }

    internal override FlexBasisValue Header(IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(GetSource(), values);
        CssLength length;
        // Here LengthParser gets true as its constructor argument, while the padding and margin
        // parsers use the default constructor. Tokens it rejects throw on that token.
        if (!new LengthParser(true).TryParse(parser.ValueToken(), out length))
        {
            throw new CssParseException(parser.ValueToken());
        }
        return new FlexBasisValue(parser.ValueToken(), length);
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new PauseAfterProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PauseAfterProperty Initial()
    {
        // The initial pause is a unitless 0 on an empty source token.
        return new PauseAfterProperty(new FlexBasisValue(TokenReader.Empty(), new CssLength(0, CssUnitType.Number)));
    }
}
