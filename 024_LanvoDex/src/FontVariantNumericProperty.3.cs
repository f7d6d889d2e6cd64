/// <summary>
/// Holds a FontVariantNumeric setting as a property of type PropertyType.FontVariantNumeric; one
/// constructor passes the first parsed value and the token list on to CssPropertyBase, the other
/// passes a ready enum value. CreateBlankFontVariantNumeric returns an instance from the private
/// parameterless constructor, and CreateNormalFontVariantNumeric returns one set to Normal.
/// </summary>
internal class FontVariantNumericProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.FontVariantNumeric> {
    internal FontVariantNumericProperty(CssValue2 value, System.Collections.Generic.IList<CssValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantNumeric, value, values) {
    }

    internal FontVariantNumericProperty(LanvoDex.General.Paper.Css.Model.FontVariantNumeric value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantNumeric, value) {
    }

    private FontVariantNumericProperty()
        : base() {
    }

    protected override CssProperty<BoxValue<LanvoDex.General.Paper.Css.Model.FontVariantNumeric>> CreateBlankFontVariantNumeric() {
        return new FontVariantNumericProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FontVariantNumericProperty CreateNormalFontVariantNumeric() {
        return new FontVariantNumericProperty(LanvoDex.General.Paper.Css.Model.FontVariantNumeric.Normal);
    }
}
