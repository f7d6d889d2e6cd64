/// <summary>
/// Holds the background-origin CSS property as a Box value, built either from parsed CSS values or
/// straight from a Box, with CreateInitial supplying the padding-box default.
/// </summary>
internal class BackgroundOriginProperty : CssProperty<LanvoDex.General.Paper.Css.Model.Box> {
    internal BackgroundOriginProperty(CssValue value, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin, value, values) {
    }
    internal BackgroundOriginProperty(LanvoDex.General.Paper.Css.Model.Box box) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin, box) {
    }
    private BackgroundOriginProperty() {
    }
    /// <summary>
    /// Gives the base class a blank instance of this exact type through the private constructor.
    /// </summary>
    protected override CssProperty2<ValueBox<LanvoDex.General.Paper.Css.Model.Box>> CreateEmpty() {
        return new BackgroundOriginProperty();
    }
    public static BackgroundOriginProperty CreateInitial() {
        return new BackgroundOriginProperty(LanvoDex.General.Paper.Css.Model.Box.PaddingBox);
    }
}
