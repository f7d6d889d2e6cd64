/// <summary>
/// A typed property for the Right property type that carries a ZIndexValue. Header runs
/// ValueParser2 over the tokens and records the importance flag. It then accepts either the auto
/// keyword or a length and rejects anything else with CssParseException. Default supplies auto.
/// </summary>
internal class RightPropertyParser : TypedProperty<ZIndexValue>
{
  internal RightPropertyParser(TokenReader reader, System.Collections.Generic.IList<TokenReader> tokens)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.Right, reader, tokens)
  {
  }

  internal RightPropertyParser(ZIndexValue value)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.Right, value)
  {
  }

  private RightPropertyParser()
  {
  }

  internal override ZIndexValue Header(System.Collections.Generic.IList<TokenReader> tokens)
  {
    ValueParser2 parser = new ValueParser2(this.PropertyType, tokens);
    parser.Parse();
    // Importance is recorded before the value is checked, so it stays set even when the method
    // later throws.
    this.SetImportant(parser.IsImportant);
    TokenReader token = parser.Value;
    LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.TokenType;
    // Auto is tested first, so the keyword never reaches the length parser.
    if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
      return new ZIndexValue(token);
    CssLength length;
    // A token that is neither auto nor a length falls through to the throw, and the offending
    // token is passed to the exception.
    if (new LengthParser().TryParse(token, out length))
      return new ZIndexValue(token, length);
    throw new CssParseException(token);
  }

  protected override TypedProperty<ZIndexValue> CreateEmpty()
  {
    return new RightPropertyParser();
  }

  public static RightPropertyParser Default
  {
    get
    {
      // Each access builds a new auto-valued property.
      return new RightPropertyParser(ZIndexValue.CreateAuto());
    }
  }
}
