/*
 * Holds the line stacking strategy property as an enum value, built from parsed CSS values or from
 * an enum member. The base class gets blank instances via CreateInstance and the private
 * constructor.
 */
using LanvoDex.General.Paper.Css.Model;

internal class LineStackingStrategyProperty : EnumProperty<LineStackingStrategy>
{
    internal LineStackingStrategyProperty(CssValue3 cssValue, System.Collections.Generic.IList<CssValue3> values)
        : base(PropertyType.LineStackingStrategy, cssValue, values)
    {
    }

    internal LineStackingStrategyProperty(LineStackingStrategy lineStacking)
        : base(PropertyType.LineStackingStrategy, lineStacking)
    {
    }

    private LineStackingStrategyProperty()
        : base()
    {
    }

    protected override PropertyBase<EnumValue<LineStackingStrategy>> CreateInstance()
    {
        return new LineStackingStrategyProperty();
    }

    /// <summary>
    /// The default here is InlineLineHeight, unlike the Normal or Auto defaults of sibling
    /// properties.
    /// </summary>
    public static LineStackingStrategyProperty CreateDefault() { return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight); }
}
