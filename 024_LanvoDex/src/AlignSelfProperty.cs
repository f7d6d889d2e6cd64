/*
 * Represents the align-self property: its value is computed by running a PerspectiveParser over
 * the component values and wrapping the parser's result in a CssValue.
 */
using LanvoDex.General.Paper.Css.Model;

internal class AlignSelfProperty : PropertyBase<CssValue>
{
    internal AlignSelfProperty(ComponentValue source, System.Collections.Generic.IList<ComponentValue> components) : base(PropertyType.AlignSelf, source, components)
    {
    }

    internal AlignSelfProperty(CssValue value) : base(PropertyType.AlignSelf, value)
    {
    }

    private AlignSelfProperty()
    {
    }

    internal override CssValue ComputeValue(System.Collections.Generic.IList<ComponentValue> components)
    {
        PerspectiveParser parser = new PerspectiveParser(ite(), components);
        // abgy is called before abgw reads the result, so this order is kept.
        parser.abgy();
        return new CssValue(parser.abgw());
    }

    protected override PropertyBase<CssValue> CreateInstance()
    {
        return new AlignSelfProperty();
    }

    /// <summary>
    /// Builds a fresh instance around CssValue.isu() on each call.
    /// </summary>
    public static AlignSelfProperty Default()
    {
        return new AlignSelfProperty(CssValue.isu());
    }
}
