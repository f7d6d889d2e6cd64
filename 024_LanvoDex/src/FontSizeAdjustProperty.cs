/*
 * Models a font-size-adjust declaration whose value is held as a FlexBasisValue. Header lets
 * ValueParser2 pick the value token from the list and wraps that token as it is, with no type
 * check and no priority read. Initial builds the property from FlexBasisValue.Initial().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeAdjustProperty : TypedProperty<FlexBasisValue>
{
    internal FontSizeAdjustProperty(TokenReader source, IList<TokenReader> values)
        : base(PropertyType.FontSizeAdjust, source, values)
    { }
internal FontSizeAdjustProperty(FlexBasisValue value)
        : base(PropertyType.FontSizeAdjust, value)
    { }
    /// <summary>
    /// Only CreateEmpty below calls this parameterless constructor.
    /// </summary>
    private FontSizeAdjustProperty()
    { }
    /// <summary>
    /// No token is rejected here. Whatever ValueToken returns becomes the value, so any checking of
    /// its meaning is left to FlexBasisValue.
    /// </summary>
    internal override FlexBasisValue Header(IList<TokenReader> widthValues)
    {
        ValueParser2 provider = new ValueParser2(GetSource(), widthValues);
        return new FlexBasisValue(provider.ValueToken());
    }
    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new FontSizeAdjustProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FontSizeAdjustProperty Initial()
    {
        return new FontSizeAdjustProperty(FlexBasisValue.Initial());
    }
}
