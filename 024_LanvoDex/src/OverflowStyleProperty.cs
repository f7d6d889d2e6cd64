/// <summary>
/// A typed property for the OverflowStyle property type that carries an OverflowXProperty value.
/// Header builds that value from the raw token list. CreateEmpty gives the base class a blank
/// instance of this type. Default supplies an auto value.
/// </summary>
internal class OverflowStyleProperty : TypedProperty<OverflowXProperty>
{
  internal OverflowStyleProperty(TokenReader reader, System.Collections.Generic.IList<TokenReader> tokens)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowStyle, reader, tokens)
  {
  }

  internal OverflowStyleProperty(OverflowXProperty value)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowStyle, value)
  {
  }

  private OverflowStyleProperty()
  {
  }

  internal override OverflowXProperty Header(System.Collections.Generic.IList<TokenReader> tokens)
  {
    // The whole token list is passed on, rather than first extracting a single value token.
    return new OverflowXProperty(tokens);
  }

  protected override TypedProperty<OverflowXProperty> CreateEmpty()
  {
    return new OverflowStyleProperty();
  }

  public static OverflowStyleProperty Default
  {
    get
    {
      // Each access returns a new instance holding an auto value.
      return new OverflowStyleProperty(OverflowXProperty.CreateAuto());
    }
  }
}
