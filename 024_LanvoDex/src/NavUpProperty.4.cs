/// <summary>
/// Models the NavUp CSS property: it turns a token list into a PropertyValue through a fresh
/// ValueResolver2 and supplies default instances.
/// </summary>
internal class NavUpProperty : CssPropertyBase<PropertyValue> {
    internal NavUpProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavUp, token, tokens) {
    }
    private NavUpProperty(PropertyValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavUp, value) {
    }
    private NavUpProperty() {
    }
    /// <summary>
    /// Each call builds a new resolver over the given tokens and wraps its result in a new
    /// PropertyValue.
    /// </summary>
    internal override PropertyValue Create(System.Collections.Generic.IList<TokenReader> tokens) {
        ValueResolver2 resolver = new ValueResolver2(ipi(), tokens);
        return new PropertyValue(resolver.aarz());
    }
    /// <summary>
    /// Uses the parameterless constructor, so no property type or value reaches the base.
    /// </summary>
    protected override CssPropertyBase<PropertyValue> CreateDefault() {
        return new NavUpProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static NavUpProperty Default() {
        return new NavUpProperty(PropertyValue.ntr());
    }
}
