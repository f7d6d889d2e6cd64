/// <summary>
/// Marquee-loop property holding a NumberProperty that is either a non-negative integer count or
/// infinite. ParseValue branches on the first value's token kind. It turns infinite into positive
/// infinity with the Number unit and throws UnexpectedTokenException for any other kind. Create
/// gives NumberProperty.CreateOne().
/// </summary>
internal class MarqueeLoopProperty : CssPropertyValue<NumberProperty> {
    internal MarqueeLoopProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeLoop, token, values)
    {
    }

    internal MarqueeLoopProperty(NumberProperty value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeLoop, value)
    {
    }

    private MarqueeLoopProperty()
        : base()
    {
    }

    internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> values)
    {
        DeclarationValues rulePropertyValidation = new DeclarationValues(Reader(), values);
        // Only the kind of the first value decides the branch; later tokens are not looked at.
        LanvoDex.General.Paper.Css.Parser.TokenType current = rulePropertyValidation.FirstValue.Kind;

        if (current == LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
        {
            // The integer is read through a CssValueParser constructed with true. A result below
            // 0, such as -2, is rejected, while 0 is accepted.
            CssLength length = new CssValueParser(true).ParseLength(rulePropertyValidation.FirstValue);
            if (length.Value() < 0f)
            {
                throw new UnexpectedTokenException(rulePropertyValidation.FirstValue);
            }

            return new NumberProperty(rulePropertyValidation.FirstValue, length);
        }

        if (current == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite)
        {
            // infinite becomes float.PositiveInfinity in Number units, so it compares greater than
            // any finite count.
            return new NumberProperty(rulePropertyValidation.FirstValue, new CssLength(float.PositiveInfinity, LanvoDex.General.Paper.Css.Model.CssUnitType.Number));
        }

        // Any kind other than Integer or infinite ends here, including non-integer numbers and
        // lengths.
        throw new UnexpectedTokenException(rulePropertyValidation.FirstValue);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new MarqueeLoopProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MarqueeLoopProperty Create()
    {
        return new MarqueeLoopProperty(NumberProperty.CreateOne());
    }
}
