/// <summary>
/// Ties the ListStyleImage property type to a CssImageValue, which is built from a parsed name and
/// component values, from a ready value, or left empty through the private constructor.
/// </summary>
internal class ListStyleImageProperty : CssProperty<CssImageValue> {
    #region ctor

    internal ListStyleImageProperty(ComponentValue2 name, System.Collections.Generic.IList<ComponentValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleImage, name, values) {
    }
    internal ListStyleImageProperty(CssImageValue value)
        : base(global::LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleImage, value) {
    }
    #endregion

    #region HELPERS

    private ListStyleImageProperty() {
    }
    /// <summary>
    /// Returns a blank instance of this exact subtype for the base class.
    /// </summary>
    protected override CssProperty<CssImageValue> __n5feceb66ffc86f38d952786c() {
        return new ListStyleImageProperty();
    }
    public static ListStyleImageProperty CreateDefault() {
        return new ListStyleImageProperty(CssImageValue.svk());
    }
    #endregion
}
