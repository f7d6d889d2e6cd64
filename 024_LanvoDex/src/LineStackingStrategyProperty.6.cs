/*
 * Holds the line-stacking-strategy property as a LineStackingStrategy value. It can be parsed from
 * CSS terms or set from a value. CreateEmpty gives the base class a blank instance, and
 * CreateDefault builds one set to InlineLineHeight.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class LineStackingStrategyProperty : CssProperty<LineStackingStrategy>
{
    internal LineStackingStrategyProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.LineStackingStrategy, term, terms)
    {
    }

    internal LineStackingStrategyProperty(LineStackingStrategy value) : base(PropertyType.LineStackingStrategy, value)
    {
    }

    private LineStackingStrategyProperty()
    {
    }

    protected override CssPropertyBase<EnumValue<LineStackingStrategy>> CreateEmpty()
    {
        return new LineStackingStrategyProperty();
    }

    public static LineStackingStrategyProperty CreateDefault()
    {
        return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
    }
}
