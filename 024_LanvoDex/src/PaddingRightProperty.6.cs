/*
 * Declares the padding-right property with no parsing of its own, relying on the base CssProperty
 * path, and with a unitless zero as its start value.
 */
using LanvoDex.General.Paper.Css.Model;


internal class PaddingRightProperty : CssProperty<CssPerspectiveValue>
{
    internal PaddingRightProperty(CssValue2 source, System.Collections.Generic.IList<CssValue2> values) : base(PropertyType.PaddingRight, source, values)
    {
    }

    internal PaddingRightProperty(CssPerspectiveValue initial) : base(PropertyType.PaddingRight, initial)
    {
    }

    private PaddingRightProperty() : base()
    {
    }

    protected override CssProperty<CssPerspectiveValue> CreateEmpty()
    {
        return new PaddingRightProperty();
    }

    /// <summary>
    /// Default pairs the CssValue2.zero token with a CssLength of 0 and CssUnitType.Number, the
    /// same unitless zero LengthValueParser builds for a zero token.
    /// </summary>
    public static PaddingRightProperty Default
    {
        get { return new PaddingRightProperty(new CssPerspectiveValue(CssValue2.zero, new CssLength(0f, CssUnitType.Number))); }
    }
}
