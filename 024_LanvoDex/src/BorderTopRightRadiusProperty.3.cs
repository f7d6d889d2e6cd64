/// <summary>
/// Holds the top-right border radius of a CSS style, built either from parsed terms or from a ready
/// BorderRadiusValue.
/// </summary>
internal class BorderTopRightRadiusProperty : CssPropertyBase<BorderRadiusValue> {
    internal BorderTopRightRadiusProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopRightRadius, term, terms) {
    }
    internal BorderTopRightRadiusProperty(BorderRadiusValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopRightRadius, value) {
    }
    private BorderTopRightRadiusProperty() {
    }
    internal override BorderRadiusValue __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<CssTerm> terms) {
        // An empty term list is rejected with a parse exception before any BorderRadiusValue is
        // built.
        if (terms.Count == 0) throw new CssParseException(imv());
        return new BorderRadiusValue(terms);
    }
    protected override CssPropertyBase<BorderRadiusValue> __n5feceb66ffc86f38d952786c() {
        // Uses the private parameterless constructor, so no property type or value reaches the
        // base.
        return new BorderTopRightRadiusProperty();
    }
    public static BorderTopRightRadiusProperty DefaultInstance() {
        return new BorderTopRightRadiusProperty(BorderRadiusValue.qyk());
    }
}
