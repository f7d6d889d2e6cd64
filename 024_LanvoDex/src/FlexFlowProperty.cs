/// <summary>
/// Expands a flex-flow shorthand into longhand declarations. Each parameter token becomes its own
/// FlexDirectionProperty or FlexWrapProperty, appended to the supplied DeclarationList.
/// CreateDefaultList instead supplies a list holding the initial values of both longhands.
/// </summary>
internal class FlexFlowProperty : ListPropertyBase
{
    internal FlexFlowProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexFlow, name, parameters)
    {
    }

    private FlexFlowProperty()
    {
    }

    protected override DeclarationList ParseInto(
      System.Collections.Generic.IList<TokenReader> tokens,
      DeclarationList declarations)
    {
      // Tokens are handled in order and repeats are not stopped, so "row column" appends two
      // FlexDirectionProperty entries. An empty token list returns the list unchanged.
      foreach (TokenReader token in tokens)
      {
        switch (token.GetTokenType())
        {
          case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRow:
          case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRowReverse:
          case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumn:
          case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumnReverse:
            // Each longhand is built from the shorthand's name token and a one-element array, so
            // it receives exactly one keyword.
            declarations.Add(new FlexDirectionProperty(this.GetNameToken(), new TokenReader[]
            {
              token
            }));
            break;
          case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWrap:
          case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWrapReverse:
          case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNowrap:
            declarations.Add(new FlexWrapProperty(this.GetNameToken(), new TokenReader[]
            {
              token
            }));
            break;
          // Any other token aborts the expansion at that token. Longhands already appended to the
          // caller's list stay there.
          default:
            throw new CssParseException(token);
        }
      }
      return declarations;
    }

    protected override DeclarationList CreateDefaultList()
    {
      // The default list holds the flex-direction and flex-wrap initial values.
      return new DeclarationList()
      {
        FlexDirectionProperty.CreateInitial(),
        FlexWrapProperty.CreateInitial()
      };
    }

    protected override TypedProperty<CommaSeparatedList> CreateEmpty()
    {
      return new FlexFlowProperty();
    }
}
