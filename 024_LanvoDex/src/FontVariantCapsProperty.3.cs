/// <summary>
/// Wraps a FontVariantCaps enum value as a CSS property tagged PropertyType.FontVariantCaps, built
/// either from parsed tokens (the leading value plus the full list) or directly from an enum value.
/// CreateBlankFontVariantCaps hands back an empty instance from the private constructor, and
/// CreateNormalFontVariantCaps yields one holding Normal.
/// </summary>
internal class FontVariantCapsProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.FontVariantCaps> {
    internal FontVariantCapsProperty(CssValue2 value, System.Collections.Generic.IList<CssValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantCaps, value, values) {
    }

    internal FontVariantCapsProperty(LanvoDex.General.Paper.Css.Model.FontVariantCaps value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantCaps, value) {
    }

    private FontVariantCapsProperty()
        : base() {
    }

    protected override CssProperty<BoxValue<LanvoDex.General.Paper.Css.Model.FontVariantCaps>> CreateBlankFontVariantCaps() {
        return new FontVariantCapsProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FontVariantCapsProperty CreateNormalFontVariantCaps() {
        return new FontVariantCapsProperty(LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal);
    }
}
