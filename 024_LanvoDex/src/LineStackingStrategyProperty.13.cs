/*
 * CSS line-stacking-strategy property on top of EnumProperty, built either from a name token and
 * its values or from a LineStackingStrategy value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class LineStackingStrategyProperty : EnumProperty<LineStackingStrategy>
{
    internal LineStackingStrategyProperty(ComponentValue2 nameToken, IList<ComponentValue2> values) : base(PropertyType.LineStackingStrategy, nameToken, values)
    {
    }

    internal LineStackingStrategyProperty(LineStackingStrategy value) : base(PropertyType.LineStackingStrategy, value)
    {
    }

    private LineStackingStrategyProperty()
    {
    }

    /// <summary>
    /// Returns an empty instance made with the private constructor, for the base class's use.
    /// </summary>
    protected override CssProperty<CssValue2<LineStackingStrategy>> __n5feceb66ffc86f38d952786c()
    {
        return new LineStackingStrategyProperty();
    }

    public static LineStackingStrategyProperty CreateDefault()
    {
        // The default value is InlineLineHeight.
        return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
    }
}
