/// <summary>
/// Keyword property for the bottom border style. It is built either from parsed tokens or from a
/// BorderStyle value, and its default is None.
/// </summary>
internal class BorderBottomStyleProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.BorderStyle>
{
    internal BorderBottomStyleProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomStyle, token, tokens)
    {
    }

    private BorderBottomStyleProperty()
    {
    }

    internal BorderBottomStyleProperty(LanvoDex.General.Paper.Css.Model.BorderStyle style)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomStyle, style)
    {
    }

    /// <summary>
    /// Supplies the base class with a blank instance of this exact type, built with the private
    /// parameterless constructor.
    /// </summary>
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.BorderStyle>> CreateEmpty()
    {
        return new BorderBottomStyleProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderBottomStyleProperty CreateDefault()
    {
        // A new instance is returned on every call, so changing one default cannot affect another.
        return new BorderBottomStyleProperty(LanvoDex.General.Paper.Css.Model.BorderStyle.None);
    }
}
