/// <summary>
/// Holds one color, built either by parsing tokens with ColorParser2 or straight from a
/// ColorResult. CreateInitial yields black.
/// </summary>
internal class ColorProperty : TypedCssProperty<ColorValue3>
{
    internal ColorProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Color, nameToken, valueTokens)
    {

    }

    /// <summary>
    /// With no source text behind the color, the value is paired with an empty token.
    /// </summary>
    internal ColorProperty(ColorResult color)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Color, new ColorValue3(CssTokenReader.CreateEmpty(), color))
    {

    }

    private ColorProperty()
    {
    }
    internal override ColorValue3 CreateValue(System.Collections.Generic.IList<CssTokenReader> tokens)
    {
        // Only the first token is parsed as the color; what follows is handed to SetTail after a
        // successful parse.
        TokenReader reader = new TokenReader(GetNameToken(), tokens);
        reader.ReadNext();
        ColorResult color;
        // A failed parse reports the token that could not be read as a color.
        if (!new ColorParser2().TryParse(reader.GetCurrent(), out color))
        {
            throw new UrlParseException(reader.GetCurrent());
        }
        SetTail(reader.GetTail());
        return new ColorValue3(reader.GetCurrent(), color);
    }

    protected override TypedCssProperty<ColorValue3> CreateDefault()
    {
        return new ColorProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static ColorProperty CreateInitial()
    {
        return new ColorProperty(new ColorResult(System.Drawing.Color.Black));
    }
}
