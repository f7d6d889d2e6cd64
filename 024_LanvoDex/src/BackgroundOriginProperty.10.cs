/// <summary>
/// Models a BackgroundOrigin property whose value is a Box, built either from parsed component
/// values or straight from a Box, with ForPaddingBox giving a PaddingBox instance.
/// </summary>
internal class BackgroundOriginProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.Box>
{
    internal BackgroundOriginProperty(ComponentValue A_0, System.Collections.Generic.IList<ComponentValue> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin, A_0, A_1) { }
    internal BackgroundOriginProperty(LanvoDex.General.Paper.Css.Model.Box A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin, A_0) { }
    private BackgroundOriginProperty() { }
    /// <summary>
    /// Uses the private parameterless constructor so the base type can obtain new instances of this
    /// exact subclass.
    /// </summary>
    protected override CssProperty<CssValue<LanvoDex.General.Paper.Css.Model.Box>> CreateInstance() { return new BackgroundOriginProperty(); }
    [System.Runtime.CompilerServices.SpecialName]
    public static BackgroundOriginProperty ForPaddingBox() { return new BackgroundOriginProperty(LanvoDex.General.Paper.Css.Model.Box.PaddingBox); }
}
