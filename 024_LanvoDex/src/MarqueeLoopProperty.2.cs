/// <summary>
/// Marquee-loop property stored as an OrderValue built from a token and an Angle count. Unlike the
/// single-token properties, it checks the token itself, and its default is OrderValue.One().
/// </summary>
internal class MarqueeLoopProperty : PropertyBase<OrderValue>
{
    internal MarqueeLoopProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeLoop, A_0, A_1)
    {
    }

    internal MarqueeLoopProperty(OrderValue A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeLoop, A_0)
    {
    }

    private MarqueeLoopProperty()
    {
    }

    internal override OrderValue ParseValue(System.Collections.Generic.IList<CssToken> A_0)
    {
        CssValueParser a = new CssValueParser(GetPropertyType(), A_0);
        LanvoDex.General.Paper.Css.Parser.TokenType b = a.Current().GetTokenType();
        // Only the current token is examined. An Integer is parsed as a number, the infinite
        // keyword maps to positive infinity with the Number unit, and any other type throws
        // CssParseException.
        if (b != LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
        {
            if (b == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite)
            {
                return new OrderValue(a.Current(), new Angle(float.PositiveInfinity, LanvoDex.General.Paper.Css.Model.CssUnitType.Number));
            }
            throw new CssParseException(a.Current());
        }
        Angle c = new NumberParser(true).Parse(a.Current());
        // Negative counts are rejected: a parsed value of -2 throws, while 0 and 3 are kept.
        if (c.GetValue() < 0f)
        {
            throw new CssParseException(a.Current());
        }
        return new OrderValue(a.Current(), c);
    }

    protected override PropertyBase<OrderValue> CreateEmpty()
    {
        return new MarqueeLoopProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MarqueeLoopProperty DefaultMarqueeLoop()
    {
        return new MarqueeLoopProperty(OrderValue.One());
    }
}
