/// <summary>
/// Parses a cue-after declaration into a ListStyleImageValue and accepts only a url token or the
/// none keyword; any other token throws a CssParseException. An explicit none and CreateDefault
/// both yield ListStyleImageValue.Initial.
/// </summary>
internal class CueAfterProperty : TypedProperty<ListStyleImageValue>
{
    internal CueAfterProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueAfter, name, parameters)
    {
    }

    private CueAfterProperty()
    {
    }

    internal CueAfterProperty(ListStyleImageValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueAfter, value)
    {
    }

    internal override ListStyleImageValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
      ValueParser2 instance = new ValueParser2(this.GetNameToken(), tokens);
      TokenReader token = instance.CurrentToken();
      switch (token.GetTokenType())
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
          string uri;
          // UrlValueParser extracts the url text. If it fails, the error points at the url token
          // itself.
          if (!new UrlValueParser().TryParse(token, out uri))
            throw new CssParseException(token);
          return new ListStyleImageValue(token, uri);
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
          return ListStyleImageValue.Initial();
        // An unsupported token type is reported against the property name, not against the
        // offending token.
        default:
          throw new CssParseException(this.GetNameToken());
      }
    }

    protected override TypedProperty<ListStyleImageValue> CreateEmpty()
    {
      return new CueAfterProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static CueAfterProperty CreateDefault()
    {
      return new CueAfterProperty(ListStyleImageValue.Initial());
    }
}
