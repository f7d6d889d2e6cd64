/// <summary>
/// Font-variant-position property storing a FontVariantPosition enum value through CssStructValue,
/// either built by the base class from tokens or given directly. Create gives Normal as the
/// default. CreateInstance supplies a bare instance for the base class to fill.
/// </summary>
internal class FontVariantPositionProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.FontVariantPosition> {
    internal FontVariantPositionProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantPosition, token, values)
    {
    }

    internal FontVariantPositionProperty(LanvoDex.General.Paper.Css.Model.FontVariantPosition value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantPosition, value)
    {
    }

    private FontVariantPositionProperty()
        : base()
    {
    }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.FontVariantPosition>> CreateInstance()
    {
        return new FontVariantPositionProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FontVariantPositionProperty Create()
    {
        return new FontVariantPositionProperty(LanvoDex.General.Paper.Css.Model.FontVariantPosition.Normal);
    }
}
