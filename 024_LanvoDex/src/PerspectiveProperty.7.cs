/*
 * Holds the perspective property as a general CSS value rather than an enum. When the base class
 * asks for the computed value, ComputeValue reads the property's own CSS value and its arguments
 * through a ValueReader and wraps the result. The default is None.
 */
using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveProperty : PropertyBase<CssValue2>
{
    internal PerspectiveProperty(CssValue3 cssValue, System.Collections.Generic.IList<CssValue3> values)
        : base(PropertyType.Perspective, cssValue, values)
    {
    }

    internal PerspectiveProperty(CssValue2 quotes)
        : base(PropertyType.Perspective, quotes)
    {
    }

    private PerspectiveProperty()
        : base()
    {
    }

    internal override CssValue2 ComputeValue(System.Collections.Generic.IList<CssValue3> arguments)
    {
        var quotesConverter = new ValueReader(CssValue, arguments);
        return new CssValue2(quotesConverter.Value);
    }

    protected override PropertyBase<CssValue2> CreateInstance()
    {
        return new PerspectiveProperty();
    }

    public static PerspectiveProperty CreateDefault() { return new PerspectiveProperty(CssValue2.None); }
}
