/*
 * Declares the tab-size property with the base CssProperty parsing path and a start value of 8 as
 * a unitless number.
 */
using LanvoDex.General.Paper.Css.Model;


internal class TabSizeProperty : CssProperty<CssPerspectiveValue>
{
    internal TabSizeProperty(CssValue2 source, System.Collections.Generic.IList<CssValue2> values) : base(PropertyType.TabSize, source, values)
    {
    }

    internal TabSizeProperty(CssPerspectiveValue initial) : base(PropertyType.TabSize, initial)
    {
    }

    private TabSizeProperty() : base()
    {
    }

    protected override CssProperty<CssPerspectiveValue> CreateEmpty()
    {
        return new TabSizeProperty();
    }

    public static TabSizeProperty Default
    {
        // The start value pairs the CssValue2.zero token with a CssLength of 8 in
        // CssUnitType.Number, and a new instance is built on each read.
        get { return new TabSizeProperty(new CssPerspectiveValue(CssValue2.zero, new CssLength(8f, CssUnitType.Number))); }
    }
}
