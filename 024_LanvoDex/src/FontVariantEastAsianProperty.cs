/// <summary>
/// Enum-valued font-variant-east-asian property that leaves token parsing to the StructCssProperty
/// base. It adds the property type, a constructor taking an enum value, a bare instance for
/// CreateDefault, and CreateNormal, which returns the Normal value.
/// </summary>
internal class FontVariantEastAsianProperty : StructCssProperty<LanvoDex.General.Paper.Css.Model.FontVariantEastAsian>
{
    internal FontVariantEastAsianProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantEastAsian, nameToken, valueTokens)
    {

    }

    internal FontVariantEastAsianProperty(LanvoDex.General.Paper.Css.Model.FontVariantEastAsian value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantEastAsian, value)
    {

    }

    private FontVariantEastAsianProperty()
    {
    }
    protected override TypedCssProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.FontVariantEastAsian>> CreateDefault()
    {
        return new FontVariantEastAsianProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static FontVariantEastAsianProperty CreateNormal()
    {
        return new FontVariantEastAsianProperty(LanvoDex.General.Paper.Css.Model.FontVariantEastAsian.Normal);
    }
}
