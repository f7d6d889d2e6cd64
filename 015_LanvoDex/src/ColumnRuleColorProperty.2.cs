/*
 * Models the column-rule-color property as a color style property, built from parsed tokens or an
 * RGB value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using System.Drawing;

internal class ColumnRuleColorProperty : ColorStyleProperty {
    internal ColumnRuleColorProperty(TokenReader A_0, IList<TokenReader> A_1) : base(PropertyType.ColumnRuleColor, A_0, A_1) {
    }

    internal ColumnRuleColorProperty(RgbColorValue A_0) : base(PropertyType.ColumnRuleColor, A_0) {
    }

    private ColumnRuleColorProperty()
    {
    }

    protected override TypedStyleProperty<ColorValue> CreateInstance() {
        return new ColumnRuleColorProperty();
    }

    /// <summary>
    /// Wraps a System.Drawing Color in an RgbColorValue, so callers need not build the value type
    /// themselves.
    /// </summary>
    public static ColumnRuleColorProperty FromColor(Color A_0) {
        return new ColumnRuleColorProperty(new RgbColorValue(A_0));
    }
}
