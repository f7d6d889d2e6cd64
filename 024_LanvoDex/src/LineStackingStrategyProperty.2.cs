/*
 * Represents the line-stacking-strategy property over the LineStackingStrategy enum.
 * CssEnumProperty does the parsing and storage; this class adds the property type, a bare instance
 * for CreateDefault and a Default of InlineLineHeight.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingStrategyProperty
    : CssEnumProperty<LineStackingStrategy>
{
    internal LineStackingStrategyProperty(CssTerm tokenValue, IList<CssTerm> values)
        : base(PropertyType.LineStackingStrategy, tokenValue, values)
    { }

    internal LineStackingStrategyProperty(LineStackingStrategy position)
        : base(PropertyType.LineStackingStrategy, position)
    { }

    private LineStackingStrategyProperty()
        : base()
    { }

    protected override CssProperty<CssEnumValue<LineStackingStrategy>> CreateDefault()
    {
        return new LineStackingStrategyProperty();
    }

    public static LineStackingStrategyProperty Default
    {
        // A new instance per read, so changing one result does not affect later ones.
        get { return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight); }
    }
}
