/// <summary>
/// Wraps a BorderWidthValue as a CSS property tagged with the BorderLeftWidth property type. It is
/// built either from a CSS term and its term list, or from an existing value, and has static
/// factories for the default and alternate values.
/// </summary>
internal class BorderRadiusValue : CssProperty<BorderWidthValue> {
    internal BorderRadiusValue(CssTerm A_0, System.Collections.Generic.IList<CssTerm> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftWidth, A_0, A_1) {
    }

    internal BorderRadiusValue(BorderWidthValue A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftWidth, A_0) {
    }

    private BorderRadiusValue() {
    }

    /// <summary>
    /// Uses the private parameterless constructor, so the base class receives an empty object of
    /// this same subtype.
    /// </summary>
    protected override CssProperty<BorderWidthValue> CreateNewInstance() {
        return new BorderRadiusValue();
    }

    public static BorderRadiusValue CreateDefault() {
        return new BorderRadiusValue(BorderWidthValue.CreateDefault());
    }

    public static BorderRadiusValue CreateAlternate() {
        return new BorderRadiusValue(BorderWidthValue.CreateAlternate());
    }
}
