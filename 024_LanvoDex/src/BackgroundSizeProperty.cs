/// <summary>
/// Parses the BackgroundSize CSS property into a BackgroundSizeProperty2, which receives the full
/// value token list. The private constructor backs CreateEmpty4, and Default wraps
/// BackgroundSizeProperty2.CreateDefault().
/// </summary>
internal class BackgroundSizeProperty : TypedCssProperty<BackgroundSizeProperty2> {
    internal BackgroundSizeProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundSize, nameToken, tokens) {
    }
    internal BackgroundSizeProperty(BackgroundSizeProperty2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundSize, value) {
    }
    private BackgroundSizeProperty() {
    }
    internal override BackgroundSizeProperty2 Parse(System.Collections.Generic.IList<CssTokenReader> tokens) {
        // An empty value list is rejected here, with the error reported against the token from
        // this.jrp(). Any non-empty list is passed on whole, with no further checks.
        if (tokens.Count == 0)
            throw new UrlParseException(this.jrp());
        return new BackgroundSizeProperty2(tokens);
    }
    protected override TypedCssProperty<BackgroundSizeProperty2> CreateEmpty4() {
        return new BackgroundSizeProperty();
    }
    public static BackgroundSizeProperty Default() {
        return new BackgroundSizeProperty(BackgroundSizeProperty2.CreateDefault());
    }
}
