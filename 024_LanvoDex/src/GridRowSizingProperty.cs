/*
 * Holds a grid row sizing declaration as a FlexBasisValue. Header is the same unchecked token
 * wrapper used for font-size-adjust: ValueParser2 selects the value token, it is wrapped directly,
 * and no priority is read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridRowSizingProperty : TypedProperty<FlexBasisValue>
{
    internal GridRowSizingProperty(TokenReader source, IList<TokenReader> values)
        : base(PropertyType.GridRowSizing, source, values)
    { }
/// <summary>
/// This value constructor is private, so code outside the class can get a preset instance only
/// through Initial.
/// </summary>
private GridRowSizingProperty(FlexBasisValue value)
        : base(PropertyType.GridRowSizing, value)
    { }
    private GridRowSizingProperty()
    { }
    internal override FlexBasisValue Header(IList<TokenReader> widthValues)
    {
        ValueParser2 provider = new ValueParser2(GetSource(), widthValues);
        return new FlexBasisValue(provider.ValueToken());
    }
    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new GridRowSizingProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static GridRowSizingProperty Initial()
    {
        // The initial value pairs an empty source token with LengthConstants.Initial() instead of
        // calling a FlexBasisValue factory.
        return new GridRowSizingProperty(new FlexBasisValue(TokenReader.Empty(), LengthConstants.Initial()));
    }
}
