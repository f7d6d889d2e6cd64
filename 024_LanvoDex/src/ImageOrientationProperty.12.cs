/// <summary>
/// Parses image-orientation by handing the component values to a CssValueParser and wrapping the
/// token it yields in an OrientationValue. CreateInitial uses OrientationValue.yvx() as the
/// default.
/// </summary>
internal class ImageOrientationProperty : CssProperty<OrientationValue> {
    internal ImageOrientationProperty(ComponentValue nameToken, System.Collections.Generic.IList<ComponentValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation, nameToken, values) {
    }

    internal ImageOrientationProperty(OrientationValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation, value) {
    }

    private ImageOrientationProperty() {
    }

    internal override OrientationValue Parse(System.Collections.Generic.IList<ComponentValue> values) {
        CssValueParser parser = new CssValueParser(isz(), values);
        // abgy() is called for its effect on the parser before abgw() supplies the token, and
        // nothing it returns is used. Moving it after abgw() would change that order.
        parser.abgy();
        return new OrientationValue(parser.abgw());
    }

    protected override CssProperty<OrientationValue> CreateEmpty() {
        return new ImageOrientationProperty();
    }

    public static ImageOrientationProperty CreateInitial() {
        return new ImageOrientationProperty(OrientationValue.yvx());
    }
}
