/// <summary>
/// Represents the font-variant-ligatures CSS property as an enum-valued property, built either from
/// parsed component values or from a FontVariantLigatures value. The private constructor exists
/// only so CreateInstance can give the base class an empty instance of this exact type.
/// </summary>
internal class FontVariantLigaturesProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.FontVariantLigatures> {
    internal FontVariantLigaturesProperty(ComponentValue2 value, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantLigatures, value, values) {
    }
    internal FontVariantLigaturesProperty(LanvoDex.General.Paper.Css.Model.FontVariantLigatures value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantLigatures, value) {
    }
    private FontVariantLigaturesProperty() {
    }
    protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.FontVariantLigatures>> CreateInstance() {
        return new FontVariantLigaturesProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static FontVariantLigaturesProperty Normal() {
        return new FontVariantLigaturesProperty(LanvoDex.General.Paper.Css.Model.FontVariantLigatures.Normal);
    }
}
