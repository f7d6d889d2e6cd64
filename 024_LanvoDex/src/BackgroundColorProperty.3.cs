/// <summary>
/// Holds the background color as a ColorValue. Parse runs a CssValueParser over the tokens, takes
/// the single token it reports, converts that token with ColorParser, and copies the parser's
/// inherit flag onto the property. CreateInitial wraps Transparent with an empty token.
/// </summary>
internal class BackgroundColorProperty : CssPropertyBase<ColorValue>
{
    internal BackgroundColorProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, token, tokens) { }
    private BackgroundColorProperty() { }
    private BackgroundColorProperty(System.Drawing.Color color) : base (LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, new ColorValue(CssToken2.CreateEmpty(), color)) { }
    internal override ColorValue Parse(System.Collections.Generic.IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(GetPropertyType(), tokens);
        parser.Parse();
        CssToken2 token = parser.GetToken();
        ColorLiteral color;
        // A token that is not a recognizable color throws CssSyntaxException before the inherit
        // flag is recorded.
        if (!new ColorParser().TryParse(token, out color))
        {
            throw new CssSyntaxException(token);
        }
        SetInherit(parser.IsInherit());
        return new ColorValue(token, color);
    }
    protected override CssPropertyBase<ColorValue> CreateDefault()
    {
        return new BackgroundColorProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static BackgroundColorProperty CreateInitial()
    {
        // The initial value comes from a System.Drawing color, so it has no source token of its
        // own.
        return new BackgroundColorProperty(System.Drawing.Color.Transparent);
    }
}
