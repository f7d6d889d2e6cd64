/*
 * Represents a column-rule-width declaration that holds a BorderWidthValue. It defines no
 * ParseValue of its own, so parsing its terms is left to the CssProperty base. CreateDefault
 * builds from BorderWidthValue.Medium().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class CssLengthValue : CssProperty<BorderWidthValue>
{
    internal CssLengthValue(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.ColumnRuleWidth, term, terms)
    {
    }

    internal CssLengthValue(BorderWidthValue value)
        : base(PropertyType.ColumnRuleWidth, value)
    {
    }

    private CssLengthValue()
        : base()
    {
    }

    protected override CssProperty<BorderWidthValue> Instance()
    {
        return new CssLengthValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static CssLengthValue CreateDefault()
    {
        return new CssLengthValue(BorderWidthValue.Medium());
    }
}
