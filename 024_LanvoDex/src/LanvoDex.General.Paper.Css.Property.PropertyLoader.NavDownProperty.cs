/// <summary>
/// Parses nav-down by wrapping the value token from TokenReader in a ReferenceExpression, with no
/// keyword or type checks. DefaultNavDown uses ReferenceExpression.CreateDefault.
/// </summary>
internal class NavDownProperty : PropertyBase<ReferenceExpression> {
    internal NavDownProperty(CssToken name, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavDown, name, tokens) {
    }
    /// <summary>
    /// Private, so outside this class only DefaultNavDown creates a pre-valued instance.
    /// </summary>
    private NavDownProperty(ReferenceExpression value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavDown, value) {
    }
    private NavDownProperty() {
    }
    internal override ReferenceExpression Parse(System.Collections.Generic.IList<CssToken> tokens) {
        // ReadImportant is not called here, so the value token is whatever TokenReader yields
        // without that step, and no importance flag is set.
        TokenReader reader = new TokenReader(NameToken(), tokens);
        return new ReferenceExpression(reader.ValueToken());
    }
    protected override PropertyBase<ReferenceExpression> CreateInstance() {
        return new NavDownProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static NavDownProperty DefaultNavDown() {
        return new NavDownProperty(ReferenceExpression.CreateDefault());
    }
}
