/// <summary>
/// Keyword property for TextAlignLast, always of PropertyType.TextAlignLast. It is built either
/// from a parsed name token and values or from a keyword value given directly. Initial returns a
/// new instance set to Auto on every call. CreateEmpty returns a blank instance made by the private
/// parameterless constructor.
/// </summary>
internal class TextAlignLastProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.TextAlignLast>
{
    internal TextAlignLastProperty(TokenReader name, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlignLast, name, values)
    {
    }

    internal TextAlignLastProperty(LanvoDex.General.Paper.Css.Model.TextAlignLast value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlignLast, value)
    {
    }

    private TextAlignLastProperty()
    {
    }

    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.TextAlignLast>> CreateEmpty()
    {
        return new TextAlignLastProperty();
    }

    public static TextAlignLastProperty Initial()
    {
        return new TextAlignLastProperty(LanvoDex.General.Paper.Css.Model.TextAlignLast.Auto);
    }
}
