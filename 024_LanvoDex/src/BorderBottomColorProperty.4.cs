/// <summary>
/// Represents the bottom border colour as a CSS property, built from parsed terms, from a colour,
/// or from a default value wrapped in a CssValue.
/// </summary>
internal class BorderBottomColorProperty : CssProperty2<CssValue> {
    internal BorderBottomColorProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomColor, term, terms) {
    }
    internal BorderBottomColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomColor, new CssValue(CssTerm.yre(), color)) {
    }
    internal BorderBottomColorProperty(CssDefaultValue defaultValue) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomColor, new CssValue(CssTerm.yre(), defaultValue)) {
    }
    private BorderBottomColorProperty() {
    }
    /// <summary>
    /// Returns a blank instance of this same type through the parameterless private constructor.
    /// </summary>
    protected override CssProperty2<CssValue> CreateBlank() {
        return new BorderBottomColorProperty();
    }
    /// <summary>
    /// Builds the property with a fresh CssDefaultValue rather than a colour.
    /// </summary>
    internal static BorderBottomColorProperty CreateDefault() {
        return new BorderBottomColorProperty(new CssDefaultValue());
    }
}
