/// <summary>
/// Ties the PaddingBottom property type to a ColumnWidthValue, which is built from parsed component
/// values, from a ready value, or left empty for the base override.
/// </summary>
internal class PaddingBottomDeclaration : CssProperty<ColumnWidthValue> {
    internal PaddingBottomDeclaration(ComponentValue2 name, System.Collections.Generic.IList<ComponentValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingBottom, name, values) {
    }

    internal PaddingBottomDeclaration(ColumnWidthValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingBottom, value) {
    }

    private PaddingBottomDeclaration() {
    }
    protected override CssProperty<ColumnWidthValue> __n5feceb66ffc86f38d952786c() {
        return new PaddingBottomDeclaration();
    }
    /// <summary>
    /// The default pairs ComponentValue2.wiv() with a CssAngle of 0 in the Number unit, which is a
    /// unitless zero.
    /// </summary>
    public static PaddingBottomDeclaration CreateDefault() {
        return new PaddingBottomDeclaration(new ColumnWidthValue(ComponentValue2.wiv(),
            new CssAngle(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
