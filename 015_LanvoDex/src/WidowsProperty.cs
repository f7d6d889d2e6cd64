internal class WidowsProperty : CssPropertyValue<NumberProperty>
{
    internal WidowsProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Widows, token, tokens)
    {
    }

    internal WidowsProperty(NumberProperty value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Widows, value)
    {
    }

    private WidowsProperty()
    {
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        WidowsProperty property = new WidowsProperty();
        return property;
    }

    public static WidowsProperty CreateDefault()
    {
        Token token = Token.CreateEmpty();
        CssLength length = new CssLength(2f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
        WidowsProperty property = new WidowsProperty(new NumberProperty(token, length));
        return property;
    }
}
