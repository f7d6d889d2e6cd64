/// <summary>
/// Keyword property for font-variant-ligatures. Parsing the tokens into a FontVariantLigatures
/// value is left to KeywordProperty, and this class supplies the property type and a blank
/// instance.
/// </summary>
internal class FontVariantLigaturesProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.FontVariantLigatures> {
    internal FontVariantLigaturesProperty(TokenReader nameToken, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantLigatures, nameToken, tokens) {
    }
    internal FontVariantLigaturesProperty(LanvoDex.General.Paper.Css.Model.FontVariantLigatures value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantLigatures, value) {
    }
    private FontVariantLigaturesProperty() {
    }
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.FontVariantLigatures>> CreateEmpty() {
        return new FontVariantLigaturesProperty();
    }
    /// <summary>
    /// Normal is the value used when a default instance is needed.
    /// </summary>
    public static FontVariantLigaturesProperty Default() {
        return new FontVariantLigaturesProperty(LanvoDex.General.Paper.Css.Model.FontVariantLigatures.Normal);
    }
}
