/// <summary>
/// Holds the CSS widows value as a NumberProperty with a unitless CssLength. ParseValue validates
/// the declaration through DeclarationValues and accepts only a first token of kind Integer whose
/// RawValue also passes int.TryParse. An integer too large for int therefore throws
/// UnexpectedTokenException, just as a non-integer token does. CreateInstance returns a bare
/// instance from the private constructor, and CreateDefault builds the value 2 with an empty token.
/// </summary>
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

    /// <summary>
    /// An integer; any other token is rejected.
    /// </summary>
    internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        if (values.FirstValue.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        int value;
        if (!int.TryParse(values.FirstValue.RawValue, out value))
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        return new NumberProperty(values.FirstValue, new CssLength(value, LanvoDex.General.Paper.Css.Model.CssUnitType.Number));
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
