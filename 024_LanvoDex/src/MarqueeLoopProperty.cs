using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the CSS marquee-loop property.
/// </summary>
internal class MarqueeLoopProperty : TypedProperty<FlexBasisValue>
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="d">The first token of the property.</param>
    /// <param name="values">The values of the property.</param>
    internal MarqueeLoopProperty(TokenReader d, IList<TokenReader> values) : base(PropertyType.MarqueeLoop, d, values)
    { }

    internal MarqueeLoopProperty(FlexBasisValue term) : base(PropertyType.MarqueeLoop, term)
    { }

    private MarqueeLoopProperty() { }

    /// <summary>
    /// Parses the values.
    /// </summary>
    /// <param name="values">The values.</param>
    /// <returns></returns>
    internal override FlexBasisValue Header(IList<TokenReader> values)
    {
        ValueParser2 dr = new ValueParser2(PType(), values);
        TokenType x = dr.Current.Type;

        switch (x)
        {
            case TokenType.Integer:
                CssMeasure wpd = new LengthParser(true).Parse(dr.Current);
                if (wpd.Value < 0f)
                    throw new CssParseException(dr.Current);
                return new FlexBasisValue(dr.Current, wpd);
            case TokenType.KeywordInfinite:
                return new FlexBasisValue(dr.Current, new CssMeasure(float.PositiveInfinity, CssUnitType.Number));
            default:
                throw new CssParseException(dr.Current);
        }
    }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns></returns>
    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new MarqueeLoopProperty();
    }

    public static MarqueeLoopProperty CreateInitial
    {
        get { return new MarqueeLoopProperty(FlexBasisValue.One);  }
    }
}
