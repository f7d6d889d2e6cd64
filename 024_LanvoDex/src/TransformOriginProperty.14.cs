/// <summary>
/// Ties the TransformOrigin property type to the shared property base, turning term lists into a
/// CssValue and supplying its own empty and default instances.
/// </summary>
internal class TransformOriginProperty : PropertyBase<CssValue> {
    internal TransformOriginProperty(CssTerm A_0, System.Collections.Generic.IList<CssTerm> A_1)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin, A_0, A_1) {}

    internal TransformOriginProperty(CssValue A_0)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin, A_0) {}

    private TransformOriginProperty()		{}

    /// <summary>
    /// Passes the whole term list to a single CssValue as it stands, with no checks of its own
    /// here.
    /// </summary>
    internal override CssValue CreateFromTerms(System.Collections.Generic.IList<CssTerm> A_0) {
        return new CssValue(A_0);
    }

    protected override PropertyBase<CssValue> CreateEmpty() {
        return new TransformOriginProperty();
    }

    /// <summary>
    /// Builds the default through the value-taking constructor, using the value from
    /// CssValue.ill().
    /// </summary>
    public static TransformOriginProperty CreateDefault() {
        return new TransformOriginProperty(CssValue.ill());

    }

}
