/// <summary>
/// Represents the CSS font-variant-position property as an enum-valued property, built either from
/// parsed CSS terms or directly from a FontVariantPosition value, with CreateEmpty supplying a
/// blank instance of this exact type.
/// </summary>
internal class FontVariantPositionProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.FontVariantPosition> {
    internal FontVariantPositionProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantPosition, term, terms) {
    }
    internal FontVariantPositionProperty(LanvoDex.General.Paper.Css.Model.FontVariantPosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantPosition, value) {
    }
    private FontVariantPositionProperty() {
    }
    /// <summary>
    /// Uses the private parameterless constructor, so the empty instance keeps the
    /// FontVariantPosition subtype.
    /// </summary>
    protected override ValuePropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.FontVariantPosition>> CreateEmpty() {
        return new FontVariantPositionProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static FontVariantPositionProperty CreateNormal() {
        return new FontVariantPositionProperty(LanvoDex.General.Paper.Css.Model.FontVariantPosition.Normal);
    }
}
