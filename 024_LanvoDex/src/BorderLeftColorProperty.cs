/// <summary>
/// Colour property for the left border. Header parses the tokens into a resolved colour paired with
/// its source token. The other constructors wrap a ready-made Color or ColorData with an empty
/// token.
/// </summary>
internal class BorderLeftColorProperty : TypedProperty<ColorValue5>
{
    internal BorderLeftColorProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftColor, token, tokens)
    {
    }

    /// <summary>
    /// TokenReader.Empty() stands in for the source token because this colour did not come from
    /// parsed text.
    /// </summary>
    internal BorderLeftColorProperty(System.Drawing.Color color)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftColor, new ColorValue5(TokenReader.Empty(), color))
    {
    }

    internal BorderLeftColorProperty(ColorData color)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftColor, new ColorValue5(TokenReader.Empty(), color))
    {
    }

    private BorderLeftColorProperty()
    {
    }

    internal override ColorValue5 Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
        // The parser is tied to this property's type and reads only the tokens passed in.
        ValueParser2 parser = new ValueParser2(GetPropertyType(), tokens);
        parser.Advance();
        TokenReader token = parser.ReadToken();
        ColorData color;
        // If the token cannot be resolved to a colour, parsing stops with a CssParseException that
        // carries the offending token.
        if (!new ColorResolver().TryResolve(token, out color))
        {
            throw new CssParseException(token);
        }
        ((Declaration)this).Combine(parser.ToDeclaration());
        return new ColorValue5(token, color);
    }

    protected override TypedProperty<ColorValue5> CreateEmpty()
    {
        return new BorderLeftColorProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static BorderLeftColorProperty CreateDefault()
    {
        return new BorderLeftColorProperty(new ColorData());
    }
}
