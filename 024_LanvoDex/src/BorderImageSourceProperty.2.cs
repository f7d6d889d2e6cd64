/// <summary>
/// Holds the border image source as an ImageSourceValue. Parse runs a CssValueParser over the
/// tokens, copies its inherit flag onto the property, and then wraps the parser's token.
/// CreateInitial wraps the initial value that ImageSourceValue provides.
/// </summary>
internal class BorderImageSourceProperty : CssPropertyBase<ImageSourceValue>
{
    private BorderImageSourceProperty() { }
    internal BorderImageSourceProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSource, token, tokens) { }
    internal BorderImageSourceProperty(ImageSourceValue value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSource, value) { }
    internal override ImageSourceValue Parse(System.Collections.Generic.IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(GetPropertyType(), tokens);
        parser.Parse();
        SetInherit(parser.IsInherit());
        // Whatever token the parser reports is accepted here, because no TryParse check can throw
        // on this path, unlike the color properties.
        return new ImageSourceValue(parser.GetToken());
    }
    protected override CssPropertyBase<ImageSourceValue> CreateDefault()
    {
        return new BorderImageSourceProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static BorderImageSourceProperty CreateInitial()
    {
        return new BorderImageSourceProperty(ImageSourceValue.CreateInitial());
    }
}
