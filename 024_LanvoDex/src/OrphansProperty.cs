/// <summary>
/// Parses the orphans declaration into a FlexBasisValue that holds an integer count with the Number
/// unit. It also copies the parser's important flag onto the property, and the default count is 2.
/// </summary>
internal class OrphansProperty : TypedProperty<FlexBasisValue>
{
    internal OrphansProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Orphans, name, parameters)
    {
    }

    internal OrphansProperty(FlexBasisValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Orphans, value)
    {
    }

    private OrphansProperty()
    {
    }

    internal override FlexBasisValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
      ValueParser2 instance = new ValueParser2(this.GetNameToken(), tokens);
      instance.ReadValue();
      // The flag is copied before the type and number checks, so it is set even when those checks
      // then throw.
      this.SetImportant(instance.IsImportant());
      if (instance.CurrentToken().GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
        throw new CssParseException(instance.CurrentToken());
      int result;
      // An Integer token type does not guarantee that the text fits an int. Text too large for
      // int.TryParse, such as 3000000000, throws at the token.
      if (!int.TryParse(instance.CurrentToken().GetText(), out result))
        throw new CssParseException(instance.CurrentToken());
      return new FlexBasisValue(instance.CurrentToken(), new NumericValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Number));
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
      return new OrphansProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static OrphansProperty CreateDefault()
    {
      // The default has no source token, so it carries TokenReader.Empty.
      return new OrphansProperty(new FlexBasisValue(TokenReader.Empty(), new NumericValue(2f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
