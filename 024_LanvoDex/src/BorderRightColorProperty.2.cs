/// <summary>
/// Holds the right border color as a ColorValue. It can be built from tokens, from a
/// System.Drawing.Color or from a ColorLiteral. Parse runs a CssValueParser, converts its token
/// with ColorParser and then records the inherit flag. A failed conversion throws
/// CssSyntaxException with the offending token.
/// </summary>
internal class BorderRightColorProperty : CssPropertyBase<ColorValue>
{
    internal BorderRightColorProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, token, tokens) { }
    /// <summary>
    /// Both value constructors pair the color with an empty token, because a color given in code
    /// has no source text.
    /// </summary>
    internal BorderRightColorProperty(System.Drawing.Color color) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, new ColorValue(CssToken2.CreateEmpty(), color)) { }
    internal BorderRightColorProperty(ColorLiteral color) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, new ColorValue(CssToken2.CreateEmpty(), color)) { }
    private BorderRightColorProperty() { }
    internal override ColorValue Parse(System.Collections.Generic.IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(GetPropertyType(), tokens);
        parser.Parse();
        CssToken2 token = parser.GetToken();
        ColorLiteral color;
        if (!new ColorParser().TryParse(token, out color))
        {
            throw new CssSyntaxException(token);
        }
        SetInherit(parser.IsInherit());
        return new ColorValue(token, color);
    }
    protected override CssPropertyBase<ColorValue> CreateDefault()
    {
        return new BorderRightColorProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static BorderRightColorProperty CreateInitial()
    {
        // The initial color is a default-constructed ColorLiteral, not a named System.Drawing
        // color as in the background color property.
        return new BorderRightColorProperty(new ColorLiteral());
    }
}
