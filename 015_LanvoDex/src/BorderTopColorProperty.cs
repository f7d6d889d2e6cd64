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
        return new BorderTopColorProperty(new ColorValue());
    }

    protected override CssPropertyValue<ColorPropertyValue> CreateInstance()
    {
        return new BorderTopColorProperty();
    }
}
