/// <summary>
/// Models the border-top-width property, holding a CssValue2 and tagging itself as BorderTopWidth
/// when built from parsed terms or from a given value.
/// </summary>
internal class BorderTopWidthProperty : CssPropertyBase<CssValue2> {

    internal BorderTopWidthProperty(CssTerm first, System.Collections.Generic.IList<CssTerm> source)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, first, source)
    { }

    internal BorderTopWidthProperty(CssValue2 initialValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, initialValue)
    { }

    /// <summary>
    /// Private, so an instance without property type or value can only come from the override
    /// below.
    /// </summary>
    private BorderTopWidthProperty()
        : base() { }

    protected override CssPropertyBase<CssValue2> __n5feceb66ffc86f38d952786c() {
        return new BorderTopWidthProperty();
    }

    public static BorderTopWidthProperty CreateDefault() {
        // The default wraps whatever CssValue2.nsd() yields.
        return new BorderTopWidthProperty(CssValue2.nsd());
    }

}
