/*
 * Defines the column-rule-width property as a CssProperty3 of BorderTopWidthValue, built from
 * parsed terms, from one initial value, or empty through the CreateEmpty override.
 */
using System.Collections.Generic;

internal class ColumnRuleWidthList : CssProperty3<BorderTopWidthValue>
{
    internal ColumnRuleWidthList(CssTerm expression, IList<CssTerm> valueExpressions) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, expression, valueExpressions)
    {
    }

    internal ColumnRuleWidthList(BorderTopWidthValue initialValue) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, initialValue)
    {
    }

    private ColumnRuleWidthList()
    {
    }

    protected override CssProperty3<BorderTopWidthValue> CreateEmpty()
    {
        return new ColumnRuleWidthList();
    }

    public static ColumnRuleWidthList CreateDefault()
    {
        // The default uses the value returned by BorderTopWidthValue.oqk() as its initial value.
        return new ColumnRuleWidthList(BorderTopWidthValue.oqk());
    }
}
