/// <summary>
/// Holds the text emphasis position property as an EmphasisPosition value. The parse override turns
/// a list of component values into that value by pairing the first two in order. A private
/// constructor builds the default from EmphasisPosition.uoq(), and a parameterless one gives a bare
/// instance.
/// </summary>
internal class PositionPairValue : CssProperty<EmphasisPosition>
{
    internal PositionPairValue(ComponentValue2 value, System.Collections.Generic.IList<ComponentValue2> components)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisPosition,value, components)
    {
    }

    private PositionPairValue(EmphasisPosition position)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisPosition,position)
    {
    }

    private PositionPairValue()
    {
    }

    internal override EmphasisPosition __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> values)
    {
        // Any count other than exactly two, including an empty list, is rejected with a
        // CssParseException and is never padded or truncated.
        if (values.Count != 2)
        {
            throw new CssParseException(ilz());
        }

        return new EmphasisPosition(values[0], values[1]);
    }

    protected override CssProperty<EmphasisPosition> __n5feceb66ffc86f38d952786c()
    {
        return new PositionPairValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static PositionPairValue CreateDefault()
    {
        return new PositionPairValue(EmphasisPosition.uoq());
    }
}
