/// <summary>
/// Border-top-color property holding a ColorPropertyValue, built from tokens, from a
/// System.Drawing.Color or from a ColorValue. Values not built from tokens are paired with
/// Token.CreateEmpty(), since no source token exists for them. ParseValue validates the declaration
/// and reads only its first value as a color.
/// </summary>
internal class BorderTopColorProperty : CssPropertyValue<ColorPropertyValue> {
    internal BorderTopColorProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopColor, token, values)
    {
    }

    internal BorderTopColorProperty(System.Drawing.Color color)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopColor, new ColorPropertyValue(Token.CreateEmpty(), color))
    {
    }

    internal BorderTopColorProperty(ColorValue color)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopColor, new ColorPropertyValue(Token.CreateEmpty(), color))
    {
    }

    private BorderTopColorProperty()
        : base()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static BorderTopColorProperty Create()
    {
        // The default color is whatever a freshly constructed ColorValue holds.
        return new BorderTopColorProperty(new ColorValue());
    }

    /// <summary>
    /// A color.
    /// </summary>
    internal override ColorPropertyValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        ColorValue color;
        // The first value must parse as a color through SelectorParser.TryParse; otherwise the
        // exception carries that token, and tokens after the first are not examined.
        if (!new SelectorParser().TryParse(values.FirstValue, out color))
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        // The source token is kept next to the parsed color.
        return new ColorPropertyValue(values.FirstValue, color);
    }

    protected override CssPropertyValue<ColorPropertyValue> CreateInstance()
    {
        return new BorderTopColorProperty();
    }
}
