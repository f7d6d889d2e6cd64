/// <summary>
/// Ties the MarginTop property type to a general CssValue, which is built from parsed component
/// values, from a ready value, or left empty for the base override.
/// </summary>
internal class MarginTopParser : CssProperty<CssValue> {

    #region ctor

    internal MarginTopParser(ComponentValue2 name, System.Collections.Generic.IList<ComponentValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginTop, name, values) {
    }

    internal MarginTopParser(CssValue value)
        : base(global::LanvoDex.General.Paper.Css.Model.PropertyType.MarginTop, value) {
    }

    private MarginTopParser() {
    }
    protected override CssProperty<CssValue> __n5feceb66ffc86f38d952786c() {
        return new MarginTopParser();
    }
    /// <summary>
    /// The default wraps whatever CssValue.nqt() returns.
    /// </summary>
    public static MarginTopParser CreateDefault() {
        return new MarginTopParser(CssValue.nqt());
    }
    #endregion
}
