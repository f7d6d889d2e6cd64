/// <summary>
/// Holds a LengthValue under the MaxWidth property type, created either from parsed nodes or from a
/// given value; CreateEmpty builds the blank instance and CreateDefault builds the default one.
/// </summary>
internal class MaxWidthProperty : CssProperty<LengthValue> {
    internal MaxWidthProperty(CssNode node, System.Collections.Generic.IList<CssNode> values):base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth,node,values) {
    }

    internal MaxWidthProperty(LengthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth,value) {
    }

    private MaxWidthProperty() {
    }

    protected override CssProperty<LengthValue> CreateEmpty() {
        return new MaxWidthProperty();
    }

    public static MaxWidthProperty CreateDefault() {
        return new MaxWidthProperty(LengthValue.why());
    }
}
