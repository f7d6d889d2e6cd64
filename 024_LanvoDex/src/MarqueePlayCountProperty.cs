/// <summary>
/// Parses a marquee play count into a FlexBasisValue that holds either a non-negative integer or
/// positive infinity for the infinite keyword. Any other token throws, and the default is
/// FlexBasisValue.One.
/// </summary>
internal class MarqueePlayCountProperty : TypedProperty<FlexBasisValue>
{
    internal MarqueePlayCountProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueePlayCount, name, parameters)
    {
    }

    internal MarqueePlayCountProperty(FlexBasisValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueePlayCount, value)
    {
    }

    private MarqueePlayCountProperty()
    {
    }

    internal override FlexBasisValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
      ValueParser2 instance = new ValueParser2(this.GetNameToken(), tokens);
      LanvoDex.General.Paper.Css.Parser.TokenType tokenType = instance.CurrentToken().GetTokenType();
      if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
      {
        // Integer tokens go through LengthParser. A result below zero throws at that token, so "3"
        // gives a value of 3 while "-2" is rejected.
        NumericValue measure = new LengthParser(true).Parse(instance.CurrentToken());
        if (measure.GetValue() < 0f)
          throw new CssParseException(instance.CurrentToken());
        return new FlexBasisValue(instance.CurrentToken(), measure);
      }
      // The infinite keyword is stored as float.PositiveInfinity with the Number unit, not as a
      // large count.
      if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite)
        return new FlexBasisValue(instance.CurrentToken(), new NumericValue(float.PositiveInfinity, LanvoDex.General.Paper.Css.Model.CssUnitType.Number));
      throw new CssParseException(instance.CurrentToken());
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
      return new MarqueePlayCountProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MarqueePlayCountProperty CreateDefault()
    {
      return new MarqueePlayCountProperty(FlexBasisValue.One());
    }
}
