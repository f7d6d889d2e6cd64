/// <summary>
/// Holds a border-left-color value, built from parsed CSS terms or directly from a System.Drawing
/// or CSS color, and tags each one with the BorderLeftColor property type.
/// </summary>
internal class BorderLeftColorProperty : CssPropertyBase<PropertyValue> {
    internal BorderLeftColorProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftColor, term, terms) {
    }
    internal BorderLeftColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftColor, new PropertyValue(CssTerm.xob(), color)) {
    }
    internal BorderLeftColorProperty(CssColor color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftColor, new PropertyValue(CssTerm.xob(), color)) {
    }
    private BorderLeftColorProperty() {
    }
    /// <summary>
    /// Returns a bare instance from the private parameterless constructor, which nothing else in
    /// this class calls.
    /// </summary>
    protected override CssPropertyBase<PropertyValue> __n6b86b273ff34fce19d6b804e() {
        return new BorderLeftColorProperty();
    }
    /// <summary>
    /// Wraps a default-constructed CssColor as the starting value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static BorderLeftColorProperty CreateDefault() {
        return new BorderLeftColorProperty(new CssColor());
    }
}
