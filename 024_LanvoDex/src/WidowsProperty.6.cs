/*
 * Defines the Widows CSS property, whose value is a GridRowSizingValue. It has constructors for
 * parsed values, for a typed value, and a private empty one that CreateEmpty uses.
 */
using LanvoDex.General.Paper.Css.Model;

internal class WidowsProperty : CssProperty2<GridRowSizingValue> {
    internal WidowsProperty(CssValue value, System.Collections.Generic.IList<CssValue> values) : base(PropertyType.Widows, value, values) {
    }
    internal WidowsProperty(GridRowSizingValue value) : base(PropertyType.Widows, value) {
    }
    private WidowsProperty() {
    }
    protected override CssProperty2<GridRowSizingValue> CreateEmpty()
    {
        return new WidowsProperty();
    }
    public static WidowsProperty CreateDefault()
    {
        // The default value is the plain number 2, wrapped in a GridRowSizingValue with
        // CssValue.xou().
        return new WidowsProperty(new GridRowSizingValue(CssValue.xou(), new CssDimension(2f, CssUnitType.Number)));
    }
}
