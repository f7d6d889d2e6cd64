/// <summary>
/// Parses the NavLeft CSS property into NavigationTargets built from the token that
/// TokenReader.adwj returns. The value constructor is private, so outside code gets a value-based
/// instance only through the internal Default, which wraps NavigationTargets.pdq().
/// </summary>
internal class NavLeftKind : TypedCssProperty<NavigationTargets> {
    internal NavLeftKind(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavLeft, nameToken, tokens) {
    }
    private NavLeftKind(NavigationTargets value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavLeft, value) {
    }
    private NavLeftKind() {
    }
    internal override NavigationTargets Parse(System.Collections.Generic.IList<CssTokenReader> tokens) {
        TokenReader reader = new TokenReader(this.jrp(), tokens);
        return new NavigationTargets(reader.adwj());
    }
    protected override TypedCssProperty<NavigationTargets> CreateEmpty18() {
        return new NavLeftKind();
    }
    internal static NavLeftKind Default() {
        return new NavLeftKind(NavigationTargets.pdq());
    }
}
