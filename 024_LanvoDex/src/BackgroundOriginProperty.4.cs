/// <summary>
/// Holds the background-origin property as a Box value, built from a token stream and its tokens or
/// straight from a Box. CreateValueSet returns a blank instance via the private constructor, and
/// ForPaddingBox yields one set to the padding box.
/// </summary>
internal class BackgroundOriginProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.Box>
{
    internal BackgroundOriginProperty(CssTokenStream value, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin, value, tokens)
    {
    }

    internal BackgroundOriginProperty(LanvoDex.General.Paper.Css.Model.Box origin) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin, origin)
    {
    }

    private BackgroundOriginProperty() { }

    protected override PropertyBase<CssValue5<LanvoDex.General.Paper.Css.Model.Box>> CreateValueSet()
    {
        return new BackgroundOriginProperty();
    }

    public static BackgroundOriginProperty ForPaddingBox()
    {
        return new BackgroundOriginProperty(LanvoDex.General.Paper.Css.Model.Box.PaddingBox);
    }
}
