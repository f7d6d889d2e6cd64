/// <summary>
/// Models the Perspective property with a CssPerspectiveValue, built from parsed tokens or from a
/// ready value. ParsePerspective turns the token list into a value by running a NumberParser
/// created from ixk() and the list, then wrapping the result of acpb(). CreateBlankPerspective
/// returns an empty instance, and CreateDefaultPerspective wraps CssPerspectiveValue.izd().
/// </summary>
internal class PerspectiveProperty : CssProperty<CssPerspectiveValue> {
    internal PerspectiveProperty(CssValue2 value, System.Collections.Generic.IList<CssValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Perspective, value, values) {
    }

    internal PerspectiveProperty(CssPerspectiveValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Perspective, value) {
    }

    private PerspectiveProperty()
        : base() {
    }

    internal override CssPerspectiveValue ParsePerspective(System.Collections.Generic.IList<CssValue2> values) {
        NumberParser parser = new NumberParser(ixk(), values);

        return new CssPerspectiveValue(parser.acpb());
    }

    protected override CssProperty<CssPerspectiveValue> CreateBlankPerspective() {
        return new PerspectiveProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PerspectiveProperty CreateDefaultPerspective() {
        return new PerspectiveProperty(CssPerspectiveValue.izd());
    }
}
